/*
 * Tests the XML writer by building documents through its calls, saving them and reloading the
 * result with LINQ to XML to check the tree. Each document gets a fresh temporary name from
 * NuovoFile. Salva reads back that name plus ".xml", the path the tests expect salva to write.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class XmlTests
    {
        /// <summary>
        /// schemaLocation is looked up in the XML Schema instance namespace; searching for a plain
        /// attribute name would return null.
        /// </summary>
        private static readonly XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

        private static string NuovoFile()
        {
            // The random name has no extension, so different tests never share a file.
            return Path.Combine(Path.GetTempPath(), "xmltest_" + Path.GetRandomFileName());
        }

        private static XDocument Salva(XML.XML file, string nome)
        {
            file.salva();
            return XDocument.Load(nome + ".xml");
        }

        [Fact]
        public void root_con_e_senza_schema()
        {
            string nome = NuovoFile();
            XDocument doc = Salva(new XML.XML(nome, "ListaSchede", "ToDoList"), nome);
            Assert.Equal("ListaSchede", doc.Root.Name.LocalName);
            Assert.Equal("ToDoList.xsd", (string)doc.Root.Attribute(xsi + "schemaLocation"));

            nome = NuovoFile();
            doc = Salva(new XML.XML(nome, "ListaSchede"), nome);
            Assert.Empty(doc.Root.Attributes());
        }

        [Fact]
        public void nodi_attributi_valori_commenti()
        {
            string nome = NuovoFile();
            XML.XML file = new XML.XML(nome, "root");
            file.commento("inizio");
            file.apri_nodo("Scheda", new Dictionary<string, string> { { "nome", "Casa" } });
            // A node opened with a value is expected to close itself, since Numero and Titolo both
            // end up as children of Scheda; the int 3 reads back as "3".
            file.apri_nodo("Numero", null, 3);
            file.apri_nodo("Titolo", new Dictionary<string, string> { { "id", "t1" } }, "Spesa");
            // Titolo already closed itself, so this call closes Scheda.
            file.chiudi_nodo();
            file.apri_nodo("Vuoto");
            file.chiudi_nodo();
            XDocument doc = Salva(file, nome);

            Assert.Equal("inizio", ((XComment)doc.Root.FirstNode).Value);
            XElement scheda = doc.Root.Element("Scheda");
            Assert.Equal("Casa", (string)scheda.Attribute("nome"));
            Assert.Equal("3", scheda.Element("Numero").Value);
            Assert.Equal("t1", (string)scheda.Element("Titolo").Attribute("id"));
            Assert.Equal("Spesa", scheda.Element("Titolo").Value);
            // "Vuoto" viene dopo la chiusura di "Scheda": è figlio della root
            Assert.NotNull(doc.Root.Element("Vuoto"));
            Assert.Null(scheda.Element("Vuoto"));
        }

        [Fact]
        public void salva_chiude_i_nodi_aperti()
        {
            string nome = NuovoFile();
            XML.XML file = new XML.XML(nome, "root");
            file.apri_nodo("a");
            file.apri_nodo("b");
            // Only "c" closes itself here; salva must close "b" and "a".
            file.apri_nodo("c", null, "foglia");
            XDocument doc = Salva(file, nome);
            Assert.Equal("foglia", doc.Root.Element("a").Element("b").Element("c").Value);
            // dopo salva il file non resta aperto
            File.Open(nome + ".xml", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }
    }
}
