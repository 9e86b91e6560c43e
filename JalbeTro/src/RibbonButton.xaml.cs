/*
 * Pulsante whose XAML content binds against the button itself, because DataContext is this.
 */
using System.Windows;

namespace JalbeTro
{
    // Logica di interazione per RibbonButton.xaml
    public partial class RibbonButton : Pulsante
    {
        public RibbonButton()
        {
            InitializeComponent();
            DataContext = this;
        }

        static RibbonButton()
        {
            
        }
    }
}
