using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ClosedXML.Excel;
using UtilitiesFunc;
using Xunit;

// LogFile e Database scrivono ERROR.LOG nella cartella corrente: i test non girano in parallelo
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class UtilitiesTests
    {
        private readonly string cartella = Path.Combine(Path.GetTempPath(), "utiltest_" + Path.GetRandomFileName());
        private readonly Utilities u = new Utilities();

        public UtilitiesTests()
        {
            Directory.CreateDirectory(cartella);
        }

        [Fact]
        public void database_select_insert_delete_query_errata_e_chiusura()
        {
            string file_log = Path.Combine(cartella, "db.log");
            File.Delete("ERROR.LOG");
            LogFile log = new LogFile(file_log);
            Database db = new Database(log);
            // A random suffix keeps the table name unique, so repeated runs do not collide with a
            // table left by an earlier run.
            string tabella = "prova_" + Guid.NewGuid().ToString("N").Substring(0, 8);

            db.SendCommand("CREATE TABLE " + tabella + " (id INT PRIMARY KEY, nome VARCHAR(20))");
            db.SendCommand("INSERT INTO " + tabella + " VALUES (1, 'Rossi'), (2, 'Bianchi')");
            Assert.Equal(2, db.SendCommand("SELECT * FROM " + tabella).Rows.Count);
            db.SendCommand("DELETE FROM " + tabella + " WHERE id = 1");
            DataTable dt = db.SendCommand("SELECT id, nome FROM " + tabella);
            Assert.Single(dt.Rows);
            Assert.Equal("Bianchi", dt.Rows[0]["nome"]);

            // A failing query gives an empty, non-null table and is recorded in ERROR.LOG instead
            // of being thrown.
            DataTable errata = db.SendCommand("SELECT * FROM tabella_che_non_esiste");
            Assert.NotNull(errata);
            Assert.Empty(errata.Rows);

            db.SendCommand("DROP TABLE " + tabella);
            db.Close();
            // After Close, a command returns null instead of a table.
            Assert.Null(db.SendCommand("SELECT 1"));
            log.Chiudi();

            Assert.Contains("tabella_che_non_esiste", File.ReadAllText("ERROR.LOG"));
            // The log gets exactly three lines: the pointer to ERROR.LOG, the failed query and the
            // send after Close. Successful commands write nothing.
            Assert.Equal(new[] { "CONTROLLA FILE 'ERROR.LOG'", "Non sono riuscito a inviare la query", "Non sono connesso al DSN" }, File.ReadAllLines(file_log));
        }

        [Fact]
        public void log_nome_di_default_con_template()
        {
            // The expected name is computed before and after construction, because the minute can
            // change in between.
            string prima = Process.GetCurrentProcess().ProcessName + DateTime.Now.ToString("_yyyyMMdd_HHmm") + ".log";
            LogFile log = new LogFile();
            string dopo = Process.GetCurrentProcess().ProcessName + DateTime.Now.ToString("_yyyyMMdd_HHmm") + ".log";
            Assert.Contains(log.filename, new[] { prima, dopo });
            log.Write("avvio", 1);
            log.Chiudi();
            // The default log uses the timestamped format: date, time, the level tag ([DBG] for
            // level 1), then "|| " and the text.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \[DBG\] \|\| avvio$", File.ReadAllLines(log.filename).Last());
        }

        [Fact]
        public void log_livelli_con_e_senza_template_ed_ERROR_LOG()
        {
            File.Delete("ERROR.LOG");
            string semplice = Path.Combine(cartella, "semplice.log");
            LogFile log = new LogFile(semplice);
            log.Write("info");
            log.Write("debug", 1);
            log.Write("verbose", -1);
            log.Write("attenzione", 2);
            log.Write("errore", 3, new InvalidOperationException("dettaglio dell'errore"));
            log.Write("errore senza eccezione", 3);
            log.Chiudi();
            // Without the template only the text is written, and level -1 is dropped. The first
            // level-3 entry is preceded by the ERROR.LOG pointer, which is not repeated for the
            // second.
            Assert.Equal(new[] { "info", "debug", "attenzione", "CONTROLLA FILE 'ERROR.LOG'", "errore", "errore senza eccezione" }, File.ReadAllLines(semplice));
            string[] errori = File.ReadAllLines("ERROR.LOG");
            // In ERROR.LOG the second line opens the error block, and the fourth carries the
            // exception type and message.
            Assert.StartsWith("ERRORE DEL ", errori[1]);
            Assert.Contains("System.InvalidOperationException: dettaglio dell'errore", errori[3]);

            string completo = Path.Combine(cartella, "completo.log");
            log = new LogFile(completo, true);
            log.Write("debug", 1);
            log.Write("verbose", -1);
            log.Write("attenzione", 2);
            log.Chiudi();
            // Substring(20) removes the 19-character "yyyy-MM-dd HH:mm:ss" stamp and its space.
            // Level -1 is dropped here too.
            Assert.Equal(new[] { "[DBG] || debug", "[WRN] || attenzione" }, File.ReadAllLines(completo).Select(r => r.Substring(20)));
        }

        [Fact]
        public void excel_crea_scrive_legge_rinomina_e_riapre()
        {
            string file = Path.Combine(cartella, "prova.xlsx");
            Excel excel = new Excel();
            Assert.True(excel.Create(file));
            excel.WriteExcel(new List<string> { "N", "Nome", "Città" }, 1);
            // The third argument starts writing at column 2, so column A of row 2 reads back as an
            // empty string. Row 0 gives an empty list.
            excel.WriteExcel(new List<string> { "Rossi", "007" }, 2, 2);
            Assert.Equal(new[] { "N", "Nome", "Città" }, excel.ReadExcel(1));
            Assert.Equal(new[] { "", "Rossi", "007" }, excel.ReadExcel(2));
            Assert.Empty(excel.ReadExcel(0));

            excel.NomeFoglio(2, "Secondo");
            List<List<string>> righe = Enumerable.Range(1, 5).Select(i => new List<string> { "riga" + i, i.ToString() }).ToList();
            // The five lists go to rows 3 to 7 of the renamed second sheet, shifted one column to
            // the right.
            excel.WriteExcel(righe, 3, 2, 2);
            Assert.True(excel.Close());

            using (XLWorkbook cartella_xl = new XLWorkbook(file))
            {
                Assert.Equal("Secondo", cartella_xl.Worksheet(2).Name);
            }
            excel = new Excel();
            Assert.True(excel.Open(file));
            // dalla riga 3 tutte le liste, a partire dalla colonna B: si legge fino all'ultima colonna usata
            Assert.Equal(new[] { "", "", "" }, excel.ReadExcel(2, 2));
            Assert.Equal(righe[0].Prepend(""), excel.ReadExcel(3, 2));
            Assert.Equal(righe[4].Prepend(""), excel.ReadExcel(7, 2));
            Assert.Equal(new[] { "", "Rossi", "007" }, excel.ReadExcel(2));
            excel.Close();

            Assert.False(new Excel().Open(Path.Combine(cartella, "manca.xlsx")));
        }

        [Fact]
        public void cartella_corrente_e_asc()
        {
            // CurDir returns the current folder in upper case. asc uses ASCII, where a character
            // outside it becomes '?', code 63.
            Assert.Equal(Environment.CurrentDirectory.ToUpper(), u.CurDir());
            Assert.Equal(65, u.asc('A'));
            Assert.Equal(63, u.asc('è'));
            Assert.Equal(new byte[] { 82, 79, 63 }, u.asc("ROè"));
        }

        [Fact]
        public void ExtractBetween_sina_desa()
        {
            Assert.Equal("Mario", u.ExtractBetween("Nome: Mario; Età: 40", "Nome:", ";"));
            Assert.Equal("Età: 40", u.ExtractBetween("Nome: Mario; Età: 40", ";", ""));
            // senza inizio si parte dalla lunghezza del segnaposto, senza fine si va in fondo
            Assert.Equal("cdef", u.ExtractBetween("abcdef", "XY", "Z"));
            // An empty source, or a start marker at the very end, gives an empty string.
            Assert.Equal("", u.ExtractBetween("", "a", "b"));
            Assert.Equal("", u.ExtractBetween("Nome:", ":", ";"));

            // sina keeps the text before the marker and desa the text after it. Without the
            // marker, both return the input unchanged.
            Assert.Equal("via Roma ", u.sina("via Roma 3, Milano", "3"));
            Assert.Equal("via Roma", u.sina("via Roma", "#"));
            Assert.Equal(", Milano", u.desa("via Roma 3, Milano", "3"));
            Assert.Equal("via Roma", u.desa("via Roma", "#"));
        }

        [Fact]
        public void compara_depura_comparacat()
        {
            // depura keeps only the letters A to Z, upper-cased, dropping the comma, spaces,
            // digits and the accented letter.
            Assert.Equal("ROSSIMARIO", u.depura("Rossi, Mario 2è"));
            // Rassi matches Rossi but Rbssi does not, and two changed letters fail. Case and extra
            // words after the first argument's start are tolerated.
            Assert.True(u.compara("Rossi", "Rassi"));
            Assert.False(u.compara("Rbssi", "Rossi"));
            Assert.False(u.compara("Rossi", "Russa"));
            Assert.True(u.compara("Rossi Mario", "ROSSI"));
            // comparacat accepts a different last letter but not two different final letters, and
            // it is case-sensitive.
            Assert.True(u.comparacat("ALIMENTARI", "ALIMENTARE"));
            Assert.False(u.comparacat("ALIMENTARI", "ALIMENTATO"));
            Assert.False(u.comparacat("abc", "ABC"));
        }

        [Fact]
        public void parole_e_RimuoviNDG()
        {
            Assert.Equal(3, u.quante_parole("uno due tre"));
            // Words are counted on single spaces, so the double space yields an empty word and
            // "uno  due" counts 3.
            Assert.Equal(3, u.quante_parole("uno  due"));
            Assert.Equal(new List<string> { "uno", "", "due" }, u.dividi_parole("uno  due"));
            // RimuoviNDG drops a trailing legal-form suffix such as SRLS, S.P.A. or SNC, together
            // with its space.
            Assert.Equal("ACME", u.RimuoviNDG("ACME SRLS"));
            Assert.Equal("BETA", u.RimuoviNDG("BETA S.P.A."));
            Assert.Equal("SPAZIO VERDE", u.RimuoviNDG("SPAZIO VERDE SNC"));
        }

        [Fact]
        public void check_cf_partita_iva()
        {
            // The results follow the partita IVA rule. Odd places give 1+3+5+7+9 = 25; even
            // places, doubled and reduced by 9 above 9, give 4+8+3+7+0 = 22. The total is 47, and
            // (10 - 7) % 10 = 3, the last digit.
            Assert.True(u.check_cf("12345678903"));
            // somma che finisce per 0: la cifra di controllo è l'ultima di 10
            Assert.True(u.check_cf("10000000090"));
            Assert.False(u.check_cf("12345678904"));
            // Ten digits fail on length. For 00000001234 the first ten digits give a check digit
            // of 0, not 4.
            Assert.False(u.check_cf("1234567890"));
            Assert.False(u.check_cf("00000001234"));
        }

        [Fact]
        public void risolviCF_nome_cognome_data_e_sesso()
        {
            // Apostrophes are dropped from the matched surname, and a code whose letters fit
            // neither part of the name fails.
            Assert.True(u.risolviCF("RSSMRA80A01H501U", "ROSSI MARIO", out string cognome, out string nome));
            Assert.Equal(("ROSSI", "MARIO"), (cognome, nome));
            Assert.True(u.risolviCF("DNGGPP70C12F839K", "D'ANGELO GIUSEPPE", out cognome, out nome));
            Assert.Equal(("DANGELO", "GIUSEPPE"), (cognome, nome));
            Assert.False(u.risolviCF("XXXYYY80A01H501U", "ROSSI MARIO", out cognome, out nome));
            // il nome trovato per primo, poi un cognome che non corrisponde
            Assert.False(u.risolviCF("BNCMRA80A01H501U", "MARIO ROSSI", out cognome, out nome));

            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            // The date string depends on the thread culture, so it-IT is set for dd/MM/yyyy and
            // restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                // In 85M45, M is August and day 45 is above 40, so the person is a woman born on
                // the 5th. T with 21 gives 21 December for a man.
                u.risolviCF("BNCLRA85M45F205X", "BIANCHI LAURA", out cognome, out nome, out string data, out string sesso);
                Assert.Equal(("BIANCHI", "LAURA", "05/08/1985", "Donna"), (cognome, nome, data, sesso));
                u.risolviCF("RSSMRA80T21H501U", "ROSSI MARIO", out cognome, out nome, out data, out sesso);
                Assert.Equal(("21/12/1980", "Uomo"), (data, sesso));
                // un anno a due cifre dopo quello corrente è del secolo scorso
                u.risolviCF("RSSMRA28A01H501U", "ROSSI MARIO", out cognome, out nome, out data, out sesso);
                Assert.Equal("01/01/1928", data);
                // When the name cannot be resolved, the date stays empty while the sex is still
                // Uomo.
                u.risolviCF("XXXYYY80A01H501U", "ROSSI MARIO", out cognome, out nome, out data, out sesso);
                Assert.Equal(("", "Uomo"), (data, sesso));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }

        [Fact]
        public void extractP7M_der_e_base64()
        {
            // firmato con openssl smime -sign -nodetach -outform DER, contenuto "Contenuto firmato di prova\n"
            const string base64 = "MIIBJgYJKoZIhvcNAQcCoIIBFzCCARMCAQExDzANBglghkgBZQMEAgEFADAqBgkqhkiG9w0BBwGgHQQbQ29udGVudXRvIGZpcm1hdG8gZGkgcHJvdmEKMYHQMIHNAgEBMCcwDzENMAsGA1UEAwwEVGVzdAIUMmcGLiaMflhmZ6+jXjbrGL7cFP8wDQYJYIZIAWUDBAIBBQAwDQYJKoZIhvcNAQEBBQAEgYBLCHBvIb6eMdL8+XgDh1Asu3t2PEMdGPm6BjJjtZjbbCyMQcB9zY2D0Bn+tblSJ1kaJ79riORHV+fJKZyzXH0XgPj+zOiJv3P6Cgd8q29Q4/aLWeW2zQvmLHukUgM0F/u44BtZTuSrNsVPMuVU92HTU/k5fjkccVONW2Vn+FnaYg==";
            // extractP7M rende il percorso in maiuscolo: qui il file sta nella cartella corrente con nome maiuscolo
            File.WriteAllBytes("DER.TXT.P7M", Convert.FromBase64String(base64));
            File.WriteAllText("BASE64.TXT.P7M", base64);

            // extractP7M accepts both the binary DER file and its base64 text. It writes the
            // signed content beside the input and returns the name without .P7M.
            Assert.Equal("DER.TXT", u.extractP7M("DER.TXT.P7M"));
            Assert.Equal("Contenuto firmato di prova\n", File.ReadAllText("DER.TXT"));
            Assert.Equal("BASE64.TXT", u.extractP7M("BASE64.TXT.P7M"));
            Assert.Equal("Contenuto firmato di prova\n", File.ReadAllText("BASE64.TXT"));
        }

        [Fact]
        public void getIP_da_un_indirizzo_IPv4()
        {
            Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(u.getIP()).AddressFamily);
        }

        [Fact]
        public void inviaMail_consegna_un_eml()
        {
            string outbox = Path.Combine(cartella, "outbox");
            string allegato = Path.Combine(cartella, "allegato.txt");
            File.WriteAllText(allegato, "ciao");
            Environment.SetEnvironmentVariable("OUTLOOK_ACCOUNTS", "ufficio@esempio.it;mario@esempio.it");
            Environment.SetEnvironmentVariable("OUTLOOK_OUTBOX", outbox);

            u.inviaMail("mario@esempio.it", "cliente@esempio.it", "Preventivo", "<p>Buongiorno</p>", allegato, "capo@esempio.it");
            // A sender not among the accounts yields From: ufficio, the first configured account.
            // No CC means no Cc header.
            u.inviaMail("sconosciuto@esempio.it", "cliente@esempio.it", "Secondo", "<p>Ciao</p>");

            List<string> mail = Directory.GetFiles(outbox, "*.eml").Select(File.ReadAllText).ToList();
            string prima = mail.Single(m => m.Contains("Subject: Preventivo"));
            Assert.Contains("From: mario@esempio.it", prima);
            Assert.Contains("To: cliente@esempio.it", prima);
            Assert.Contains("Cc: capo@esempio.it", prima);
            Assert.Contains("text/html", prima);
            Assert.Contains("<p>Buongiorno</p>", prima);
            Assert.Contains("filename=allegato.txt", prima);
            string seconda = mail.Single(m => m.Contains("Subject: Secondo"));
            Assert.Contains("From: ufficio@esempio.it", seconda);
            Assert.DoesNotContain("Cc:", seconda);
        }
    }
}
