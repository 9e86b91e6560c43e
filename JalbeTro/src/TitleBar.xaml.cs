namespace JalbeTro
{
    /// <summary>
    /// Logica di interazione per TitleBar.xaml
    /// </summary>
    public partial class TitleBar : BarraTitolo
    {
        /// <summary>
        /// Loads the XAML; properties and window handlers come from BarraTitolo.
        /// </summary>
        public TitleBar()
        {
            InitializeComponent();
        }
    }
}
