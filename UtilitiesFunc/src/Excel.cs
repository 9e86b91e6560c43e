/*
 * Drives one hidden Excel instance and one workbook through COM interop so callers can create or
 * open a file, read a worksheet row as strings, write one or more rows, name a sheet, and close.
 * Create or Open must run first, because every other method works on the workbook field they set.
 * The field foglio is reassigned to the chosen sheet on each read or write. Reads and writes make
 * up to six attempts, one second apart, before throwing a wrapping exception. On a COM error, the
 * writes instead reopen the file in a new Excel instance and start again.
 */
using Microsoft.Office.Interop.Excel;
using TalvidexAutomation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace UtilitiesFunc
{
    public class Excel
    {

        /// <summary>
        /// Sheet chosen by the last read, write or rename; each of those methods sets it again
        /// before use.
        /// </summary>
        private Worksheet foglio;
        /// <summary>
        /// Created together with the object, and replaced by the write methods after a COM error.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
        /// <summary>
        /// Null until Create or Open succeeds.
        /// </summary>
        Workbook workbook = null;

        public Excel()
        {
            excelApp.Visible = false;
        }



        public bool Create(string filename)
        {
            try
            {
                workbook = excelApp.Workbooks.Add();
                // Saves the new workbook to filename right away, so Close and the writes, which
                // save in place, have a path to save to.
                workbook.SaveAs(filename, AccessMode: XlSaveAsAccessMode.xlNoChange);
                return true;
            }
            catch (Exception ec)
            {
                // Any failure is reported only as false; the exception itself is dropped.
                return false;
            }
        }
        public bool Open(string filename)
        {
            try
            {
                workbook = excelApp.Workbooks.Open(filename);
                return true;
            }
            catch (Exception ec)
            {
                return false;
            }
        }
        public bool Close()
        {
            try
            {
                // Passing true saves pending changes before the workbook closes; the Excel
                // instance is then shut down too.
                workbook.Close(true);
                excelApp.Quit();
                return true;
            }
            catch (Exception ec)
            {
                return false;
            }
        }

        public string[] ReadExcel(int riga = 2, int indice_foglio = 1)
        {
            int tentativi=0;
            string[] valori = new string[0];
            var mf = new MessageFrame(4);
            while (true)
            {
                try
                {
                    foglio = workbook.Worksheets[indice_foglio];

                    Range intervalloUtilizzato = foglio.UsedRange;
                    // Takes the last used column, not the used width: a used range that starts in
                    // column 2 and spans 4 columns gives 2 + 4 - 1 = 5, so columns 1 to 5 are
                    // read.
                    int colonne = intervalloUtilizzato.Column + intervalloUtilizzato.Columns.Count - 1;
                    // With riga below 1, the empty array set before the loop is returned.
                    if (riga >= 1)
                    {
                        mf.scrivi("Leggo riga " + riga);
                        valori = new string[colonne];
                        for (int i = 0; i < colonne; i++)
                        {
                            Range cella = foglio.Cells[riga, i + 1];
                            // Empty cells become empty strings, so the array always has one entry
                            // per column.
                            if (cella.Value != null)
                                valori[i] = cella.Value.ToString();
                            else
                                valori[i] = "";
                        }
                    }
                    mf.chiudi();
                    return valori;

                }
                catch (Exception ex)
                {
                    Thread.Sleep(1000);
                    tentativi += 1;
                    // The counter reaches 6 on the sixth failure, so there are six attempts in all
                    // before the throw.
                    if (tentativi > 5)
                    {
                        throw new Exception("Errore nel scrivere su file Excel", ex);
                    }
                }
            }

        }
        public void WriteExcel(List<string> cosa_scrivere, int riga, int ini_col = 1, int indice_foglio = 1)
        {
            int tentativi = 0;
            do
            {
                try
                {
                    foglio = workbook.Worksheets[indice_foglio];
                    MessageFrame mf = new MessageFrame(1);
                    mf.scrivi("Sto scrivendo il file excel");
                    int colonne = cosa_scrivere.Count;
                    int indice = 0;
                    if (riga >= 1)
                    {
                        // Values go to consecutive columns starting at ini_col: with ini_col 3 and
                        // two strings, they land in columns 3 and 4.
                        for (int i = ini_col; indice < colonne; i++)
                        {
                            foglio.Cells[riga, i] = cosa_scrivere[indice];
                            Thread.Sleep(100);
                            indice++;
                        }
                    }
                    mf.chiudi();
                    // Saving only after all cells are written means a retry writes the whole row
                    // again from its first value.
                    workbook.Save();
                    break;

                }
                catch (System.Runtime.InteropServices.COMException ec)
                {
                    // The full path is built before Close, because the workbook can no longer be
                    // read after it is closed.
                    string myFileName = workbook.Path + @"\" + workbook.Name;
                    this.Close();
                    excelApp.Quit();
                    excelApp =
                        new Microsoft.Office.Interop.Excel.Application();
                    workbook = excelApp.Workbooks.Open(myFileName);
                    // This branch does not increase tentativi, so the do-while condition does not
                    // count these restarts.
                    continue;


                }
                catch (Exception ex)
                {
                    Thread.Sleep(1000);
                    tentativi += 1;
                    if (tentativi > 5)
                    {
                        throw new Exception("Errore nel scrivere su file Excel", ex);
                    }

                }
            } while (tentativi <= 5);

        }
        public void WriteExcel(List<List<string>> cosa_scrivere, int riga, int ini_col = 1, int indice_foglio = 1)
        {
            int tentativi = 0;
            do
            {
                try
                {
                    foglio = workbook.Worksheets[indice_foglio];
                    MessageFrame mf = new MessageFrame(4);
                    int righe = cosa_scrivere.Count;
                    // The number of columns comes from the first list, and every row writes that
                    // many cells. An empty outer list fails here and goes through the one-second
                    // retries.
                    int colonne = cosa_scrivere[0].Count;
                    int indice_colonna = 0;
                    if (riga >= 1)
                    {
                        // Every list is written, the first one to sheet row riga: with riga 3 and
                        // 5 lists, lists 1 to 5 go to sheet rows 3 to 7.
                        for (int indice_riga = riga; indice_riga < riga + righe; indice_riga++)
                        {
                            mf.scrivi("Scrivo riga " + indice_riga);

                            for (int i = ini_col; indice_colonna < colonne; i++)
                            {
                                foglio.Cells[indice_riga, i] = cosa_scrivere[indice_riga - riga][indice_colonna];
                                indice_colonna++;
                            }
                            // Resets the value index so the next list is also read from its first
                            // element.
                            indice_colonna = 0;
                        }
                    }
                    mf.chiudi();
                    workbook.Save();
                    break;

                }
                catch (System.Runtime.InteropServices.COMException ec)
                {
                    string myFileName = workbook.Path + @"\" + workbook.Name;
                    this.Close();
                    excelApp.Quit();
                    excelApp =
                        new Microsoft.Office.Interop.Excel.Application();
                    workbook = excelApp.Workbooks.Open(myFileName);
                    continue;


                }
                catch (Exception ex)
                {
                    Thread.Sleep(1000);
                    tentativi += 1;
                    if (tentativi > 5)
                    {
                        throw new Exception("Errore nel scrivere su file Excel", ex);
                    }

                }
            } while (tentativi <= 5);

        }

        public void NomeFoglio(int indice_foglio, string nuovo_nome)
        {
            // Fogli nella cartella di lavoro
            var worksheets = workbook.Worksheets;
            // When the index is past the last sheet, one new sheet is added after the last one.
            // Index Count + 1 therefore names a new sheet.
            if (worksheets.Count < indice_foglio)
                workbook.Worksheets.Add(After: workbook.Sheets[worksheets.Count]);
            foglio = workbook.Worksheets[indice_foglio];

            foglio.Name = nuovo_nome;
            // Saves at once, so the new name is stored even if Close is never called.
            workbook.Save();

        }
    }
}
