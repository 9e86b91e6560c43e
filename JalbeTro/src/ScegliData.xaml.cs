/*
 * Asks the user for one date, or for a start and end date when the constructor gets fino_a true.
 * The constructor shows itself modally, so when it returns the caller reads the result from ret.
 */
namespace JalbeTro
{
    /// <summary>
    /// Logica di interazione per ScegliData.xaml
    /// </summary>
    public partial class ScegliData : System.Windows.Window
    {
        /// <summary>
        /// Filled only by the confirm button, always with exactly two entries, start then end; if
        /// the window is closed another way it stays empty.
        /// </summary>
        public System.Collections.Generic.List<System.DateTime> ret = new();

        /// <summary>
        /// costruttore
        /// </summary>
        public ScegliData(bool fino_a = false)
        {
            InitializeComponent();
            // Pre-selects today as the start date.
            data_da.SelectedDate = System.DateTime.Now;
            if (fino_a)
            {
                this.fino_a.Visibility = System.Windows.Visibility.Visible;
                this.data_a.Visibility = System.Windows.Visibility.Visible;
            }
            ShowDialog();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (data_da.SelectedDate != null)
            {
                ret.Add((System.DateTime)data_da.SelectedDate);
            }
            else
            {
                ret.Add(System.DateTime.Now);
            }
            if (data_a.SelectedDate != null)
            {
                ret.Add((System.DateTime)data_a.SelectedDate);
            }
            else
            {
                // With no end date the range collapses to one day: start D gives [D, D].
                ret.Add(ret[0]);
            }
            Close();
        }
    }
}
