using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TalvidexAutomation
{
    /// <summary>
    /// Piccola finestra di avanzamento, aperta senza bloccare chi la crea: mostra le ultime righe
    /// scritte con scrivi e si chiude con chiudi.
    /// </summary>
    public class MessageFrame : Form
    {
        /// <summary>
        /// quante delle ultime righe restano visibili
        /// </summary>
        private readonly int righe;
        private readonly Queue<string> messaggi = new Queue<string>();
        private readonly Label testo = new Label();

        public MessageFrame(int righe)
        {
            this.righe = righe;
            Text = "Avanzamento";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 20 * righe + 10);
            testo.Dock = DockStyle.Fill;
            Controls.Add(testo);
            Show();
        }

        public void scrivi(string messaggio)
        {
            messaggi.Enqueue(messaggio);
            if (messaggi.Count > righe)
            {
                messaggi.Dequeue();
            }
            testo.Text = string.Join("\n", messaggi);
            Refresh();
            Application.DoEvents();
        }

        public void chiudi()
        {
            Close();
        }
    }
}
