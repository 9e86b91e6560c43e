using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

namespace XML
{
    /// <summary>
    /// Classe di utilità per la scrittura di file xml
    /// </summary>
    public class XML
    {
        public XmlWriter xmlWriter;

        /// <summary>
        /// Scrive l'intestazione del file xml
        /// </summary>
        /// <param name="nome_file">Nome che avrà il file xml generato</param>
        /// <param name="root_node">Nome del nodo root che conterrà tuttaa la struttura xml</param>
        /// <param name="schema">Nome dello schema se fornito</param>
        public XML(string nome_file, string root_node, string schema = "")
        {
            XmlWriterSettings xmlsettings = new XmlWriterSettings();
            xmlsettings.Indent = true;
            xmlsettings.OmitXmlDeclaration = false;
            xmlsettings.Encoding = Encoding.UTF8;

            // The ".xml" extension is always appended, so nome_file must be given without it.
            xmlWriter = XmlWriter.Create(nome_file + ".xml", xmlsettings);

            xmlWriter.WriteStartElement(root_node);

            //Se è stato fornito uno schema lo aggiungo
            if (schema != string.Empty) 
            {
                Dictionary<string,string> schema_def = new Dictionary<string,string>()
                {
                    {"xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance"},
                {"xsi:schemaLocation", schema + ".xsd"},
                };

                foreach(KeyValuePair<string,string> attributo in schema_def)
                {
                    string[] nome = attributo.Key.Split(':');
                    // Each key is split on ':' into prefix and local name, so this writes
                    // xmlns:xsi and xsi:schemaLocation; a key without a colon would make nome[1]
                    // throw IndexOutOfRangeException.
                    xmlWriter.WriteAttributeString(nome[0], nome[1], null, attributo.Value);
                }
            }

        }

        /// <summary>
        /// Apre un nodo nel file xml, possibilità sia di impostare o non gli attributi ed i valori
        /// I nodi si possono "aprire" gli uni nodi degli altri e se possibile si vanno ad impostare gli attributi e poi i valori
        /// </summary>
        /// <param name="nodo">Nome del nodo</param>
        /// <param name="attributi">Attributi del nodo in forma dictionary</param>
        /// <param name="value">Valore del nodo</param>
        public void apri_nodo(string nodo, Dictionary<string,string> attributi = null, dynamic value = null)
        {
            xmlWriter.WriteStartElement(nodo);
            
            if(attributi != null)
            {
                foreach (KeyValuePair<string, string> attributo in attributi)
                {
                    // Attributes must be written before the value or any child, since the writer
                    // only accepts them while the start tag is still open.
                    xmlWriter.WriteAttributeString(attributo.Key, attributo.Value);
                }
            }

            // A value makes this a leaf element: it is written and closed at once, so the caller
            // must not call chiudi_nodo for it. Without a value the element stays open and needs a
            // matching chiudi_nodo.
            if(value != null)
            {
                xmlWriter.WriteValue(value);
                this.chiudi_nodo();
            }
        }

        /// <summary>
        /// Aggiunge un nodo commento nel documento
        /// </summary>
        /// <param name="commento">Commento da aggiungere</param>
        public void commento(string commento)
        {
            xmlWriter.WriteComment(commento);
        }

        /// <summary>
        /// Chiude il nodo aperto
        /// </summary>
        public void chiudi_nodo()
        {
            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Salva il file xml il percorso del file verrà impostato dal costruttore
        /// </summary>
        public void salva()
        {
            // WriteEndDocument also closes every element still open, including the root, so
            // unmatched apri_nodo calls are closed here.
            xmlWriter.WriteEndDocument();
            // Flush pushes buffered output to the file, and Close releases the file handle.
            xmlWriter.Flush();
            xmlWriter.Close();
        }
    }
}
