// Stand-in per i font di Windows (Tahoma e gli altri non ci sono su questa macchina): un
// IFontResolver di PDFsharp che risponde a ogni famiglia con DejaVu Sans di fonts-dejavu.
// La libreria non lo imposta; lo impostano l'esempio e i test con GlobalFontSettings.FontResolver.
using System.IO;
using PdfSharp.Fonts;

namespace FontResolver
{
    public class DejaVuFontResolver : IFontResolver
    {
        private const string cartella = "/usr/share/fonts/truetype/dejavu/";

        /// <summary>Imposta il resolver una volta sola, prima che PDFsharp usi un font.</summary>
        public static void Imposta()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string faccia = "DejaVuSans" + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : "");
            return new FontResolverInfo(faccia);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(cartella + faceName + ".ttf");
        }
    }
}
