using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace JalbeTro
{
    public class Funzioni
    {
        #region Funzione che copia un elemento (non strettamente necessaria)
        /// <summary>
        /// Deep copy through XAML markup: the copy holds only what XamlWriter.Save writes out, and
        /// the cast throws if the loaded root is not a tipo_elemento.
        /// </summary>
        public tipo_elemento Clona<tipo_elemento>(tipo_elemento elemento_da_copiare)
        {
            //Ogni oggetto può essere salvato come stringa Xaml, quella stringa è il layout dell'oggetto
            var layout_elemento = System.Windows.Markup.XamlWriter.Save(elemento_da_copiare);

            //Per salvarlo in una variabile bisogna trasformare la stringa in un reader
            StringReader stringReader = new System.IO.StringReader(layout_elemento);
            XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader);

            //L'oggetto infine è il XamlReader dell'oggetto che abbiamo salvato prima in layout_elemento
            tipo_elemento elemento_copiato = (tipo_elemento)System.Windows.Markup.XamlReader.Load(xmlReader);

            return elemento_copiato;
        }
        #endregion
    }
}
