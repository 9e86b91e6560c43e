/*
 * Builds a test dialog whose bindings read its own public properties, since DataContext is set to
 * the window itself. The constructor fills the collections, then blocks in ShowDialog until the
 * window closes.
 */
namespace JalbeTro
{
    /// <summary>
    /// Logica di interazione per Test_window.xaml
    /// </summary>
    public partial class TEST_WINDOW : System.Windows.Window
    {
        /// <summary>
        /// An ObservableCollection, so buttons added later by RibbonButton_Click reach any bound
        /// view.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<object> lista { get; set; } =
            new System.Collections.ObjectModel.ObservableCollection<object>();

        /// <summary>
        /// A plain Collection raises no change notifications, unlike lista; its two column buttons
        /// are added in the constructor.
        /// </summary>
        public System.Collections.ObjectModel.Collection<System.Windows.UIElement> header { get; set; } =
            new System.Collections.ObjectModel.Collection<System.Windows.UIElement>();

        public System.Windows.Controls.Button eccolo { get; set; } = null;

        public TEST_WINDOW()
        {
            InitializeComponent();
            DataContext = this;

            // Its Click goes to the Click handler below, which shows a message box.
            eccolo = new System.Windows.Controls.Button()
            {
                Content = "\uF2ED"
            };
            eccolo.Click += Click;
            // Seeds 100 identical buttons, each 20 high.
            for (int i = 0; i < 100; i++)
            {
                lista.Add(new System.Windows.Controls.Button()
                {
                    Content = "AUTO",
                    Height = 20
                });
            }
            // Adds the headers "COLONNA 0" and "COLONNA 1".
            for (int j = 0; j < 2; j++)
            {
                header.Add(new System.Windows.Controls.Button()
                {
                    Content = "COLONNA " + j,
                    Height = 20
                });
            }

            ShowDialog();
        }

        private void RibbonButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            lista.Add(new System.Windows.Controls.Button()
            {
                Content = "ECCOLO",
                Height = 20
            });
        }

        private void Click(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.MessageBox.Show("ECCOLO");
        }
    }
}
