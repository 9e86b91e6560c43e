// Stand-in per l'assembly di Office Microsoft.Office.Interop.Excel (Excel non gira su questa
// macchina): solo i membri che chiama UtilitiesFunc.Excel, con il lavoro vero affidato a ClosedXML.
using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Wraps ClosedXML workbooks in the shapes of the Excel interop types: Workbooks keeps the list
    /// of open workbooks so that Close and Quit can dispose of them and remove them from it, while
    /// sheets and ranges are thin views over ClosedXML worksheets with 1-based indexes.
    /// </summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// Closes every open workbook without saving, whereas Excel's Quit asks about unsaved
        /// changes.
        /// </summary>
        public void Quit()
        {
            foreach (Workbook workbook in Workbooks.aperti.ToArray())
            {
                workbook.Close(false);
            }
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> aperti = new List<Workbook>();

        /// <summary>Una cartella nuova, non ancora salvata, con un foglio.</summary>
        public Workbook Add()
        {
            XLWorkbook cartella = new XLWorkbook();
            cartella.Worksheets.Add("Foglio1");
            return Registra(new Workbook(this, cartella, null));
        }

        /// <summary>Carica un .xlsx; lancia un'eccezione se non ci riesce.</summary>
        public Workbook Open(string Filename)
        {
            string percorso = System.IO.Path.GetFullPath(Filename);
            return Registra(new Workbook(this, new XLWorkbook(percorso), percorso));
        }

        private Workbook Registra(Workbook workbook)
        {
            aperti.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        private readonly Workbooks proprietario;
        internal readonly XLWorkbook cartella;
        private string percorso;

        internal Workbook(Workbooks proprietario, XLWorkbook cartella, string percorso)
        {
            this.proprietario = proprietario;
            this.cartella = cartella;
            this.percorso = percorso;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }

        public Sheets Sheets => Worksheets;

        /// <summary>Cartella del file, vuota finché non è salvato.</summary>
        public string Path => percorso == null ? "" : System.IO.Path.GetDirectoryName(percorso);

        public string Name => percorso == null ? "Cartel1" : System.IO.Path.GetFileName(percorso);

        public void SaveAs(string Filename, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange)
        {
            percorso = System.IO.Path.GetFullPath(Filename);
            cartella.SaveAs(percorso);
        }

        public void Save()
        {
            if (percorso == null)
            {
                throw new InvalidOperationException("La cartella non è mai stata salvata");
            }
            cartella.SaveAs(percorso);
        }

        public void Close(bool SaveChanges = false)
        {
            if (SaveChanges)
            {
                Save();
            }
            cartella.Dispose();
            proprietario.aperti.Remove(this);
        }
    }

    public class Sheets
    {
        private readonly Workbook workbook;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => workbook.cartella.Worksheets.Count;

        /// <summary>Indice a partire da 1, come in Excel.</summary>
        public Worksheet this[int indice] => new Worksheet(workbook.cartella.Worksheet(indice));

        /// <summary>Aggiunge un foglio subito dopo quello dato.</summary>
        public Worksheet Add(Worksheet After)
        {
            int numero = Count + 1;
            while (workbook.cartella.Worksheets.Contains("Foglio" + numero))
            {
                numero++;
            }
            return new Worksheet(workbook.cartella.Worksheets.Add("Foglio" + numero, After.foglio.Position + 1));
        }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet foglio;

        internal Worksheet(IXLWorksheet foglio)
        {
            this.foglio = foglio;
        }

        public string Name
        {
            get => foglio.Name;
            set => foglio.Name = value;
        }

        /// <summary>Tutte le celle del foglio: l'indicatore [riga, colonna] parte da A1.</summary>
        public Range Cells => new Range(foglio, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);

        /// <summary>Dalla prima all'ultima cella usata; A1 se il foglio è vuoto.</summary>
        public Range UsedRange
        {
            get
            {
                IXLRange usato = foglio.RangeUsed();
                if (usato == null)
                {
                    return new Range(foglio, 1, 1, 1, 1);
                }
                return new Range(foglio, usato.FirstRow().RowNumber(), usato.FirstColumn().ColumnNumber(),
                    usato.LastRow().RowNumber(), usato.LastColumn().ColumnNumber());
            }
        }
    }

    public class Range
    {
        private readonly IXLWorksheet foglio;
        private readonly int prima_riga, prima_colonna, ultima_riga, ultima_colonna;
        private readonly bool per_colonne;

        internal Range(IXLWorksheet foglio, int prima_riga, int prima_colonna, int ultima_riga, int ultima_colonna, bool per_colonne = false)
        {
            this.foglio = foglio;
            this.prima_riga = prima_riga;
            this.prima_colonna = prima_colonna;
            this.ultima_riga = ultima_riga;
            this.ultima_colonna = ultima_colonna;
            this.per_colonne = per_colonne;
        }

        /// <summary>Numero della prima colonna dell'intervallo.</summary>
        public int Column => prima_colonna;

        /// <summary>Lo stesso intervallo contato per colonne.</summary>
        public Range Columns => new Range(foglio, prima_riga, prima_colonna, ultima_riga, ultima_colonna, true);

        public int Count
        {
            get
            {
                int colonne = ultima_colonna - prima_colonna + 1;
                return per_colonne ? colonne : colonne * (ultima_riga - prima_riga + 1);
            }
        }

        /// <summary>Valore della prima cella: null se vuota.</summary>
        public object Value
        {
            // Only the first cell is read, even for a multi-cell range, where Excel would return a
            // two-dimensional array.
            get
            {
                XLCellValue valore = foglio.Cell(prima_riga, prima_colonna).Value;
                switch (valore.Type)
                {
                    case XLDataType.Blank: return null;
                    case XLDataType.Number: return valore.GetNumber();
                    case XLDataType.Boolean: return valore.GetBoolean();
                    case XLDataType.DateTime: return valore.GetDateTime();
                    default: return valore.ToString();
                }
            }
        }

        /// <summary>La cella [riga, colonna] contata dall'angolo dell'intervallo; una stringa assegnata resta testo.</summary>
        public dynamic this[int riga, int colonna]
        {
            get => new Range(foglio, prima_riga + riga - 1, prima_colonna + colonna - 1, prima_riga + riga - 1, prima_colonna + colonna - 1);
            // Assigned values must be strings and are stored as text, whereas Excel accepts any
            // value and turns text such as "12" into a number.
            set => foglio.Cell(prima_riga + riga - 1, prima_colonna + colonna - 1).SetValue((string)value);
        }
    }
}
