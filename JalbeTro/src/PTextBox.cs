/*
 * Extends TextBox with two bindable dependency properties: Placeholder, a string that defaults to
 * empty, and TMargin, a Thickness that defaults to 5 on every side. The control's own code reads
 * neither property, so any effect comes from whatever template or binding uses them.
 */
using System.ComponentModel;
using System.Security.RightsManagement;
using System.Windows;
using System.Windows.Controls;

namespace JalbeTro
{
    public class PTextBox : TextBox
    {
        public static readonly DependencyProperty PlaceholderProperty = DependencyProperty.Register("Placeholder", typeof(string), typeof(PTextBox), new FrameworkPropertyMetadata("", OnPlaceholderChanged));

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Writes e.NewValue back through the setter. It equals the value already stored, so WPF
        /// raises no second change for it.
        /// </summary>
        static private void OnPlaceholderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PTextBox txt = d as PTextBox;
            txt.Placeholder = (string)e.NewValue;
        }

        [Bindable(true)]
        public static readonly DependencyProperty TMarginProperty = DependencyProperty.Register("TMargin", typeof(Thickness), typeof(PTextBox), new FrameworkPropertyMetadata(new Thickness(5), OnTMarginChanged));

        public Thickness TMargin
        {
            get { return (Thickness)GetValue(TMarginProperty); }
            set { SetValue(TMarginProperty, value); }
        }

        static private void OnTMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PTextBox txt = d as PTextBox;
            txt.TMargin = (Thickness)e.NewValue;
        }
        public PTextBox()
        {
            UpdateLayout();
        }
    }
}
