/*
 * Supplies the WPF pieces used by the window's bindings and tabs: a converter that takes a fixed
 * margin off a width and adds it back, a converter that returns null both ways, a tab item whose
 * header is a text box bound to the item's own Text property, and a converter that turns a
 * sequence of strings into a collection of TextBlock controls. The converters keep no state apart
 * from the fixed margin, so one instance can serve many bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace ToDoList
{
    public class CalcoloLarghezza: IValueConverter // binding calcolo larghezza
    {
        /// <summary>
        /// Margin in device-independent units that Convert takes off and ConvertBack adds back.
        /// </summary>
        int n = 60;

        public object Convert(object value, Type targetType, object parametro, System.Globalization.CultureInfo culture)
        {
            // The value is turned into text and parsed again, so any value whose text is a number
            // works; text that is not a number makes double.Parse throw.
            double number = double.Parse(value.ToString());
            // Widths below the margin pass through unchanged, so the result never goes negative:
            // 200 becomes 140, while 45 stays 45.
            if (number >= n)
            {
                number-= n;
            }
            return number;
        }

        public object ConvertBack(object value, Type targetType, object parametro, System.Globalization.CultureInfo culture)
        {
            // The margin is always added back, so 140 becomes 200.
            double number = double.Parse(value.ToString()) + n;
            return number;
        }
    }

    public class Debug_binding : IValueConverter
    {
        public object Convert(object value, Type targetType, object parametro, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parametro, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class TabItemText : TabItem // Creazione textblock tab item
    {
        /// <summary>
        /// Registered with the default "Nuova scheda", so a tab created without setting Text shows
        /// that title.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
           DependencyProperty.Register("Text", typeof(string),
           typeof(TabItemText), new FrameworkPropertyMetadata("Nuova scheda",
           new PropertyChangedCallback(OnTextChanged)));

        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TabItemText l = d as TabItemText;
            l.Text = (string)e.NewValue;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public TabItemText()
        {
            this.UpdateLayout();
            Border bordo = new System.Windows.Controls.Border();
            TextBox text = new TextBox();
            // The header box reads Text from this tab item itself, so setting Text, for instance
            // to a name loaded from file, updates the header.
            System.Windows.Data.Binding b = new System.Windows.Data.Binding("Text");
            b.Source = this;
            text.SetBinding(TextBox.TextProperty, b);
            text.Style = (Style)Application.Current.Resources["TextBoxTabItem"];
            bordo.Child = text;
            this.Header = bordo;
            bordo.BorderThickness = new Thickness(1);
            // The box cannot take focus and is drawn without background or border, so it looks
            // like plain header text.
            text.Focusable = false;
            text.Background = Brushes.Transparent;
            text.BorderThickness = new Thickness(0);
        }
    }

    public class NuovoTextBlock : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ObservableCollection<UIElement> controlli = new ObservableCollection<UIElement>();
            // Every item of the incoming sequence is read as a string, and each one becomes one
            // TextBlock, in the same order.
            System.Collections.IEnumerable raccoglitore = value as System.Collections.IEnumerable;
            List<object> lista = (raccoglitore.Cast<object>()).ToList();
            foreach (string ele in lista)
            {
                controlli.Add(new TextBlock { Text = ele});
            }
            return controlli;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ObservableCollection<UIElement> lista = new ObservableCollection<UIElement>();
            // Accepts only a List<string> and builds TextBlocks the same way Convert does.
            foreach (string ele in value as List<string>)
            {
                lista.Add(new TextBlock { Text = ele });
            }
            return lista;
        }
    }
}
