/*
 * Reads a text file, splits it into paragraphs at blank lines and builds a PDF from it: a header
 * with the file name, the full text, a rule, a box with the paragraph and word counts, a table
 * with one row per paragraph and a footer. The result is saved under the folder and name given as
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PortableDocumentFormat;

namespace PdfExample
{
    /// <summary>
    /// Esempio: PdfExample cartella nome_file file_di_testo
    /// Scrive cartella\nome_file.pdf con intestazione, il testo, una linea, un riquadro e una
    /// tabella con i paragrafi del testo.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("uso: PdfExample cartella nome_file file_di_testo");
                return 1;
            }
            // The font resolver has to be set before the first XFont below is built.
            FontResolver.DejaVuFontResolver.Imposta();

            // Windows line ends become \n so the "\n\n" split finds blank lines; empty pieces from
            // runs of three or more newlines are dropped.
            string testo = File.ReadAllText(args[2]).Replace("\r\n", "\n");
            List<string> paragrafi = testo.Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

            PDF pdf = new PDF();
            pdf.header(Path.GetFileName(args[2]), new XFont("Tahoma", 14, XFontStyleEx.Bold), XBrushes.DarkBlue, 0);
            pdf.scrivi(testo, XBrushes.Black);
            pdf.linea(1);
            pdf.riquadro("Il testo ha " + paragrafi.Count + " paragrafi e " + testo.Split(' ', '\n').Count(p => p != "") + " parole.", XColors.Gray, XBrushes.Black);
            pdf.addY(20);

            List<List<string>> righe = new List<List<string>> { new List<string> { "Paragrafo", "Parole", "Inizio" } };
            for (int i = 0; i < paragrafi.Count; i++)
            {
                string[] parole = paragrafi[i].Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                // Each row holds the 1-based paragraph number, its word count and at most its
                // first eight words.
                righe.Add(new List<string> { (i + 1).ToString(), parole.Length.ToString(), string.Join(" ", parole.Take(8)) });
            }
            pdf.tabella(righe, XColors.Black, XBrushes.Black);
            pdf.footer("Fine del documento", 1);

            pdf.salva(args[0], args[1]);
            Console.WriteLine("Salvato " + args[1] + " in " + args[0]);
            return 0;
        }
    }
}
