/*
 * Button with four dependency properties: Text, Icona, Bordo and RegularIcon, which default to
 * empty, false, 1 and false. Setting Icona or RegularIcon picks the button's FontFamily from its
 * own resources, keyed "fa-regular" or "fa-solid". Text and Bordo carry no logic here. Every
 * change callback treats its target as a RibbonButton.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalbeTro
{
    public class Pulsante : Button
    {
        public  FontFamily font = new FontFamily();
        #region Gestione delle proprietà

        #region Text
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(Pulsante), new FrameworkPropertyMetadata("", OnTextChanged));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The value written back equals the stored one, so WPF raises no further change.
        /// </summary>
        static private void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Pulsante pul = d as Pulsante;
            pul.Text = (string)e.NewValue;
        }
        #endregion

        #region Icona
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icona", typeof(bool), typeof(Pulsante), new FrameworkPropertyMetadata(false, OnIconChanged));

        public bool Icona
        {
            get { return (bool)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// The font follows RegularIcon, not the new Icona value. For example, setting Icona to
        /// true while RegularIcon is false still applies "fa-solid".
        /// </summary>
        static private void OnIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonButton pul = d as RibbonButton;
            pul.Icona = (bool)e.NewValue;
            
            if (pul.RegularIcon == true)
            {
                // The indexer searches only this element's own Resources. A missing key, or an
                // entry that is not a FontFamily, yields null.
                pul.FontFamily = pul.Resources["fa-regular"] as FontFamily;
            }
            else
            {
                pul.FontFamily = pul.Resources["fa-solid"] as FontFamily;
            }
        }
        #endregion

        #region Bordo
        /// <summary>
        /// Bordo defaults to a thickness of 1 on all sides.
        /// </summary>
        public static readonly DependencyProperty BordoProperty = DependencyProperty.Register("Bordo", typeof(Thickness), typeof(Pulsante), new FrameworkPropertyMetadata(new Thickness(1), OnBordoChanged));
        public Thickness Bordo
        {
            get { return (Thickness)GetValue(BordoProperty); }
            set { SetValue(BordoProperty, value); }
        }

        static private void OnBordoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonButton pul = d as RibbonButton;
            pul.Bordo = (Thickness)e.NewValue;
        }
        #endregion

        #region RegularIcon
        public static readonly DependencyProperty RegularIconProperty = DependencyProperty.Register("RegularIcon", typeof(bool), typeof(Pulsante), new FrameworkPropertyMetadata(false, OnRegularIconChanged));
        public bool RegularIcon
        {
            get { return (bool)GetValue(RegularIconProperty); }
            set { SetValue(RegularIconProperty, value); }
        }

        /// <summary>
        /// Repeats the font choice, so flipping RegularIcon from false to true switches to
        /// "fa-regular" at once.
        /// </summary>
        static private void OnRegularIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonButton pul = d as RibbonButton;
            pul.RegularIcon = (bool)e.NewValue;

            if (pul.RegularIcon == true)
            {
                pul.FontFamily = pul.Resources["fa-regular"] as FontFamily;
            }
            else
            {
                pul.FontFamily = pul.Resources["fa-solid"] as FontFamily;
            }
        }
        #endregion
        #endregion
    }
}
