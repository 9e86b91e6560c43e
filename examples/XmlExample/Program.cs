using System;
using System.Collections.Generic;

namespace XmlExample
{
    /// <summary>
    /// Esempio: XmlExample nome_file nodo_root [schema] campo=valore ...
    /// Scrive nome_file.xml con un nodo "voci" che contiene un nodo per ogni campo.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("uso: XmlExample nome_file nodo_root [schema] campo=valore ...");
                return 1;
            }

            int primo_campo = 2;
            string schema = "";
            if (args.Length > 2 && !args[2].Contains("="))
            {
                schema = args[2];
                primo_campo = 3;
            }

            XML.XML file = new XML.XML(args[0], args[1], schema);
            file.commento("Generato da XmlExample il " + DateTime.Now.ToString("dd/MM/yyyy"));
            file.apri_nodo("voci", new Dictionary<string, string> { { "numero", (args.Length - primo_campo).ToString() } });
            for (int i = primo_campo; i < args.Length; i++)
            {
                string[] campo = args[i].Split(new[] { '=' }, 2);
                file.apri_nodo(campo[0], null, campo.Length > 1 ? campo[1] : "");
            }
            // "voci" e la root restano aperti: li chiude salva
            file.salva();
            Console.WriteLine("Scritto " + args[0] + ".xml");
            return 0;
        }
    }
}
