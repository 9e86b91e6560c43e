/*
 * Converts for WPF bindings between a sequence of strings and a collection of TextBlocks, one
 * element per string in the same order. An empty sequence gives an empty collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace JalbeTro
{
    public class text : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<UIElement> tbls = new();
            IEnumerable? temp = value as IEnumerable;
            // Cast<string> throws InvalidCastException when it reaches an element that is not a
            // string.
            List<string> result = temp.Cast<string>().ToList();
            foreach (string st in result)
            {
                tbls.Add(new TextBlock()
                {
                    Text = st
                });
            }
            return tbls;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ObservableCollection<string> testi = new();
            IEnumerable? temp = value as IEnumerable;
            List<UIElement> result = temp.Cast<UIElement>().ToList();
            // The TextBlock loop variable casts each element, so any UIElement that is not a
            // TextBlock throws InvalidCastException.
            foreach (TextBlock tbl in result)
            {
                testi.Add(tbl.Text);
            }
            return testi;
        }
    }
}
