/*
 * Tests the PDF layout class by drawing through its API, saving to a temporary file and parsing
 * the content streams back with PdfSharp. Salva reduces each page to its drawn strings with their
 * positions, its rectangles, and its counts of line segments and image draws. The asserts can then
 * check wrapping, page breaks, headers and table geometry in points on a 595 by 842 page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using PortableDocumentFormat;
using Xunit;

namespace Tests
{
    public class PdfTests
    {
        // PNG 1x1 bianco
        private static readonly byte[] png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        private readonly string cartella = Path.Combine(Path.GetTempPath(), "pdftest_" + Path.GetRandomFileName());

        public PdfTests()
        {
            FontResolver.DejaVuFontResolver.Imposta();
            Directory.CreateDirectory(cartella);
        }

        /// <summary>Testo disegnato: stringa, x e y dal bordo alto della pagina.</summary>
        private class Scritta
        {
            public string testo;
            public double x, y;
        }

        private class Pagina
        {
            public List<Scritta> scritte = new List<Scritta>();
            public List<double[]> rettangoli = new List<double[]>();
            public int linee, immagini;
            public IEnumerable<string> testi => scritte.Select(s => s.testo.TrimEnd());
        }

        /// <summary>
        /// Saves to a unique file and reopens it for import, giving one Pagina per page in page
        /// order.
        /// </summary>
        private List<Pagina> Salva(PDF pdf)
        {
            string file = Path.Combine(cartella, Path.GetRandomFileName() + ".pdf");
            pdf.salva(file);
            PdfDocument doc = PdfReader.Open(file, PdfDocumentOpenMode.Import);
            List<Pagina> pagine = new List<Pagina>();
            foreach (PdfPage page in doc.Pages)
            {
                Pagina p = new Pagina();
                double x = 0, y = 0;
                foreach (COperator op in ContentReader.ReadContent(page).OfType<COperator>())
                {
                    switch (op.OpCode.Name)
                    {
                        // BT starts a text object at the origin, and each Td adds its offsets to
                        // the running position.
                        case "BT": x = y = 0; break;
                        case "Td": x += Numero(op.Operands[0]); y += Numero(op.Operands[1]); break;
                        // y is flipped from PDF's bottom-up space to a distance from the top: a
                        // baseline at 772 on an 842 page gives 70.
                        case "Tj": p.scritte.Add(new Scritta { testo = ((CString)op.Operands[0]).Value, x = x, y = page.Height.Point - y }); break;
                        // The operands are x, y, width and height, left in bottom-up PDF
                        // coordinates.
                        case "re": p.rettangoli.Add(op.Operands.Select(Numero).ToArray()); break;
                        case "l": p.linee++; break;
                        case "Do": p.immagini++; break;
                    }
                }
                pagine.Add(p);
            }
            return pagine;
        }

        private static double Numero(CObject o)
        {
            return o is CInteger i ? i.Value : ((CReal)o).Value;
        }

        private static string Parole(int quante)
        {
            // Parole(3) gives "parola1 parola2 parola3": distinct words, so wrapped output can be
            // joined and compared.
            return string.Join(" ", Enumerable.Range(1, quante).Select(i => "parola" + i));
        }

        [Fact]
        public void nuovo_documento_ha_pagina_1_con_intestazione()
        {
            PDF pdf = new PDF();
            // A new document starts with the cursor 70 points below the top, and its only text is
            // the page number.
            Assert.Equal(70, pdf.pos_y.Point);
            List<Pagina> pagine = Salva(pdf);
            Assert.Single(pagine);
            Assert.Equal(new[] { "Pag. 1" }, pagine[0].testi);
        }

        [Fact]
        public void scrivi_va_a_capo_nella_larghezza_e_sui_newline()
        {
            PDF pdf = new PDF();
            string testo = Parole(40);
            pdf.scrivi(testo + "\nultima riga", XBrushes.Black);
            // Skip(1) drops the "Pag. 1" header. Joining every line but the last must give back
            // the 40 words, so wrapping neither loses nor adds any.
            List<string> righe = Salva(pdf)[0].testi.Skip(1).ToList();

            Assert.True(righe.Count > 2);
            Assert.Equal("ultima riga", righe.Last());
            Assert.Equal(testo, string.Join(" ", righe.Take(righe.Count - 1)));
            XFont font = new XFont("Tahoma", 12, XFontStyleEx.Regular);
            XGraphics misura = XGraphics.CreateMeasureContext(new XSize(595, 842), XGraphicsUnit.Point, XPageDirection.Downwards);
            // Every line must fit within 595 less 120 points, measured with a 12-point Tahoma.
            Assert.All(righe, r => Assert.True(misura.MeasureString(r, font).Width <= 595 - 120));
        }

        [Fact]
        public void scrivi_centrato_e_spostato()
        {
            PDF pdf = new PDF();
            pdf.scrivi("centro", XBrushes.Black, true);
            pdf.scrivi("a destra", XBrushes.Black, false, null, 0, 200);
            List<Scritta> scritte = Salva(pdf)[0].scritte;
            // scritte[0] is the header. The centred text starts between 250 and 300, and the last
            // argument, 200, places the second string at x = 200.
            Assert.InRange(scritte[1].x, 250, 300);
            Assert.Equal(200, scritte[2].x, 1);
        }

        [Fact]
        public void scrivi_oltre_il_fondo_aggiunge_pagina_con_segue_e_intestazione()
        {
            PDF pdf = new PDF();
            for (int i = 0; i < 40; i++)
            {
                pdf.scrivi("riga " + i, XBrushes.Black);
            }
            // Forty lines do not fit on one page, so the second page already exists before saving.
            Assert.Equal(2, pdf.pagina);
            List<Pagina> pagine = Salva(pdf);
            Assert.Equal(2, pagine.Count);
            // Page 1 ends with "Segue >>" below y = 800, and page 2 starts with its header. No
            // line is lost or repeated across the break.
            Assert.Equal("Segue >>", pagine[0].testi.Last());
            Assert.True(pagine[0].scritte.Last().y > 800);
            Assert.Equal("Pag. 2", pagine[1].testi.First());
            Assert.Equal(40, pagine.Sum(p => p.testi.Count(t => t.StartsWith("riga "))));
            Assert.Contains("riga 39", pagine[1].testi);
        }

        [Fact]
        public void set_font_cambia_il_passo_delle_righe()
        {
            PDF pdf = new PDF();
            pdf.set_font("Tahoma", 24, XFontStyleEx.Bold);
            double prima = pdf.pos_y.Point;
            pdf.scrivi("grande", XBrushes.Black);
            // The line step is the font height plus 7 points, so a 24-point bold font moves the
            // cursor further.
            Assert.Equal(pdf.font.Height + 7, pdf.pos_y.Point - prima, 3);
            Assert.True(pdf.font.Height > 24);
        }

        [Fact]
        public void addY_ed_entra_cambiano_pagina_sotto_altezza_meno_70()
        {
            PDF pdf = new PDF();
            // 70 + 700 = 770 still fits. Adding 3 gives 773, which passes 842 - 70 = 772, so a
            // page is added and the cursor returns to 70.
            pdf.addY(700);
            Assert.Equal(770, pdf.pos_y.Point);
            Assert.Equal(1, pdf.pagina);
            pdf.addY(3);
            Assert.Equal(2, pdf.pagina);
            Assert.Equal(70, pdf.pos_y.Point);

            // From 700, entra(2) reports room and stays on the page; entra(4) reports none and has
            // already moved to page 3.
            pdf.pos_y = XUnit.FromPoint(700);
            Assert.True(pdf.entra(2));
            Assert.False(pdf.entra(4));
            Assert.Equal(3, pdf.pagina);
        }

        [Fact]
        public void intestazione_con_immagine_e_testo_e_pie_di_pagina()
        {
            string file = Path.Combine(cartella, "icona.png");
            File.WriteAllBytes(file, png);
            PDF pdf = new PDF();
            pdf.header(XImage.FromFile(file), 1);
            pdf.header("Titolo della scheda", new XFont("Tahoma", 16, XFontStyleEx.Bold), XBrushes.Orange, 0);
            // After the two header calls the cursor is at 110, and the title is drawn from x = 50.
            Assert.Equal(110, pdf.pos_y.Point);
            // The twelve-word footer wraps over more than one line, all below 125, and moves the
            // cursor down.
            pdf.footer(Parole(12), 0);
            Assert.True(pdf.pos_y.Point > 110);
            Pagina pagina = Salva(pdf)[0];

            Assert.Equal(1, pagina.immagini);
            Scritta titolo = pagina.scritte.Single(s => s.testo.StartsWith("Titolo"));
            Assert.Equal(50, titolo.x, 1);
            List<Scritta> piede = pagina.scritte.Where(s => s.testo.StartsWith("parola")).ToList();
            Assert.True(piede.Count > 1);
            Assert.True(piede[0].y > 110 + 15);
        }

        [Fact]
        public void linea_e_riquadro_anche_oltre_il_cambio_pagina()
        {
            PDF pdf = new PDF();
            pdf.linea(0);
            Assert.Equal(77, pdf.pos_y.Point);
            pdf.addY(600);
            // Started at 670, the 200-word box is split into one rectangle per page; the first is
            // 505 points wide.
            pdf.riquadro(Parole(200), XColors.Black, XBrushes.Black);
            List<Pagina> pagine = Salva(pdf);

            Assert.Equal(2, pagine.Count);
            Assert.Equal(1, pagine[0].linee);
            Assert.Single(pagine[0].rettangoli);
            Assert.Single(pagine[1].rettangoli);
            Assert.Equal(505, pagine[0].rettangoli[0][2], 1);
            // il riquadro della seconda pagina racchiude il testo scritto lì
            double[] riquadro = pagine[1].rettangoli[0];
            List<Scritta> testo = pagine[1].scritte.Where(s => s.testo.StartsWith("parola")).ToList();
            Assert.Contains("parola200", testo.Last().testo);
            // Converted to top-down, the second page's rectangle must start at least 10 points
            // above its first line and end at or below its last line.
            Assert.InRange(842 - riquadro[1] - riquadro[3], 0, testo.First().y - 10);
            Assert.InRange(842 - riquadro[1], testo.Last().y, 842);
        }

        [Fact]
        public void tabella_vuota_disegna_la_griglia()
        {
            PDF pdf = new PDF();
            pdf.tabella(2, 3, XColors.Black);
            double altezza = pdf.font.Height + 10;
            // tabella(2, 3) draws six empty cells, each a third of 545 points wide. It moves the
            // cursor by three steps of font height plus 10.
            Assert.Equal(70 + 3 * altezza, pdf.pos_y.Point, 3);
            List<double[]> rettangoli = Salva(pdf)[0].rettangoli;
            Assert.Equal(6, rettangoli.Count);
            Assert.All(rettangoli, r => Assert.Equal((595 - 50) / 3.0, r[2], 1));
        }

        [Fact]
        public void tabella_piena_con_cella_lunga_ha_riga_piu_alta()
        {
            PDF pdf = new PDF();
            pdf.tabella(new List<List<string>>
            {
                new List<string> { "Titolo: ", "corto" },
                new List<string> { "Note: ", Parole(20) + "\nriga due" },
            }, XColors.Black, XBrushes.Black);
            Pagina pagina = Salva(pdf)[0];

            Assert.Equal(4, pagina.rettangoli.Count);
            // A two-by-two table gives four cells. The first cell of the long row is more than
            // twice as tall as the first row's cell, and its words keep their order.
            Assert.True(pagina.rettangoli[2][3] > 2 * pagina.rettangoli[0][3]);
            Assert.Contains("riga due", pagina.testi);
            Assert.Equal(Parole(20), string.Join(" ", pagina.testi.Where(t => t.StartsWith("parola"))));
        }

        [Fact]
        public void tabella_piena_parola_piu_larga_della_cella_e_riga_alta_in_fondo()
        {
            PDF pdf = new PDF();
            List<List<string>> parola_lunga = new List<List<string>> { new List<string> { "Precipitevolissimevolmente e poi" } };
            // una parola più larga della cella resta da sola sulla sua riga
            Assert.True(Task.Run(() => pdf.tabella(parola_lunga, XColors.Black, XBrushes.Black, 60)).Wait(10000));
            // una riga di molte righe di testo vicino al fondo va sulla pagina nuova
            pdf.pos_y = XUnit.FromPoint(700);
            pdf.tabella(new List<List<string>> { new List<string> { Parole(60) } }, XColors.Black, XBrushes.Black);
            List<Pagina> pagine = Salva(pdf);

            // Page 1 holds only its header, the two lines of the first table and the continuation
            // mark. The 60-word row therefore went whole to page 2, and no rectangle lies below a
            // page bottom.
            Assert.Equal(new[] { "Pag. 1", "Precipitevolissimevolmente", "e poi", "Segue >>" }, pagine[0].testi);
            Assert.Equal(2, pagine.Count);
            Assert.All(pagine.SelectMany(p => p.rettangoli), r => Assert.True(r[1] >= 0));
        }

        [Fact]
        public void salva_regole_del_nome_e_documento_nuovo()
        {
            PDF pdf = new PDF();
            pdf.scrivi("primo", XBrushes.Black);
            pdf.addPage();
            // salva(folder, name) adds ".pdf" and writes both pages, then leaves a fresh one-page
            // document at y = 70. A name that already ends in ".pdf" gets no second extension.
            pdf.salva(cartella, "uno");
            Assert.Equal(2, PdfReader.Open(Path.Combine(cartella, "uno.pdf"), PdfDocumentOpenMode.Import).PageCount);

            Assert.Equal(1, pdf.pagina);
            Assert.Equal(70, pdf.pos_y.Point);
            pdf.salva(cartella + "\\", "due.pdf");
            Assert.Equal(1, PdfReader.Open(Path.Combine(cartella, "due.pdf"), PdfDocumentOpenMode.Import).PageCount);
            Assert.False(File.Exists(Path.Combine(cartella, "due.pdf.pdf")));
        }
    }
}
