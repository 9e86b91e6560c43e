/*
 * Provides a reusable title-bar control for a borderless window. Four dependency properties
 * (Titolo, Icona, Minimize, Maximize) are registered once in the static constructor, each with a
 * default and a change callback, and are exposed through CLR wrappers that read and write them
 * with GetValue and SetValue. The public handlers have routed-event signatures so they can be
 * attached to mouse and button events. They act on whichever Window hosts the control, found with
 * Window.GetWindow, so they need the control to sit inside a Window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace JalbeTro
{
    public class BarraTitolo : UserControl
    {
        /// <summary>
        /// Assigned in the static constructor, which runs before any instance exists, so GetValue
        /// and SetValue in the wrappers always find a registered property.
        /// </summary>
        public static readonly DependencyProperty TitoloProperty;
        public static readonly DependencyProperty IconaProperty;
        public static readonly DependencyProperty MinimizeProperty;
        public static readonly DependencyProperty MaximizeProperty;


        public string Titolo
        {
            get => (string)GetValue(TitoloProperty);

            set => SetValue(TitoloProperty, value);
        }

        /// <summary>
        /// Writes the new value back through the CLR setter; it already equals the stored value, so
        /// WPF raises no second change for it.
        /// </summary>
        private static void OnTitoloChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarraTitolo bar = d as BarraTitolo;
            bar.Titolo = (string)e.NewValue;
        }


        public ImageSource? Icona
        {
            get => (ImageSource?)GetValue(IconaProperty);
            set => SetValue(IconaProperty, value);
        }

        private static void OnIconaChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarraTitolo bar = d as BarraTitolo;
            bar.Icona = (ImageSource?)e.NewValue;
        }

        public bool Minimize
        {
            get => (bool)GetValue(MinimizeProperty);
            set => SetValue(MinimizeProperty, value);
        }

        private static void OnMinimizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarraTitolo bar = d as BarraTitolo;
            bar.Minimize = (bool)e.NewValue;
        }

        public bool Maximize
        {
            get => (bool)GetValue(MaximizeProperty);
            set => SetValue(MaximizeProperty, value);
        }

        private static void OnMaximizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BarraTitolo bar = d as BarraTitolo;
            bar.Maximize = (bool)e.NewValue;
        }

        static BarraTitolo()
        {
            TitoloProperty = DependencyProperty.Register("Titolo", typeof(string), typeof(BarraTitolo),
                new FrameworkPropertyMetadata {
                    DefaultValue="",
                    PropertyChangedCallback = OnTitoloChanged
                });
            // The default BitmapImage is one instance shared as the default by every BarraTitolo
            // that never sets Icona.
            IconaProperty = DependencyProperty.Register("Icona", typeof(ImageSource), typeof(BarraTitolo),
                new FrameworkPropertyMetadata {
                    DefaultValue = new BitmapImage(),
                    PropertyChangedCallback = OnIconaChanged
                });
            // Minimize and Maximize both default to true.
            MinimizeProperty = DependencyProperty.Register("Minimize", typeof(bool), typeof(BarraTitolo),
                new FrameworkPropertyMetadata {
                    DefaultValue = true,
                    PropertyChangedCallback = OnMinimizeChanged
                });
            MaximizeProperty = DependencyProperty.Register("Maximize", typeof(bool), typeof(BarraTitolo),
                new FrameworkPropertyMetadata {
                    DefaultValue = true,
                    PropertyChangedCallback = OnMaximizeChanged
                });
        }

        public BarraTitolo()
        {
            UpdateLayout();
        }

        /// <summary>
        /// DragMove is valid only while the left button is down, so other buttons are ignored here
        /// rather than calling it.
        /// </summary>
        public void SpostaFinestra(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Window.GetWindow(this).DragMove();
            }
        }

        public void Chiudi(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }

        public void Minimizza(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Toggles between Maximized and Normal; any other state, including Minimized, goes to
        /// Maximized.
        /// </summary>
        public void Massimizza(object sender, RoutedEventArgs e)
        {
            Window wnd = Window.GetWindow(this);
            if (wnd.WindowState == WindowState.Maximized)
            {
                wnd.WindowState = WindowState.Normal;
            }
            else
            {
                wnd.WindowState = WindowState.Maximized;
            }
        }
    }
}
