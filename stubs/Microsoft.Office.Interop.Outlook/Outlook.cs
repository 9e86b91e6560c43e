// Stand-in per l'assembly di Office Microsoft.Office.Interop.Outlook (Outlook non gira su questa
// macchina): solo i membri che chiama UtilitiesFunc.Utilities.inviaMail.
// Il profilo è un'impostazione della macchina: OUTLOOK_ACCOUNTS elenca gli indirizzi separati da ';'
// (il primo è quello predefinito); Send consegna il messaggio come file .eml nella cartella
// OUTLOOK_OUTBOX (di default "outbox" nella cartella corrente).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Imitates the Outlook types that mail sending uses. Send does not go through Outlook: it
    /// builds a System.Net.Mail message and drops it as a file in a pickup folder.
    /// </summary>
    public enum OlItemType
    {
        olMailItem = 0
    }

    public class Application
    {
        public NameSpace Session { get; } = new NameSpace();

        /// <summary>
        /// ItemType is ignored and a MailItem always comes back, whereas Outlook creates the kind
        /// of item requested.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem(Session);
        }
    }

    public class NameSpace
    {
        public List<Account> Accounts { get; } = (Environment.GetEnvironmentVariable("OUTLOOK_ACCOUNTS") ?? "")
            .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(indirizzo => new Account { SmtpAddress = indirizzo.Trim() })
            .ToList();
    }

    public class Account
    {
        public string SmtpAddress { get; internal set; }
    }

    public class Attachments
    {
        internal readonly List<string> file = new List<string>();

        public void Add(object Source, object Type, object Position, object DisplayName)
        {
            file.Add(Source.ToString());
        }
    }

    public class MailItem
    {
        private readonly NameSpace sessione;

        internal MailItem(NameSpace sessione)
        {
            this.sessione = sessione;
        }

        public string To { get; set; }
        public string CC { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }
        public Account SendUsingAccount { get; set; }
        public Attachments Attachments { get; } = new Attachments();

        public void Send()
        {
            Account mittente = SendUsingAccount ?? sessione.Accounts.FirstOrDefault();
            if (mittente == null)
            {
                throw new InvalidOperationException("Nessun account configurato (OUTLOOK_ACCOUNTS)");
            }

            string cartella = Path.GetFullPath(Environment.GetEnvironmentVariable("OUTLOOK_OUTBOX") ?? "outbox");
            Directory.CreateDirectory(cartella);

            using (MailMessage messaggio = new MailMessage())
            using (SmtpClient client = new SmtpClient
            {
                DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory,
                PickupDirectoryLocation = cartella
            })
            {
                messaggio.From = new MailAddress(mittente.SmtpAddress);
                messaggio.To.Add(To.Replace(';', ','));
                if (!string.IsNullOrEmpty(CC))
                {
                    messaggio.CC.Add(CC.Replace(';', ','));
                }
                messaggio.Subject = Subject;
                messaggio.Body = HTMLBody;
                messaggio.IsBodyHtml = true;
                foreach (string allegato in Attachments.file)
                {
                    messaggio.Attachments.Add(new Attachment(allegato));
                }
                client.Send(messaggio);
            }
        }
    }
}
