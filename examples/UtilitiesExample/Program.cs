/*
 * Sends each argument after the file name as a command on one Database connection and keeps only
 * the last result. That result is printed as a header row of column names plus one string row per
 * record. The same rows are written into a new Excel file from row 1 and then read back row by
 * row. Exit code 1 means too few arguments; 2 means the workbook could not be created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UtilitiesFunc;

namespace UtilitiesExample
{
    /// <summary>
    /// Esempio: UtilitiesExample file.xlsx comando [comando ...]
    /// Invia i comandi al DSN "Mina", stampa le righe dell'ultimo, le scrive nel file Excel con
    /// l'intestazione e le rilegge; UtilitiesExample.log registra i passaggi.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("uso: UtilitiesExample file.xlsx comando [comando ...]");
                return 1;
            }

            // The second argument selects the timestamped line format with level tags.
            LogFile log = new LogFile("UtilitiesExample.log", true);
            Database db = new Database(log);
            DataTable risultato = null;
            foreach (string comando in args.Skip(1))
            {
                log.Write("Invio: " + comando);
                risultato = db.SendCommand(comando);
            }
            // The connection is closed before the result is used; the DataTable already holds its
            // rows in memory.
            db.Close();

            List<List<string>> righe = new List<List<string>>
            {
                risultato.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList()
            };
            foreach (DataRow riga in risultato.Rows)
            {
                righe.Add(riga.ItemArray.Select(v => v.ToString()).ToList());
            }
            foreach (List<string> riga in righe)
            {
                Console.WriteLine(string.Join(" | ", riga));
            }
            log.Write("Righe lette: " + risultato.Rows.Count);

            Excel excel = new Excel();
            if (!excel.Create(args[0]))
            {
                log.Write("Non riesco a creare " + args[0], 3);
                return 2;
            }
            excel.WriteExcel(righe, 1);
            Console.WriteLine("Riletto da " + args[0] + ":");
            // Sheet rows are 1-based, so row i holds righe[i-1], with the header first.
            for (int i = 1; i <= righe.Count; i++)
            {
                Console.WriteLine(string.Join(" | ", excel.ReadExcel(i)));
            }
            excel.Close();
            log.Write("Scritto " + args[0]);
            log.Chiudi();
            return 0;
        }
    }
}
