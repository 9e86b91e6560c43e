/*
 * Handlers that expect a TextBox and a Label as children 0 and 1 of the same Grid. The label acts
 * as a placeholder, and wheel scrolling inside the box stops at the text's top and bottom ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace JalbeTro
{
    /// <summary>
    /// Logica di interazione per Placeholder.xaml
    /// </summary>
    public partial class Placeholder : PTextBox
    {
        public Placeholder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Focusing the text box here lets a click on the placeholder go straight into typing.
        /// </summary>
        private void Label_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            Label lab = sender as Label;
            lab.Visibility = Visibility.Hidden;
            ((lab.Parent as Grid).Children[0] as TextBox).Focus();
        }

        private void TextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox t = sender as System.Windows.Controls.TextBox;
            if (t.Text == "")
            {
                ((t.Parent as Grid).Children[1] as Label).Visibility = Visibility.Visible;
            }
            else
            {
                ((t.Parent as Grid).Children[1] as Label).Visibility = Visibility.Hidden;
            }
        }

        private void TextBox_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            ScrollViewer sv = (ScrollViewer)textbox.Template.FindName("PART_ContentHost", textbox);
            // A negative Delta scrolls down, and zero counts as up. Marking the preview handled at
            // the matching end keeps the wheel event from travelling any further.
            if (e.Delta < 0)
            {
                if (sv.VerticalOffset == sv.ScrollableHeight)
                    e.Handled = true;
            }
            else
            {
                if (sv.VerticalOffset == 0)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// Loading runs the empty-text check once, so a box that starts empty shows its label.
        /// </summary>
        private void TextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox_LostFocus(sender, e);
        }
    }
}
