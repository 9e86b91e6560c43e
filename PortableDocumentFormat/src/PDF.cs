using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PortableDocumentFormat
{
    /// <summary>
    /// Builds a document page by page with a moving vertical cursor (pos_y). Every drawing method
    /// writes at pos_y and then advances it. Page breaks and the "Segue &gt;&gt;" note come from
    /// addPage, and salva resets everything for the next document.
    /// </summary>
    public class PDF
    {
        //proprietà
        public PdfDocument pdfDocument { get; set; }
        public PdfPage pdfPage { get; set; }
        public XGraphics gfx { get; set; }
        public XTextFormatter tf { get; set; }
        /// <summary>
        /// Default font for body text, footers and table cells, and the source of line height in
        /// scrivi_riga, tabella and entra even when another font is passed in.
        /// </summary>
        public XFont font { get; set; } = new XFont("Tahoma", 12, XFontStyleEx.Regular);

        public int pagina = 1;

        private XUnit margin_y = XUnit.FromPoint(50); // y, margine in punti

        /// <summary>
        /// Vertical cursor in points. Every write advances it, and addPage and salva set it back to
        /// 50.
        /// </summary>
        public XUnit pos_y = XUnit.FromPoint(50); // y corrente, quest'ultima andrà modificata ogniqualvolta scriviamo del testo, etc //conta righe
        public XUnit pos_x = XUnit.FromPoint(60); // x, margine a sinistra

        /// <summary>
        /// Extra gap added after each text line and each rule, and part of the row height in the
        /// filled tabella.
        /// </summary>
        public XUnit spacing = XUnit.FromPoint(7); //definiamo uno spacing "fisso" di 7

        private string documentsPath = (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Temp\tmp.pdf");


        public PDF(string percorso = null)
        {
            percorso = percorso == null ? documentsPath : percorso;

            //inizializzazioni "standard" di PDFsharp
            pdfDocument = new PdfDocument();

            pdfPage = pdfDocument.AddPage();
            gfx = XGraphics.FromPdfPage(pdfPage);
            tf = new XTextFormatter(gfx);


            //aggiunge l'intestazione della pagina
            XFont font = new XFont("Tahoma", 12, XFontStyleEx.Regular);
            // The page number goes in the right-hand third of the header band, shifted 150 pt
            // further right. addPage and salva draw it the same way, so every page shows it in the
            // same place.
            header("Pag. " + pagina.ToString(), font, null, 2, 150);
        }

        // scrive del testo
        //cosa = scrivi cosa   colore = scrivi di che colore  centered =  se è centrato o no   font = font con stile  add_y = spacing in px  pos_x = spostamento sull'asse x in punti
        public void scrivi(string cosa, XSolidBrush colore, bool centered = false, XFont font = null, int add_y = 0 , double pos_x = 0) //font, brush e posizione sono opzionali
        {

            if (pos_x == 0) //si occupa di aggiornare la posizione prendendo quella "standard" se è 0
            {
                pos_x = this.pos_x.Point;
            }

            List<string> split_cosa = cosa.Split(' ').ToList(); //splittiamo il testo in una lista di parole

            while (split_cosa.Count > 0)
            {
                // scrivi_riga consumes words from the front of the list and returns the rest, so
                // this loop ends once every word is placed.
                split_cosa = scrivi_riga(split_cosa, colore, centered, font, add_y, pos_x); //ci scegliamo per ora di realizzare una funzione dedicata per la scrittura di una singola riga giusto per semplicità

                // The break comes after a line is drawn, when the cursor passes Height - 100. A
                // line can start just above that limit and still be drawn.
                if (pos_y >= pdfPage.Height - (margin_y * 2))//controlliamo se raggiungiamo il fondo pagina
                {
                    addPage();//aggiungiamo una pagina nuova
                }
            }
        }

        //funzione per scrivere una singola riga di testo, ritorna le parole che non ci stanno
        public List<string> scrivi_riga(List<string> split_cosa, XSolidBrush colore, bool centered = false, XFont font = null, int add_y = 0, double pos_x = 60) //font, brush e posizione sono opzionali
        {
            // Only sets the measuring font. The line advance below always uses this.font.Height,
            // whatever font is passed.
            tf.Font = font == null ? this.font : font;

            if (add_y > 0)
            {
                pos_y += XUnit.FromPoint(add_y);
            }

            XStringFormat formato = XStringFormats.TopLeft;

            if (centered)
            {
                formato = XStringFormats.Center;
            }

            string append = "";
            bool riga_completa = false;
            // Each pass adds one word. Once riga_completa is set, the next pass draws the collected
            // line and leaves the loop.
            while (true)
            {
                // An empty or short buffer always measures under the width, so the first word is
                // taken even when it is wider than the page on its own.
                XSize maxCharSize = gfx.MeasureString(append, tf.Font, formato);

                if (XUnit.FromPoint(maxCharSize.Width) < pdfPage.Width - (this.pos_x * 2) && !riga_completa)
                {
                    append += split_cosa[0];
                    split_cosa.RemoveAt(0);

                    // inizio della riga, riordino di caratteri \n

                    if (append.Contains("\n") && !append.StartsWith("\n"))
                    {
                        List<string> split_by_search = new List<string>();

                        string lastCharacter = string.Empty;
                        foreach (char c in append)
                        {
                            lastCharacter += c;
                            if (lastCharacter.Contains("\n"))
                            {
                                split_by_search.Add(lastCharacter);
                                lastCharacter = string.Empty;
                            }
                        }

                        if (lastCharacter != string.Empty)
                        {
                            split_by_search.Add(lastCharacter);
                            lastCharacter = string.Empty;
                        }

                        // Goes down to i = 1 and inserts at the front, so the pieces come back in
                        // their original order and piece 0 stays on this line.
                        for (int i = split_by_search.Count - 1; 0 < i; i--)
                        {
                            split_cosa.Insert(0, split_by_search[i]);
                        }

                        append = split_by_search[0] + "\n";

                    }

                    maxCharSize = gfx.MeasureString(append, tf.Font, formato);

                    // The line closes on a newline, when no words are left, or when the next word
                    // would pass the right edge (page width minus the default margin minus this
                    // line's x). The first two cases make sure the loop always ends.
                    if (append.Contains("\n") || split_cosa.Count == 0 || XUnit.FromPoint(gfx.MeasureString(append + (split_cosa.Count > 0 ? split_cosa[0] : ""), tf.Font, formato).Width) > (pdfPage.Width - this.pos_x - XUnit.FromPoint(pos_x)))
                    {
                        // Tabs are widened to two spaces only in the final line text, after all
                        // width measuring is done.
                        append = append.Replace("\t", "  ");
                        riga_completa = true;
                    }

                    append += " ";

                }
                else
                {
                    // The trailing space added after every word is trimmed here. With Center
                    // format the text is centred on the rectangle, which runs from pos_x across
                    // the default text width.
                    gfx.DrawString(append.TrimEnd(), tf.Font, colore, new XRect(pos_x, pos_y.Point, (pdfPage.Width - (this.pos_x * 2)).Point, maxCharSize.Height), formato);
                    break;
                }
            }

            // A negative add_y draws the line without moving the cursor, so the next line
            // overprints it.
            if (0 <= add_y)
            {
                pos_y += XUnit.FromPoint(this.font.Height) + spacing;
            }

            return split_cosa;
        }

        public void set_font(string font, int size, XFontStyleEx stile_font = XFontStyleEx.Regular)
        {
            this.font = new XFont(font, size, stile_font);
        }

        public void addY(int add_y) //utilizzata per "saltare" di un tot di punti
        {
            pos_y += XUnit.FromPoint(add_y);
            // This break limit (Height - 70) is lower on the page than the one in scrivi (Height -
            // 100).
            if (pos_y > pdfPage.Height - XUnit.FromPoint(70))
            {
                addPage();
            }
        }

        public void header(XImage immagine, int pos = 0)
        {
            XUnit posX = XUnit.FromPoint(0);
            // The image is raised by a fifth of its height from y = 30, so taller images start
            // higher.
            double posY = 30 - immagine.PointHeight / 5;

            switch (pos)
            {
                case 0: posX = XUnit.FromPoint(50); break;//pos x di partenza a sinista

                case 1: posX = (pdfPage.Width / 2) - XUnit.FromPoint(immagine.PointWidth / 2); break; //centrato

                case 2: posX = pdfPage.Width - XUnit.FromPoint(50) - (XUnit.FromPoint(immagine.PointWidth)); break; //a dx
            }

            gfx.DrawImage(immagine, posX.Point, posY);
            pos_y += XUnit.FromPoint(20);
        }

        /// <summary>
        /// Header text wraps inside one third of the area between the 50 pt side margins. Example:
        /// on a page 595 pt wide the column is (595 - 100) / 3 = 165 pt, and pos 2 starts it at 595
        /// - 50 - 165 = 380 before add_x.
        /// </summary>
        public void header(string cosa, XFont font = null, XBrush colore_ = null, int pos = 0, int add_x = 0)
        {
            List<string> split_cosa = cosa.Split(' ').ToList();

            string append = "";

            XFont tmp_font = this.font; //font temporaneo che mi serve per scrivere questa con un font specifico, se è null verrà settata
            if (font != null)
            {
                tmp_font = font;
            }

            XBrush brush = XBrushes.Black;
            if (colore_ != null)
            {
                brush = colore_;
            }

            XSize maxCharSize = gfx.MeasureString(append, tmp_font, XStringFormats.TopLeft);
            // Headers use their own y, starting at 30, and never read pos_y. Each extra wrapped
            // line moves down by the font height plus 1.
            double y = 30;

            XUnit posX = XUnit.FromPoint(0);

            switch (pos)
            {
                case 0: posX = XUnit.FromPoint(50); break;//pos x di partenza a sinista

                // Centring uses the width of the whole unwrapped text. Text that wraps therefore
                // starts left of a true centre.
                case 1: posX = (pdfPage.Width / 2) - (XUnit.FromPoint(gfx.MeasureString(cosa, tmp_font, XStringFormats.TopLeft).Width)) / 2; break; //centrato

                case 2: posX = pdfPage.Width - XUnit.FromPoint(50) - ((pdfPage.Width - XUnit.FromPoint(100)) / 3); break; //a dx

            }

            bool riga_completa = false;
            while (true)
            {
                if ((XUnit.FromPoint(maxCharSize.Width) < ((pdfPage.Width - XUnit.FromPoint(100)) / 3)) && !riga_completa)
                {
                    append += (split_cosa[0] + " ");
                    split_cosa.RemoveAt(0);

                    maxCharSize = gfx.MeasureString(append, tmp_font, XStringFormats.TopLeft);

                    if (append.Contains("\n") || split_cosa.Count == 0 ||
                        XUnit.FromPoint((gfx.MeasureString(append + (split_cosa.Count > 0 ? split_cosa[0] : ""), tmp_font, XStringFormats.TopLeft)).Width)
                        > ((pdfPage.Width - XUnit.FromPoint(100)) / 3))
                    {//se la riga corrente è uguale o più lunga del rettangolo lo accorciamo..
                        riga_completa = true;
                    }
                }
                else
                {
                    gfx.DrawString(append.Trim(), tmp_font, brush,
                   new XRect((posX + XUnit.FromPoint(add_x)).Point, y, ((pdfPage.Width - XUnit.FromPoint(100)) / 3).Point, pdfPage.Height.Point),
                   XStringFormats.TopLeft);

                    if (split_cosa.Count > 0)
                    {
                        append = "";
                        maxCharSize = gfx.MeasureString(append, tmp_font, XStringFormats.TopLeft);
                        riga_completa = false;
                        y += maxCharSize.Height + 1;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            // Moves the body cursor down a fixed 20 pt, however many lines the header took.
            pos_y += XUnit.FromPoint(20);

        }

        /// <summary>
        /// Same third-width wrapping as header, but drawn 15 pt below pos_y in black with the
        /// default font. Unlike header, each extra line moves pos_y itself.
        /// </summary>
        public void footer(string cosa, int pos = 0, int add_x = 0)
        {
            List<string> split_cosa = cosa.Split(' ').ToList();

            string append = "";
            XSize maxCharSize = gfx.MeasureString(append, font, XStringFormats.TopLeft);

            XUnit posX = XUnit.FromPoint(0);
            switch (pos)
            {
                case 0: posX = XUnit.FromPoint(50); break;//pos x di partenza a sinista

                case 1: posX = (pdfPage.Width / 2) - ((pdfPage.Width - XUnit.FromPoint(100)) / 3) / 2; break; //centrato

                case 2: posX = pdfPage.Width - XUnit.FromPoint(50) - ((pdfPage.Width - XUnit.FromPoint(100)) / 3); break; //a dx
            }

            bool riga_completa = false;
            while (true)
            {
                if ((XUnit.FromPoint(maxCharSize.Width) < ((pdfPage.Width - XUnit.FromPoint(100)) / 3)) && !riga_completa)
                {
                    append += (split_cosa[0] + " ");
                    split_cosa.RemoveAt(0);

                    maxCharSize = gfx.MeasureString(append, font, XStringFormats.TopLeft);

                    if (append.Contains("\n") || split_cosa.Count == 0 ||
                        XUnit.FromPoint((gfx.MeasureString(append + (split_cosa.Count > 0 ? split_cosa[0] : ""), font, XStringFormats.TopLeft)).Width)
                        > ((pdfPage.Width - XUnit.FromPoint(100)) / 3))
                    {//se la riga corrente è uguale o più lunga del rettangolo lo accorciamo..
                        riga_completa = true;
                    }
                }
                else
                {

                    gfx.DrawString(append.Trim(), font, XBrushes.Black,
                   new XRect((posX + XUnit.FromPoint(add_x)).Point, pos_y.Point + 15, ((pdfPage.Width - XUnit.FromPoint(100)) / 3).Point, pdfPage.Height.Point),
                    XStringFormats.TopLeft);

                    if (split_cosa.Count > 0)
                    {
                        append = "";
                        maxCharSize = gfx.MeasureString(append, font, XStringFormats.TopLeft);
                        riga_completa = false;
                        pos_y += XUnit.FromPoint(maxCharSize.Height + 1);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }


        public void linea(int pos = 0) //disegna una linea orizzontale al di sotto del testo scritto precedentemente 
        {
            XPen linea_orizzontale = new XPen(XColors.Black, 0.25);
            XUnit posX = XUnit.FromPoint(0);
            switch (pos)
            {
                case 0: posX = XUnit.FromPoint(50); break;//pos x di partenza a sinista

                // The rule is one third of the text width (page width minus both pos_x margins).
                // Its start x uses a 50 pt margin for left and right placement.
                case 1: posX = (pdfPage.Width / 2) - ((pdfPage.Width - pos_x * 2) / 3) / 2; break; //centrato

                case 2: posX = pdfPage.Width - XUnit.FromPoint(50) - ((pdfPage.Width - pos_x * 2) / 3); break; //a dx

            }
            gfx.DrawLine(linea_orizzontale, posX.Point, pos_y.Point, (posX + ((pdfPage.Width - pos_x * 2) / 3)).Point, pos_y.Point);
            pos_y += spacing;
        }

        public void riquadro(string cosa, XColor colore_tabella, XBrush colore_font, double larghezza = 0, double altezza = 0)
        {
            XPen tabella_colore = new XPen(colore_tabella, 0.8);
            if (larghezza == 0)
            {
                // The default frame width is page width minus 2 × (pos_x - 10). With pos_x = 60
                // that is page width minus 100.
                larghezza = (pdfPage.Width - (pos_x - XUnit.FromPoint(10)) * 2).Point;
            }

            List<string> split_cosa = cosa.Split(' ').ToList();

            XUnit pos_y_tmp = pos_y;

            while (split_cosa.Count > 0)
            {
                split_cosa = scrivi_riga(split_cosa, XBrushes.Black, false, null, 0, 60);//ci scegliamo per ora di realizzare una funzione dedicata per la scrittura di una singola riga giusto per semplicità
                if (pos_y >= pdfPage.Height - (margin_y * 2))//controlliamo se raggiungiamo il fondo pagina
                {
                    // The frame for the part already written is drawn before addPage, because
                    // addPage replaces gfx and any later drawing goes to the new page.
                    altezza = (pos_y - pos_y_tmp).Point;
                    // The frame reaches 10 pt left of and above where the text started, and 10 pt
                    // beyond the measured text height.
                    gfx.DrawRectangle(tabella_colore, (pos_x - XUnit.FromPoint(10)).Point, (pos_y_tmp - XUnit.FromPoint(10)).Point, larghezza + 10, altezza + 10); //posX posY Altezza Larghezza

                    addPage();//aggiungiamo una pagina nuova
                    pos_y_tmp = pos_y;
                }
            }
            altezza = (pos_y - pos_y_tmp).Point;
            // After a page break pos_y_tmp is the top of the text on the new page, so the final
            // frame covers only the part written there.
            gfx.DrawRectangle(tabella_colore, (pos_x - XUnit.FromPoint(10)).Point, (pos_y_tmp - XUnit.FromPoint(10)).Point, larghezza + 10, altezza + 10); //posX posY Altezza Larghezza
        }

        //righe = il n di righe, colonne = il n di colonne da generare, colore_tabella = di che colore devono essere le linee della tabella, larghezza e altezza se specificate servono ad impostare la dimensione delle varie righe/colonne sia in altezza che larghezza, se non specificati verranno autoimpostate in base alla quantità di colonne e al carattere utilizzato
        public void tabella(int righe, int colonne, XColor colore, double larghezza = 0, double altezza = 0)
        {
            XPen tabella_colore = new XPen(colore);
            if (larghezza == 0)
            {
                // Columns share the page width minus 50, starting at x = 25, so the grid leaves 25
                // pt on each side.
                larghezza = ((pdfPage.Width - XUnit.FromPoint(50)) / colonne).Point;
            }

            if (altezza == 0)
            {
                altezza = font.Height + 10;
            }

            for (int n_riga = 0; n_riga < righe; n_riga++)
            {
                // A row that would pass Height - 70 goes to a new page, as in addY and entra.
                if (pos_y + XUnit.FromPoint(altezza) > pdfPage.Height - XUnit.FromPoint(70))
                {
                    addPage();
                }
                double x = 25;
                for (int n_colonna = 0; n_colonna < colonne; n_colonna++)
                {
                    gfx.DrawRectangle(tabella_colore, x, pos_y.Point, larghezza, altezza); //posX posY Altezza Larghezza
                    x += larghezza;
                }
                pos_y += XUnit.FromPoint(altezza);
            }
            // Leaves one empty row height of space below the grid.
            pos_y += (XUnit.FromPoint(altezza));

        }

        // riempi: esempio [[1,2,3],[4,5,6]] sarà una tabella di 2 righe con 3 colonne
        //colore_tabella: è il colore delle linee della tabella, colore_font è il colore del carattere, larghezza e altezza servono ad impostare la lungezza e lo spazio delle righe e colonne della tabella
        public void tabella(List<List<string>> riempi, XColor colore_tabella, XBrush colore_font, double larghezza = 0, double altezza = 0)
        {
            XPen tabella_colore = new XPen(colore_tabella);
            int righe = riempi.Count;
            // The first row sets the column count. Each row needs at least that many cells, and
            // the list must not be empty.
            int colonne = riempi[0].Count;
            if (larghezza == 0)
            {
                larghezza = ((pdfPage.Width - XUnit.FromPoint(100)) / colonne).Point;
            }
            if (altezza == 0)
            {
                altezza = font.Height + 10;
            }

            for (int n_righe = 0; n_righe < righe; n_righe++)
            {

                // Rows start at x = 50, and the columns share the page width minus 100.
                double x = 50;

                int max_restituita = 0;
                List<List<string>> righe_per_colonna = new List<List<string>>();

                List<string> da_rimettere_alla_colonna = new List<string>();

                for (int n_colonne = 0; n_colonne < colonne; n_colonne++)
                {
                    string string_measure = string.Empty;
                    // Each cell is first split at explicit newlines, and each of those lines is
                    // then wrapped to fit the cell.
                    List<string> stringa_multilinea = riempi[n_righe][n_colonne].Split('\n').ToList();

                    for (int x_ = 0; x_ < stringa_multilinea.Count; x_++)
                    {

                        string testo_trasformato_in_lista = stringa_multilinea[x_];


                        List<string> split_ = testo_trasformato_in_lista.Split(' ').ToList();

                        while (true)
                        {
                            split_.ForEach(parola =>
                            {
                                string_measure += parola + " ";
                            });

                            XSize res = gfx.MeasureString(string_measure, font, XStringFormats.Center);

                            // Words are dropped from the end until the text is under the cell
                            // width minus 10 pt of padding. Each try measures the whole joined
                            // line again. A single word wider than that stays alone on its line.
                            if (res.Width >= (larghezza - 10) && split_.Count > 1)
                            {
                                da_rimettere_alla_colonna.Insert(0, split_[split_.Count - 1]);
                                split_.RemoveAt(split_.Count - 1);

                                string_measure = string.Empty;
                            }
                            else
                            {
                                break;
                            }
                        }


                        if (righe_per_colonna.Count - 1 < n_colonne)
                        { // se non ho ancora la lista per metterci i risultati, se "n_colonne" è più grande o uguale alla lunghezza al ciclo che crea le liste, ne crea una nuova
                            righe_per_colonna.Add(new List<string>());
                        }

                        // One entry per wrapped line. Each string keeps the trailing space added
                        // after its last word.
                        righe_per_colonna[n_colonne].Add(string_measure);


                        // The tallest cell, in wrapped lines, sets the height of the whole row.
                        if (max_restituita < righe_per_colonna[n_colonne].Count)//mi servirà per creare più righe che poi serviranno per dividere le colonne secondo l'accettazione del carattere nella grandezza della riga, allocando poi le colonne potendo considerare il carattere nel vero.
                        {

                            max_restituita = righe_per_colonna[n_colonne].Count;
                        }

                        if (da_rimettere_alla_colonna.Count > 0)
                        {
                            // Removes what was just placed and repeats the same line (x_--) until
                            // the rest of the text fits. Words not removed by the trimming loop
                            // stay in split_ for later passes.
                            stringa_multilinea[x_] = stringa_multilinea[x_].Substring(string_measure.Length).Trim(); //il testo che non è stato inserito nella riga corrente, poichè sforava, verrà messo a 0
                            da_rimettere_alla_colonna = new List<string>();
                            x_--; //mi rimetterò valido nella stessa stringa che avevo poichè ancora da completare
                        }

                        string_measure = string.Empty;


                    }
                }

                // Row height = (font height + spacing) × the most lines in any cell. spacing must
                // be a whole number of points, because its text form is read with int.Parse.
                altezza = (font.Height + (int.Parse(spacing.Point.ToString()))) * max_restituita;
                // Makes sure there is room for the row's lines plus one before the row is drawn. A
                // break here draws "Segue >>" and starts the row on the new page.
                entra(max_restituita + 1);

                foreach (List<string> i in righe_per_colonna)
                {
                    gfx.DrawRectangle(tabella_colore, x, pos_y.Point, larghezza, altezza + 10); //posX posY Altezza Larghezza

                    // For several lines the first line is moved up by half the row height minus 15
                    // pt. Each line is centred in a rectangle as tall as the whole row, so this
                    // brings the block near the top of the cell. A single line is moved down 5 pt
                    // instead.
                    XUnit pos_y_parz = pos_y + (max_restituita > 1 ? ((XUnit.FromPoint(altezza / 2)) - (XUnit.FromPoint(15))) * (-1) : XUnit.FromPoint(5));

                    foreach (string j in i)
                    {
                        gfx.DrawString(j, font, colore_font, new XRect(x, pos_y_parz.Point, larghezza, altezza), XStringFormats.Center);
                        pos_y_parz += XUnit.FromPoint(font.Height) + spacing;
                    }

                    x += larghezza;

                }

                // The 10 pt added here matches the extra 10 pt in each drawn cell rectangle.
                pos_y += XUnit.FromPoint(altezza + 10);

            }

            pos_y += XUnit.FromPoint(20);
        }

        public void salva(string path, string nome_file = "")
        {
            // With no file name, path is saved as the full file name unchanged. Otherwise a "\"
            // separator and a ".pdf" extension are added where missing.
            if (nome_file.Length > 0)
            {
                path = path.EndsWith(@"\") ? path : path + @"\"; //condizione ? if : else

                nome_file = nome_file.EndsWith(".pdf") ? nome_file : nome_file + ".pdf";
            }

            pdfDocument.Save(path + nome_file);


            //qui per renderlo praticamente "inusabile" in modo da non poterlo riutilizzare nuovamente reinizializzeremo tutto
            pdfDocument = new PdfDocument();

            pdfPage = pdfDocument.AddPage();
            gfx = XGraphics.FromPdfPage(pdfPage);
            tf = new XTextFormatter(gfx);

            pos_y = XUnit.FromPoint(50);
            XFont font = new XFont("Tahoma", 12, XFontStyleEx.Regular);

            pagina = 1;
            header("Pag. " + pagina.ToString(), font, null, 2, 150);

        }

        public void addPage()//aggiunge una pagina e ne scrive le info
        {
            // The page number goes up before the new header is drawn, so the header shows the new
            // page's number.
            pagina += 1;
            // The footer is drawn on the old page, 25 pt above its bottom edge. This has to happen
            // before gfx is replaced.
            pos_y = pdfPage.Height - XUnit.FromPoint(40);
            footer("Segue >>", 2, 150);

            pdfPage = pdfDocument.AddPage();
            gfx = XGraphics.FromPdfPage(pdfPage);
            tf = new XTextFormatter(gfx);
            // A new XTextFormatter starts with no chosen font, so the current font is set on it
            // again.
            tf.Font = font;

            XFont font_1 = new XFont("Tahoma", 12, XFontStyleEx.Regular);

            // The header pushes the cursor a further 20 pt, so body text on the new page starts at
            // 70.
            pos_y = XUnit.FromPoint(50);
            header("Pag. " + pagina.ToString(), font_1, null, 2, 150);
        }

        //controlla se posso entrarci/userò ancora spazio, passando un intero delle righe che servono, se bastano si continua e ritornerà true, se non bastano se ne aggiunge una e si ritornerà false
        public bool entra(int numero_righe)
        {
            bool ci_sta = false;
            XUnit add = XUnit.FromPoint(font.Height) + spacing;
            // Checks whether numero_righe lines of the default font plus spacing still fit above
            // Height - 70. Returns false when a page had to be added, and true otherwise.
            if (pos_y + (add * numero_righe) > pdfPage.Height - XUnit.FromPoint(70))
            {
                addPage();
            }
            else
            {
                ci_sta = true;
            }
            return ci_sta;
        }

    }
}
