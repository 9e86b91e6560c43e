/*
 * A WPF TextBox that shows a gray hint inside its own Text while it holds no input. The hint is
 * stored in the Placeholder dependency property, and its change callback copies a new hint into
 * Text only while Text still shows the old one. Gaining focus clears a shown hint and turns the
 * text black; losing focus with empty text puts the gray hint back.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

namespace CustomGUI
{
    public class PlaceHolder_TextBox : TextBox
    {
        public PlaceHolder_TextBox()
        {
            UpdateLayout();
            // Placeholder still has its registered default "" here, so Text stays empty but turns
            // gray; a hint set in XAML reaches Text later through OnPlaceholderChanged.
            if (Text == "")
            {
                Text = Placeholder;
                this.Foreground = Brushes.LightGray;
            }
            GotFocus += got;
            LostFocus += lost;
        }
        
        public static readonly DependencyProperty  PlaceholderProperty = DependencyProperty.Register("Placeholder", typeof(string), typeof(PlaceHolder_TextBox), new FrameworkPropertyMetadata("", new PropertyChangedCallback(OnPlaceholderChanged)));

        static PlaceHolder_TextBox()
        {
            
        }

        public void got(object sender, RoutedEventArgs e)
        {
            if (Text == Placeholder)
            {
                Text = "";
            }

            this.Foreground = Brushes.Black;
        }

        public void lost(object sender, RoutedEventArgs e)
        {
            if (Text == "")
            {
                Text = Placeholder;
                this.Foreground = Brushes.LightGray;
            }
        }
        
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
        
        private static void OnPlaceholderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PlaceHolder_TextBox tb = d as PlaceHolder_TextBox;
            // Only a box still showing the old hint (or nothing, before the first hint) takes the
            // new hint; text typed or bound into the box stays.
            if (tb.Text == (string)e.OldValue)
            {
                // For example, on a new box whose hint changes from "" to "Name", Text "" equals
                // the old value, so Text becomes "Name" and keeps the constructor's gray.
                tb.Text = (string)e.NewValue;
            }
            else
            {
                tb.Foreground = Brushes.Black;
            }
        }


    }
}
