using System.Windows;
using JalbeTro;

namespace WpfExample
{
    /// <summary>
    /// Finestra di prova dei controlli di JalbeTro e CustomGUI; le finestre di scelta sono modali
    /// e il loro risultato si legge appena il costruttore ritorna.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Apri_ScegliData(object sender, RoutedEventArgs e)
        {
            ScegliData scelta = new ScegliData(true);
            risultato.Text = scelta.ret.Count > 0 ? "Dal " + scelta.ret[0].ToShortDateString() + " al " + scelta.ret[1].ToShortDateString() : "Nessuna data";
        }

        private void Apri_ScegliLavorazione(object sender, RoutedEventArgs e)
        {
            ScegliLavorazione scelta = new ScegliLavorazione();
            risultato.Text = scelta.ret ? "Lavorazione: " + scelta.tipo_richiesta : "Nessuna lavorazione";
        }

        private void Apri_TestWindow(object sender, RoutedEventArgs e)
        {
            new TEST_WINDOW();
        }
    }
}
