using System;
using System.Windows.Forms;
using Serilog;
using Serilog.Core;

namespace UtilitiesFunc
{
    /// <summary>
    /// Classe rappresentativa di un File di log in cui verranno scritti avanzamenti o messaggi di errore
    /// </summary>
    public class LogFile
    {
        /// <summary>
        /// nome del file di log
        /// </summary>
        public readonly string filename;

        //logger di tipo serilog
        private Logger logger;
        /// <summary>
        /// Each LogFile builds its own configuration and logger, so separate instances write to
        /// their files independently.
        /// </summary>
        private LoggerConfiguration logOptions = new LoggerConfiguration();

        /// <summary>
        /// Costruisce l'oggetto Log
        /// </summary>
        /// <param name="nome_file"> nome del file in cui scrivere il log. Di default il file avrà come nome il nome del processo in esecuzione</param>
        /// <param name="logTemplate">specifica se il template con timestamp e gravità logging sia attivo o meno</param>
        public LogFile(string nome_file = null, bool logTemplate = false)
        {
            if (nome_file == null)
            {
                // assegnazione al nome del file del nome del processo affiancato dalla data generale
                filename = System.Diagnostics.Process.GetCurrentProcess().ProcessName + DateTime.Now.ToString("_yyyyMMdd_HHmm") + ".log";
                // The default file always gets the timestamp and level template, whatever the
                // caller passed.
                logTemplate = true;
            }
            else//in caso contrario
            {
                // assegnazione al nome del file di quello del file da creare
                filename = nome_file;
            }

            if (logTemplate)
            {
                logOptions.MinimumLevel.Debug()
                            .WriteTo.File(filename,
                             outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level:u3}] || {Message}{NewLine}",
                             fileSizeLimitBytes: (int)Math.Pow(2, 30),
                             rollingInterval: RollingInterval.Infinite,
                             retainedFileCountLimit: 31,
                             shared: false);
            }
            else
            {
                logOptions.MinimumLevel.Debug()
                            .WriteTo.File(filename,
                             outputTemplate: "{Message}{NewLine}",
                             fileSizeLimitBytes: (int)Math.Pow(2, 30),
                             rollingInterval: RollingInterval.Infinite,
                             retainedFileCountLimit: 31,
                             shared: false);
            }

            logger = logOptions.CreateLogger();
        }

        /// <summary>
        /// Scrive il messaggio contenuto nella variabile messaggio all'interno del file di log. 
        /// </summary>
        /// <param name="messaggio"> messaggio da scrivere</param>
        /// <param name="gravita">Se 0 verrà scritto il messaggio come di "Info", 
        /// se invece è 1 verrà scritto come "Debug",
        /// 2 come "Warning", 3 come "Error", 4 come "Fatal", -1 come "Verbose"</param>
        public void Write(string messaggio, int gravita = 0, Exception ex = null)
        {
            switch (gravita)
            {
                case 1:
                    logger.Debug(messaggio);
                    break;

                case 2:                    
                    logger.Warning(messaggio);
                    break;

                case 3:
                    if(ex != null)
                    {
                        // A separate instance with a name is created, so error entries are plain
                        // message lines without a template. It is disposed right after the entry
                        // so the file is released.
                        LogFile log_error = new LogFile("ERROR.LOG");
                        log_error.Write("======================================================================================");
                        log_error.Write("ERRORE DEL "+DateTime.Now.ToString("dd/MM/yyyy - HH:mm:ss"));
                        log_error.Write("======================================================================================");
                        log_error.Write(ex.ToString());
                        log_error.Chiudi();
                        // The details file is written first, so the pointer line and then the
                        // message follow in the main log.
                        logger.Error("CONTROLLA FILE 'ERROR.LOG'");
                    }
                    logger.Error(messaggio);
                    break;

                case 4:
                    if (ex != null)
                    {
                        LogFile log_error = new LogFile("FATALERR.LOG");
                        log_error.Write("======================================================================================");
                        log_error.Write("ERRORE DEL " + DateTime.Now.ToString("dd/MM/yyyy - HH:mm:ss"));
                        log_error.Write("======================================================================================");
                        log_error.Write(ex.ToString());
                        log_error.Chiudi();
                        MessageBox.Show($"{ex.Message}.\nControllare 'FATALERR.LOG'");
                        logger.Fatal("CONTROLLA FILE 'FATALERR.LOG'");
                    }
                    logger.Fatal(messaggio);
                    // The process ends with exit code 1, and code after Write never runs.
                    Environment.Exit(1);
                    break;

                case -1:
                    logger.Verbose(messaggio);
                    break;

                // Any value not listed, including 0, is logged as Information.
                default:
                    logger.Information(messaggio);
                    break;
            }
        }

        public void Chiudi()
        {
            logger.Dispose();
        }
    }
}
