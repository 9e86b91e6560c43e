using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace UtilitiesFunc
{
    public class Database
    {
        /// <summary>
        /// oggetto di connessione al database ODBC
        /// </summary>
        public OdbcConnection conn_odbc;
        /// <summary>
        /// oggetto di interrogazione del database ODBC
        /// </summary>
        public OdbcDataAdapter dsn;

        /// <summary>
        /// oggetto di connessione al database OLE
        /// </summary>
        public OleDbConnection conn_ole;

        /// <summary>
        /// oggetto di interrogazione del database OLE
        /// </summary>
        public OleDbDataAdapter dsn_ole;

        /// <summary>
        /// oggetto di scrittura dei log
        /// </summary>
        public LogFile log = null;

        /// <summary>
        /// Picks one provider: ODBC fills conn_odbc, otherwise conn_ole is filled and conn_odbc
        /// stays null. An open failure is shown and logged at level 4, and LogFile.Write ends the
        /// process at that level.
        /// </summary>
        public Database(LogFile handler = null, string conn_string = "DSN=Mina;", bool ODBC = true)
        {
            if (ODBC)
            {
                //connessione al database ODBC
                conn_odbc = new OdbcConnection(conn_string);
                if (handler != null)
                {
                    //assegnazione del file log
                    log = handler;
                }

                try
                {
                    //apertura della connessione al Database ODBC
                    conn_odbc.Open();
                }
                catch (Exception ex) //in caso contrario
                {
                    MessageBox.Show("Non sono riuscito a connettermi al DSN");
                    // Level 4 in LogFile.Write calls Environment.Exit, so execution never returns
                    // here after logging. With no handler the log goes to LogFile's default file.
                    (log ?? new LogFile()).Write("Non sono riuscito a connettermi al DSN", 4, ex);
                }
            }
            else//in caso contrario
            {
                //connessione al database OLE
                conn_ole = new OleDbConnection(conn_string);
                if (handler != null)
                {
                    //assegnazione del file log
                    log = handler;
                }

                try
                {
                    //apertura della connessione al Database OLE
                    conn_ole.Open();
                }
                catch (Exception ex) //in caso contrario
                {
                    MessageBox.Show("Non sono riuscito a connettermi al DSN");
                    (log ?? new LogFile()).Write("Non sono riuscito a connettermi al DSN", 4, ex);
                }
            }
        }

        /// <summary>
        /// Esegue un comando all'interno del database connesso
        /// </summary>
        /// <param name="command"> è l'istruzione da eseguire</param>
        /// <returns>Restituisce un oggetto di tipo DataTable </returns>
        public DataTable SendCommand(string command)
        {
            DataTable dt = new DataTable();
            // Only the ODBC connection is checked, so this method serves instances built with ODBC
            // = true.
            if (conn_odbc.State == ConnectionState.Open)//Se la connessione ODBC è aperta svolge le seguenti istruzioni
            {
                // Each call replaces the shared dsn adapter, so it only reflects the latest
                // command.
                dsn = new OdbcDataAdapter();//crea un oggetto di tipo OdbcDataAdapter
                OdbcCommand query = new OdbcCommand(command, conn_odbc);//crea un oggetto di tipo OdbcCommand
                // Up to 30 retries 2 s apart, so 31 attempts and about 60 s of waiting at most.
                int retries = 0;
                while (true)//esegue un ciclo infinito
                {
                    try
                    {
                        //se il comando riguarda un'operazione di eliminazione
                        switch (command)
                        {
                            // The match is case-sensitive with no trimming, so "delete ..." or
                            // text with leading spaces goes to Fill instead.
                            case string s when s.StartsWith("DELETE"):
                                dsn.DeleteCommand = query;//imposta il comando di eliminazione dell'OdbcDataAdapter sul comando digitato
                                query.ExecuteNonQuery();   //Esegue l'eliminazione sul database, la DataTable resta vuota
                                break;
                            // Fill executes any command text, so non-DELETE statements such as
                            // INSERT or UPDATE run here too.
                            default://in caso contrario
                                dsn.SelectCommand = query;//imposta il comando di selezione dell'OdbcDataAdapter sul comando digitato
                                dsn.Fill(dt);   //Estrae i dati caricati dalla query e la salva nella variabile DataTable
                                break;
                        }
                    }
                    catch (Exception ex)//In caso di eccezione
                    {
                        // This matches on the provider's localized message text, so a lock error
                        // reported in another language is not retried.
                        if (ex.Message.Contains("Non si dispone delle autorizzazioni"))//se l'eccezione è quella relativa ai permessi inadempiuti riprova fino a 30 volte
                        {
                            log?.Write("Attenzione Database già in uso, riprovo", 3, ex);
                            if (retries < 30)
                            {
                                retries++;
                                Thread.Sleep(2000);
                                continue;
                            }
                            else
                                log?.Write("Attenzione Database già in uso! ESCO", 4, ex);
                        }
                        else
                            log?.Write("Non sono riuscito a inviare la query", 3, ex);//in caso contrario restituisce una segnalazione  di errore alla query digitata
                    }
                    // This is reached after success or a non-retried failure, so a failed query
                    // still returns the empty or partly filled table. Only a closed connection
                    // yields null.
                    break;
                }
            }
            else//in caso contrario restituisce una segnalazione  che non ha eseguito la query perchè non connesso al database
            {
                log?.Write("Non sono connesso al DSN", 3);
                dt = null;
            }
            return dt;//Restituisce un oggetto di tipo data table
        }

        /// <summary>
        /// Chiude la connessione Odbc o OLE
        /// </summary>
        public void Close()
        {
            // Closes whichever connection this instance opened.
            conn_odbc?.Close();
            conn_ole?.Close();
        }
    }
}
