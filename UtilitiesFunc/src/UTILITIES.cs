/*
 * String and identifier helpers for Italian-style records: cutting text between markers, fuzzy
 * name comparison, checking the last digit of an 11-digit code, and splitting a name string into
 * surname and first name by matching it against the letter groups at the start of a tax code, then
 * reading birth date and sex from the same code. The name routines split text with dividi_parole,
 * and the six-argument risolviCF first calls the four-argument one. Other members unpack a .p7m
 * file with SignedCms, return an IPv4 address, send mail through Outlook automation and give ASCII
 * codes. The class holds no fields, so its methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using System.Security.Cryptography.Pkcs;
using System.IO;
using OpenQA.Selenium;
using System.Security.Cryptography.X509Certificates;
using OpenQA.Selenium.Chrome;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;



namespace UtilitiesFunc
{
    public class Utilities
    {
        //ritorna Direcotory corrente
        public string CurDir ()
        {
            // The path comes back upper-cased, e.g. C:\Work becomes C:\WORK, so it matches other
            // upper-cased strings such as those built in extractP7M.
            return Environment.CurrentDirectory.ToUpper();
        }
        //Limita una stringq fra due subStringhe
        public string ExtractBetween(string stringa, string compresoTra_INIZIO, string compresoTra_FINE)
        {
            // An empty input is returned as it is, with no search.
            if (stringa != "")
            {         
                int pos1 = stringa.IndexOf(compresoTra_INIZIO);
                if (compresoTra_INIZIO.Contains("\r\n"))
                {
                    compresoTra_INIZIO.Replace("\r\n", "");
                }
                int pos1_length = compresoTra_INIZIO.Length;
                // The cut starts right after the start marker. A missing start marker (pos1 = -1)
                // counts from 0 plus the marker length, and an empty start marker gives 0, which
                // extractP7M uses to cut from the beginning. Example: "ab[x]cd" with "[" and "]":
                // pos1 = 2, totpos1 = 3, to = 4, segmento = 1, result "x".
                int totpos1 = (((pos1 >= 0) ? pos1 : 0)) + pos1_length;
                if (totpos1 < 0) { return "";}

                int to = 0;
                // An empty end marker takes everything up to the end of the text.
                if (compresoTra_FINE == "")
                { to = stringa.Length; }
                else
                {
                    // The search starts one character after the start point, so an end marker
                    // placed right at the start point is skipped; a start point at the end of the
                    // text searches from there. A missing end marker means the cut runs to the end
                    // of the text.
                    to = stringa.IndexOf(compresoTra_FINE, Math.Min(totpos1 + 1, stringa.Length));
                    if (to < 0)
                    { to = stringa.Length; }
                }

                int segmento = to - totpos1;
                // Whitespace just inside the markers is trimmed away.
                stringa = stringa.Substring(totpos1, segmento).Trim();
            }
            return stringa;
        }
        //toglie il resto della stringa da un determinato blocco compreso
        public string sina(string stringa, string blocco)
        {
            if (stringa != "")
            {
                int pos = stringa.IndexOf(blocco);

                // Keeps only what comes before the first occurrence of blocco, e.g.
                // sina("NOME.P7M", ".") gives "NOME"; with no occurrence the text is returned
                // whole.
                if (pos == -1) return stringa;
                return stringa.Substring(0, pos);
            }
            else return stringa;
        }
        //toglie fino ad un determinato blocco compreso
        public string desa(string stringa, string blocco)
        {
            if (stringa != "")
            {
                int pos = stringa.IndexOf(blocco);

                if (pos == -1) return stringa;
                // Drops everything through the first occurrence of blocco and trims, e.g.
                // desa(@"C:\A\F.PDF", @"\") gives @"A\F.PDF"; extractP7M calls it in a loop to
                // strip folders one at a time.
                return stringa.Substring(pos + blocco.Length).Trim();
            }
            else return stringa;
        }
        //comparazione stringa
        public bool compara (string stringa_1, string stringa_2)
        {
            bool compare = false;
            // Both inputs are upper-cased and reduced to the letters A–Z by depura, so spaces,
            // digits, apostrophes and accented letters play no part in the match.
            string stringa_1M = depura(stringa_1.ToUpper());
            string stringa_2M = depura(stringa_2.ToUpper());

            //evitare di prendere di uguale lunghezza le stringhe da comparare
            //in assenza di tale asserzione l'eventuale suffisso
            //finirebbe con l'incidere negativamente sul confronto            
            if (stringa_1M.Length > stringa_2M.Length)
            {
                // After this step both strings have the length of the shorter one, so a longer
                // name matches its own prefix.
                stringa_1M = stringa_1M.Substring(0, stringa_2M.Length);
            }
            else
            {
                stringa_2M = stringa_2M.Substring(0, stringa_1M.Length);
            }           
            int miss = 0;
            int a = 0;
            byte[] ascii = Encoding.ASCII.GetBytes(stringa_1M);
            while (a < stringa_1M.Length)
            {
                //verifico se i caratteri sono di verso diverso
                if (stringa_1M.Substring(a, 1) != stringa_2M.Substring(a, 1)) 
                {
                    //le vocali sono meno importanti
                    if(ascii[a] == 65 | ascii[a] == 69 | ascii[a] == 73 | ascii[a] == 79 | ascii[a] == 85) 
                    {
                        miss = miss + 1;
                    }
                    else
                    {
                        miss = miss + 2;
                    }
                }
                a = a + 1;
            }
            //sfuizzicata di autostima mi ritorno true se ci becco due 
            if (miss < 2) 
            {
                // A score below 2 means at most one differing vowel. Example: "ROSSI" and "ROSSA"
                // differ only at I, a vowel, so miss = 1 and the result is true; "ROSSI" and
                // "RUSSO" give miss = 2 and false.
                compare = true;
            }
            else if (stringa_1M.Contains(stringa_2M))
            {
                compare = true;
            }
            return compare;

        }
        //depura una stringa da caratteri diversi da lettere maiuscole o minuscole 
        public string depura(string stringa)
        {
            string depurata = string.Empty;
            List<int> depurazione = new List<int>();

            // Encoding.ASCII turns any character outside ASCII into '?' (63), so accented letters
            // end up removed by the filter below.
            byte[] ascii = Encoding.ASCII.GetBytes(stringa.ToUpper());

            foreach (byte codice in ascii)
            {
                // Only codes 65 to 90, the letters A–Z, are kept. Example: "d'Amico 2" becomes
                // "DAMICO".
                if (codice > 64 & codice < 91)
                {
                    depurazione.Add(codice);
                }
            }

            int indice = 0;
            byte[] nuovoascii = new byte[depurazione.Count];

            foreach (int codice in depurazione)
            {
                nuovoascii[indice] = System.Convert.ToByte(codice);
                indice++;
            }
            depurata = System.Text.Encoding.ASCII.GetString(nuovoascii);
            return depurata;
        }
        //terzo controllo
        public bool check_cf(string cf)
        {
            int l_impari = 0;
            int l_pari = 0;
            // The code must be exactly 11 characters and must not start with seven zeros; the
            // first ten and the sum's last digit go through int.Parse, so a non-digit among the
            // first ten throws instead of returning false.
            if (cf.Length != 11 | cf.StartsWith("0000000"))
            {
                return false;
            }
            else
            {
                //prendo i valori pari e dispari
                int a = 0;
                for (a = 0; a < 10; a++)
                {
                    l_impari = int.Parse(cf.Substring(a, 1));

                    // The 1st, 3rd, 5th… digits are added as they are; the 2nd, 4th… are doubled
                    // and reduced by 9 when over 9.
                    if ((a + 1) % 2 != 0)
                    {
                        l_pari = l_pari + l_impari;
                    }
                    else
                    {
                        if (l_impari * 2 > 9)
                        {
                            l_pari = l_pari + (l_impari * 2 - 9);
                        }
                        else
                        {
                            l_pari = l_pari + (l_impari * 2);
                        }
                    }
                }
                //controllo finale                
                l_impari = 10 - int.Parse(l_pari.ToString().Substring(l_pari.ToString().Length - 1));

                if (l_impari.ToString().Substring(l_impari.ToString().Length - 1) == cf.Substring(cf.Length - 1))
                {
                    return true;
                }
                else return false;
            }
        }
        //comparazione categorie
        public bool comparacat(string stringa_1, string stringa_2)
        {
            int a = 0;
            int lung = 0;
            int miss = 0;
            // Only the common prefix is compared, character by character and case-sensitive. Fewer
            // than two differing positions return true, e.g. "CAT1" and "CAT2X" differ at one
            // position out of four; an empty string matches anything.
            if (stringa_1.Length > stringa_2.Length)
            {
                lung = stringa_2.Length;
            }
            else
            {
                lung = stringa_1.Length;
            }
            while (a < lung)
            {
                if (stringa_1.Substring(a, 1) != stringa_2.Substring(a, 1))
                {
                    miss = miss + 1;
                }
                a = a + 1;
            }
            if (miss >= 2)
            {
                return false;
            }
            else return true;
        }


        public int quante_parole(string stringa)
        {
            List<string> parole = new List<string>();
            // The added trailing space lets the loop cut off the last word too. Each space ends a
            // word, so "a  b" counts 3 (the empty piece between the two spaces counts), and an
            // empty string counts 1.
            stringa = stringa + " ";
            while (true)
            {
                if (stringa.Contains(" "))
                {
                    parole.Add(stringa.Substring(0, stringa.IndexOf(" ")));
                    stringa = stringa.Remove(0, stringa.IndexOf(" ") + 1);
                }
                else break;
            }
            return parole.Count;
        }
        public List<string> dividi_parole(string stringa)
        {
            List<string> parole = new List<string>();
            // Same splitting as quante_parole, returning the pieces, empty ones included.
            stringa = stringa + " ";
            while (true)
            {
                if (stringa.Contains(" "))
                {
                    parole.Add(stringa.Substring(0, stringa.IndexOf(" ")));
                    stringa = stringa.Remove(0, stringa.IndexOf(" ") + 1);
                }
                else break;
            }
            return parole;
        }
        public string RimuoviNDG(string denominazione)
        {
            string denominaz = denominazione;
            // Longer forms come before shorter ones ("SRLS" before "SRL") so no stray "S" is left
            // behind. " SAS" and " SPA" require a space before them, and every form is removed
            // wherever it appears, case-sensitive. Example: "ROSSI SRLS" gives "ROSSI".
            string[] lista = new string[] { "SRLS", "S.R.L.S.", "SRL", "S.R.L.", " SAS", "S.A.S.", "SNC", "S.N.C", " SPA", "S.P.A." };

            foreach (string L in lista)
            {
                denominaz = denominaz.Replace(L, "");
            }
            return denominaz.Trim();
        }

        public bool risolviCF(string cf, string denominazione, out string cognome, out string nome)
        {
            if (denominazione.Contains("'"))
            {
                denominazione = denominazione.Replace("'", "");
            }

            // Words are tried in turn, each joined to any words still pending in pulizia, and a
            // word that matches is removed from this list. The outer loop then starts over on the
            // remaining words, so the order of surname and name in the input does not matter.
            List<string> denominazione_parti = dividi_parole(denominazione);
            cognome = string.Empty;
            nome = string.Empty;
            int tentativi = 0; //mi aspetto di sentirmi dire di non cattiverirmi sui tentativi           

            string pulizia = string.Empty;
            while (true)
            {
                tentativi = tentativi + 1;
                foreach (string denom in denominazione_parti)
                {

                    //NOMI CROMATI
                    pulizia = pulizia + denom;

                    //DENOMINAZIONI COMPOSTE (il nome può avere massimo 3 lettere)
                    if (denom.Length <= 3 & denominazione_parti.Count > 2)
                    {
                        pulizia = pulizia + "_";   //in questo modo: CARDI_DO_LERA   qui il CARDIDOLERA funge da cognome                 
                        continue;
                    }

                    //NEL CASO DI CHIAVI MULTIPLE
                    List<string> consonanti = new List<string>();
                    List<string> vocali = new List<string>();
                    // Underscores are skipped and every character that is not A, E, I, O or U
                    // counts as a consonant.
                    foreach (var lettera in pulizia.ToUpper())
                    {
                        if (lettera == 'A' | lettera == 'E' | lettera == 'I' | lettera == 'O' | lettera == 'U')
                        {
                            vocali.Add(lettera.ToString());
                        }
                        else if (lettera == '_') { }
                        else consonanti.Add(lettera.ToString());
                    }
                    //1. cognome
                    string c1 = string.Empty; //stringa di comodo
                    int t1 = 0;
                    if (cognome == string.Empty)
                    {
                        // Surname code: the first three consonants; with fewer, they are followed
                        // by vowels and then "X" up to three letters. Example: "VERDI" gives
                        // "VRD", "FO" gives "FOX".
                        switch (consonanti.Count)
                        {
                            case var n when n >= 3:
                                c1 = c1 + consonanti[0] + consonanti[1] + consonanti[2];
                                break;
                            case var n when n < 3:
                                for (int i = 0; i < 3; i++)
                                {
                                    if (i < consonanti.Count)
                                    {
                                        c1 = c1 + consonanti[i];
                                        t1 = t1 + 1;
                                    }
                                    else break;
                                }
                                for (int i = 0; i < 3; i++)
                                {
                                    if (t1 == 3)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (i < vocali.Count)
                                        {
                                            c1 = c1 + vocali[i];
                                            t1 = t1 + 1;
                                        }
                                        else
                                        {
                                            c1 = c1 + "X";
                                            t1 = t1 + 1;
                                        }
                                    }
                                }
                                break;
                        }


                        if (c1 == cf.Substring(0, 3))
                        {
                            cognome = pulizia.Replace("_", " ");
                            foreach (string c in dividi_parole(cognome))
                            {
                                // The loop breaks right after removing words from the list it is
                                // enumerating, so the enumerator never moves on after the change.
                                denominazione_parti.Remove(c);
                            }
                            pulizia = string.Empty;
                            break;
                        }
                        c1 = string.Empty;
                        t1 = 0;
                    }

                    //2. nome (facciata posticcia, in realtà nel nome cambia poco: si prendono la 1╟, 3╟, 4╟ se la stringa è almeno 4 caratteri, 1╟, 2╟, 3╟ se la stringa ha solo 3 caratteri
                    if (nome == string.Empty)
                    {
                        // Name code: with four or more consonants the 1st, 3rd and 4th are used,
                        // e.g. "ROBERTO" gives R, R, T = "RRT"; otherwise the same filling as the
                        // surname, e.g. "LUCA" gives "LCU".
                        switch (consonanti.Count)
                        {
                            case var n when n >= 4:
                                c1 = c1 + consonanti[0] + consonanti[2] + consonanti[3];
                                break;
                            case var n when n == 3:
                                c1 = c1 + consonanti[0] + consonanti[1] + consonanti[2];
                                break;
                            case var n when n < 3:
                                for (int i = 0; i < 3; i++)
                                {
                                    if (i < consonanti.Count)
                                    {
                                        c1 = c1 + consonanti[i];
                                        t1 = t1 + 1;
                                    }
                                    else break;
                                }
                                for (int i = 0; i < 3; i++)
                                {
                                    if (t1 == 3)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (i < vocali.Count)
                                        {
                                            c1 = c1 + vocali[i];
                                            t1 = t1 + 1;
                                        }
                                        else
                                        {
                                            c1 = c1 + "X";
                                            t1 = t1 + 1;
                                        }
                                    }
                                }
                                break;
                        }
                        if (c1 == cf.Substring(3, 3))
                        {
                            nome = pulizia.Replace("_", " ");
                            foreach (string n in dividi_parole(nome))
                            {
                                denominazione_parti.Remove(n);
                            }
                            pulizia = string.Empty;
                            break;
                        }
                        // No code matched, so the word stays pending with a "_" and the next word
                        // is tried joined to it.
                        pulizia = pulizia + "_";
                        continue;
                    }
                }
                // Trace: "VERDI LUCA" with a code starting "VRDLCU". The first pass matches VERDI
                // as surname and breaks; the second pass, on [LUCA], matches LUCA as name, and the
                // method returns true.
                if (cognome != string.Empty & nome != string.Empty)
                {
                    break;//me ne esco appena ho cognome e nome
                }
                // & binds tighter than |, so this fails when neither part was found or after more
                // than ten passes.
                if (cognome == string.Empty & nome == string.Empty | tentativi > 10)
                {
                    return false;
                    //mere uscendo se non ho almeno il cognome
                }
                //se sono qui è perché è restata pendente la pulizia se da preferenza alla vocale nel cognome
                if (pulizia.Length > 0)
                {
                    // Words left pending up to the first "_" are dropped from the list, so the
                    // next pass starts past them; nome is cleared again so it is not taken as a
                    // result.
                    nome = pulizia.Split('_')[0];
                    foreach (string n in dividi_parole(nome))
                    {
                        denominazione_parti.Remove(n);
                    }
                    nome = string.Empty;
                }
                pulizia = string.Empty;
            }            
            return true;
        }
        public void risolviCF(string cf, string denominazione, out string cognome, out string nome, out string data_nascita, out string sesso)
        {
            data_nascita = string.Empty;
            // Sex defaults to "Uomo" and the date stays empty when the name split fails; cognome
            // and nome still hold whatever the inner call found.
            sesso = "Uomo";
            if (risolviCF(cf, denominazione, out cognome, out nome))
            {
                string anno = cf.Substring(6, 2);
                // A two-digit year after the current one belongs to the previous century.
                anno = (int.Parse(anno) > DateTime.Now.Year % 100 ? "19" : "20") + anno;
                // Characters 7–8 give the year, the 9th the month letter and 10–11 the day.
                string mese = cf.Substring(8, 1);
                string giorno = cf.Substring(9, 2);
                // A day over 40 means 40 was added to it: it is taken off and sex becomes "Donna",
                // e.g. "41" becomes day 1.
                if (int.Parse(giorno) > 40)
                {
                    giorno = (int.Parse(giorno) - 40).ToString();
                    sesso = "Donna";
                }
                string mesecf = string.Empty;
                switch (mese)
                {
                    case "A":
                        mesecf = "gennaio";
                        break;
                    case "B":
                        mesecf = "febbraio";
                        break;
                    case "C":
                        mesecf = "marzo";
                        break;
                    case "D":
                        mesecf = "aprile";
                        break;
                    case "E":
                        mesecf = "maggio";
                        break;
                    case "H":
                        mesecf = "giugno";
                        break;
                    case "L":
                        mesecf = "luglio";
                        break;
                    case "M":
                        mesecf = "agosto";
                        break;
                    case "P":
                        mesecf = "settembre";
                        break;
                    case "R":
                        mesecf = "ottobre";
                        break;
                    case "S":
                        mesecf = "novembre";
                        break;
                    case "T":
                        mesecf = "dicembre";
                        break;

                }
                // The month letter is turned into an Italian month name, so parsing depends on the
                // current culture knowing those names. An unknown letter leaves mesecf empty and
                // Parse throws.
                DateTime data = DateTime.Parse(giorno + "/" + mesecf + "/" + anno);
                // Example: year "80", month "A" and day "41" give "1/gennaio/1980" (with the
                // current two-digit year below 80), which is written out as 01/01/1980; the "/" in
                // the format is the current culture's date separator.
                data_nascita = data.ToString("dd/MM/yyyy");
            }
        }

        public string extractP7M(string filepath)
        {
            // With an empty start marker ExtractBetween returns everything before ".P7M", e.g.
            // C:\DOCS\FATTURA.XML.P7M gives C:\DOCS\FATTURA.XML, and the loop below strips it to
            // FATTURA.XML.
            string nomefile = ExtractBetween(filepath.ToUpper(), "", ".P7M");
            while (true)
            {
                if (nomefile.Contains(@"\"))
                {
                    nomefile = desa(nomefile, @"\");
                }
                else break;
            }
            // Removing the file name with its extension leaves the folder, C:\DOCS\ in the
            // example, upper-cased as the whole path is.
            string path = filepath.ToUpper().Replace(nomefile.ToUpper() + ".P7M", "");
            byte[] stream = new Byte[0];
            try
            {
                // The file is first read as Base64 text; when that throws, as for binary content,
                // the raw bytes are used instead.
                stream = Convert.FromBase64String(System.IO.File.ReadAllText(filepath));
            }
            catch (Exception)
            {
                stream = System.IO.File.ReadAllBytes(filepath);
            }

            SignedCms signedCms = new SignedCms();
            // Decode parses the CMS structure; input that is not a valid signed message throws
            // here, before any file is written.
            signedCms.Decode(stream);

            // Acquiring Content of the .P7M file    
            byte[] content = signedCms.ContentInfo.Content;

            // Now writing data into the extracted file    
            System.IO.File.WriteAllBytes((path + nomefile), content);

            // The payload is written next to the .p7m under the name without that extension,
            // replacing any file already there, and the new path is returned.
            return path + nomefile;
        }

        public string getIP()
        {
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                // The first interface that is up and has an IPv4 unicast address decides the
                // result, in the order GetAllNetworkInterfaces lists them.
                if (n.OperationalStatus == OperationalStatus.Up)
                {
                    foreach (UnicastIPAddressInformation ip in n.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return ip.Address.ToString();
                        }
                    }
                }
            }
            // Reached only when no interface that is up has an IPv4 address.
            throw new Exception("Non sono riuscito a stabilire un indriizzpo IP");
        }
        public void inviaMail (string invia_da, string invia_a, string oggetto, string corpo, string allegato = "", string per_conoscenza = "")
        {
            //invio mail
            Microsoft.Office.Interop.Outlook.Application outlookApp = new Microsoft.Office.Interop.Outlook.Application();
            // The mail is built and sent through the local Outlook application over COM.
            Microsoft.Office.Interop.Outlook.MailItem mail = (Microsoft.Office.Interop.Outlook.MailItem)(outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem));
            mail.To = invia_a;
            mail.Subject = oggetto;
            if (per_conoscenza != "")
            {
                mail.CC = per_conoscenza;
            }
            mail.HTMLBody = corpo;

            foreach (Microsoft.Office.Interop.Outlook.Account account in outlookApp.Session.Accounts)
            {
                // The sending account is picked by exact string match on its SMTP address; when
                // none matches, SendUsingAccount is not set and the mail goes out from the
                // profile's default account.
                if (account.SmtpAddress == invia_da)
                {
                    mail.SendUsingAccount = account;
                    break;
                }
            }

            if (allegato != "")
            {
                // The attachment is a file path; Type.Missing leaves its optional COM parameters
                // at their defaults.
                mail.Attachments.Add(allegato, Type.Missing, Type.Missing, Type.Missing);              
            }
            mail.Send();

        }
        public int asc (char str)
        {
            // Returns the first ASCII byte; a character outside ASCII gives 63, the code of '?'.
            return Encoding.ASCII.GetBytes(str.ToString())[0];
        }
        public byte[] asc (string str)
        {
            // One byte per character, with '?' (63) for any character outside ASCII.
            return Encoding.ASCII.GetBytes(str);
        }
    }
} 
