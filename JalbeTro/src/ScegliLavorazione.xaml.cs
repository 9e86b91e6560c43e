namespace JalbeTro
{
    /// <summary>
    /// Logica di interazione per ScegliLavorazione.xaml
    /// </summary>
    public partial class ScegliLavorazione : System.Windows.Window
    {
        public System.DateTime dataoggi { get; set; } = System.DateTime.Now;

        public string tipo_richiesta = "";
        //string per la ricerca delle lavorazioni nello stato di avanzamento:

        public bool intero_periodo = true;
        public string data_preleva = "";
        public int inizio = 0;
        public bool ret = false; //se non ho richiesto nulla registro un false e non faccio nulla

        /// <summary>
        /// costruttore
        /// </summary>
        public ScegliLavorazione(string param = "")
        {
            InitializeComponent();
            // Needed for the picker's binding to dataoggi, which starts it at today.
            DataContext = this;
            // A non-empty param skips the dialog and presets ESPLETATE with ret true, as if OK
            // were pressed.
            if (param != "")
            {
                tipo_richiesta = "ESPLETATE";
                this.ret = true;
            }
            else
            {
                ShowDialog();
            }
        }

        private void CheckBox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.CheckBox cB = (System.Windows.Controls.CheckBox)sender;
            // The picker is enabled only while "intero periodo" is unchecked, matching the XAML
            // start state.
            if (cB.IsChecked == false)
            {
                data_preleva_PICKER.IsEnabled = true;
            }
            else
            {
                data_preleva_PICKER.IsEnabled = false;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.ret = true;
            this.tipo_richiesta = tipo_richiesta_COMBO.Text;
            this.intero_periodo = intero_periodo_CHECK.IsChecked.GetValueOrDefault();
            if (!this.intero_periodo)
            {
                // Left "" when the whole period is chosen.
                this.data_preleva = data_preleva_PICKER.Text;
            }
            if (inizio_TEXT.Text != "")
            {
                // Text that is not an integer leaves inizio at 0, as empty text does.
                int.TryParse(inizio_TEXT.Text, out this.inizio);
            }
            Close();
        }
    }
}
