/*
 * A WPF control that shows rows split between a frozen grid and a scrolling grid, with a header
 * grid above them, all found inside ScrollViewers in the control template. OnApplyTemplate locates
 * the three grids, and setting ItemSource or changing that collection calls Aggiorna, which
 * empties the frozen and scrolling grids and refills them through Load and Add. Add puts one new
 * row at the same index in both grids, so their row counts stay equal, and Delete removes a row
 * from both. A separate converter turns a positive integer into 0 and anything else into 1.
 */
using JalbeTro;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace JalbeTro
{
    //contenitore generico per griglie con frozen panel
    public class Table : UserControl
    {
        /// <summary>
        /// Template grid whose children are ScrollViewers; the three grids below are the Contents
        /// of those viewers and stay null until OnApplyTemplate runs.
        /// </summary>
        public Grid grid = null;
        public Grid scroll_grid = null;
        public Grid freeze_grid = null;
        public Grid header_grid = null;

        public static readonly DependencyProperty HeaderProperty;
        [System.ComponentModel.Bindable(true)]
        public Collection<UIElement> Header
        {
            get { return (Collection<UIElement>)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
        static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as Table;
            item.Header = (Collection<UIElement>)e.NewValue;
           
        }
        public static readonly DependencyProperty FreezeColumnProperty;
        public int FreezeColumn
        {
            get { return (int)GetValue(FreezeColumnProperty); }
            set { SetValue(FreezeColumnProperty, value); }
        }
        static void OnFreezeColumnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as Table;
            item.FreezeColumn = (int)e.NewValue;
        }

        /// <summary>
        /// Registered in the static constructor with a null default; its change callback rebuilds
        /// every row.
        /// </summary>
        public static readonly DependencyProperty ItemSourceProperty;

        private ObservableCollection<object> _ItemSource;

        [System.ComponentModel.Bindable(true)]
        public ObservableCollection<object> ItemSource
        {
            get
            {
                if (_ItemSource != GetValue(ItemSourceProperty))
                {
                    // The collection held by the property is cached and subscribed once; when a
                    // new one is assigned, the old one is left and the new one followed, so every
                    // later add, remove or reset rebuilds all rows through Aggiorna.
                    if (_ItemSource != null)
                    {
                        _ItemSource.CollectionChanged -= OnCollectionChanged;
                    }
                    _ItemSource = (ObservableCollection<object>)GetValue(ItemSourceProperty);
                    _ItemSource.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
                }
                return _ItemSource;
            }
            set { SetValue(ItemSourceProperty, value); }
        }

        /// <summary>
        /// Also called directly by OnApplyTemplate with default event args, where NewValue and
        /// OldValue are both null, so the property is left alone and only the rebuild runs.
        /// </summary>
        public static void OnItemSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as Table;
           
            if (e.NewValue != e.OldValue)
            { 
                item.ItemSource = (ObservableCollection<object>)e.NewValue; 
            }
            // Any exception thrown while rebuilding or scrolling is caught and ignored here, for
            // example while the grids are still null because no template has been applied yet.
            try
            {
                // Rebuilds all rows, then scrolls back to the top, which overrides the ScrollToEnd
                // that each Add performs.
                item.Aggiorna();
                ((item.scroll_grid.Parent as ScrollViewer)).ScrollToTop();
            }
            catch { }
        }

        /// <summary>
        /// Any change to the collection, whatever its kind, rebuilds every row from scratch rather
        /// than patching the one that changed.
        /// </summary>
        public void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Aggiorna();
        }

        public static readonly DependencyProperty FreezedElementProperty;
        public UIElement FreezedElement
        {
            get { return (UIElement)GetValue(FreezedElementProperty); }
            set { SetValue(FreezedElementProperty, value); }
        }
        static void OnFreezedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = d as Table;
            item.FreezedElement = (UIElement)e.NewValue;
        }

        /// <summary>
        /// Bottom margin equal to the system horizontal scroll bar height; margin_Vscroll is a
        /// right margin equal to the vertical scroll bar width.
        /// </summary>
        public Thickness margin_Hscroll { get; set; } = new Thickness(0, 0, 0, SystemParameters.HorizontalScrollBarHeight);
        public Thickness margin_Vscroll { get; set; } = new Thickness(0, 0, SystemParameters.VerticalScrollBarWidth, 0);

        public ScrollViewer mainScroll = null;

        public override void OnApplyTemplate() // applica il template del controllo sostituendo il layout predefinito con quello aggiornato del controllo personalizzato
        {
            base.OnApplyTemplate();

            grid = (GetTemplateChild("grid") as Grid);  //prende il template della griglia principale

            int count = 0;
            // Each child of the template grid is expected to be a ScrollViewer holding a Grid. A
            // child in row 1 and column FreezeColumn becomes freeze_grid, any other child in row 1
            // becomes scroll_grid, and a child in any other row becomes header_grid.
            foreach (UIElement item in grid.Children)   // iteratore su tutte le componenti della griglia: queste ultime sono normali griglie ospitate come childeren di scroll viewer
            {

                if (Grid.GetRow(item) == 1)
                {
                    if (Grid.GetColumn(item) == FreezeColumn)
                    {
                        freeze_grid = (((grid.Children[count]) as ScrollViewer).Content) as Grid;
                    }
                    else
                    {
                        scroll_grid = (((grid.Children[count]) as ScrollViewer).Content) as Grid;
                    }
                }
                else
                {
                    header_grid = (((grid.Children[count]) as ScrollViewer).Content) as Grid;
                }
                count++;
            }
            //rendimi scrollabile freeze nel caso quest'ultimo abbia almeno 1 colonna
            if (FreezeColumn > 0)
            {
                ((freeze_grid.Parent as ScrollViewer)).VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            else
            {
                ((scroll_grid.Parent as ScrollViewer)).VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            }
            //setta la dimensione delle colonne della scroll grid non visibile - deve essere legato al freeze element
            grid.ColumnDefinitions[FreezeColumn].Width = new GridLength(0, GridUnitType.Auto);      // WORKAROUND PER LE GRIGLIE FROZEN CHE DA' PROBLEMI NEFLLA FINESTRA REDIMENSIONATA
            ((scroll_grid.Parent as ScrollViewer)).ScrollToTop();
            // With FreezeColumn above 0 the frozen viewer shows the vertical scroll bar, otherwise
            // the scrolling viewer does. Then the rows are built for whatever ItemSource already
            // holds.
            OnItemSourceChanged(this, new DependencyPropertyChangedEventArgs());
        }

        // aggiunge sulla coda gli elementi
        public void Add(UIElement freeze_element, UIElement scroll_element)
        {
            // The frozen cell is either a copy of freeze_element made by Funzioni.Clona, when
            // FreezedElement is set, or a numbered button.
            UIElement f;
            if (FreezedElement != null)
            {
                f = new Funzioni().Clona<UIElement>(freeze_element);
            }
            else
            {
                // The button shows the row's 1-based number, so with two rows already present it
                // reads "3". It takes the scroll element's Height, and if that Height is unset
                // (NaN) the button sizes itself automatically.
                f = new Button()
                {
                    Content = (freeze_grid.RowDefinitions.Count + 1).ToString(),
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Height = (double)scroll_element.GetValue(FrameworkElement.HeightProperty)
                };
            }

            // One Auto-height row is added to each grid so that row indexes in the two grids keep
            // matching.
            freeze_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            scroll_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });

            Grid.SetRow(f, freeze_grid.RowDefinitions.Count - 1);
            freeze_grid.Children.Add(f);

            // The row index comes from freeze_grid's count, which equals scroll_grid's only while
            // both grids gain and lose rows together.
            Grid.SetRow(scroll_element, freeze_grid.RowDefinitions.Count - 1);
            scroll_grid.Children.Add(scroll_element);

            ((scroll_grid.Parent as ScrollViewer)).ScrollToEnd();
        }
        /// <summary>
        /// Variant where the scrolling part of the row is several cells laid out one per column.
        /// </summary>
        public void Add(UIElement freeze_element, Collection<UIElement> scroll_element)
        {
            UIElement f;
            if (FreezedElement != null)
            {
                f = new Funzioni().Clona<UIElement>(freeze_element);
            }
            else
            {
                // Button height follows the first cell, so an empty collection throws here when
                // FreezedElement is not set.
                f = new Button()
                {
                    Content = (freeze_grid.RowDefinitions.Count + 1).ToString(),
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Height = (double)scroll_element[0].GetValue(FrameworkElement.HeightProperty)
                };
            }

            freeze_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            scroll_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });

            Grid.SetRow(f, freeze_grid.RowDefinitions.Count - 1);
            freeze_grid.Children.Add(f);

            // Columns are only ever added until Clear, for example three cells into a one-column
            // grid adds two columns, and a later row with fewer cells leaves the extra columns in
            // place.
            while (scroll_element.Count > scroll_grid.ColumnDefinitions.Count)
            {
                scroll_grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            int count = 0;
            foreach (UIElement freeze in scroll_element)
            {
                Grid.SetRow(freeze, scroll_grid.RowDefinitions.Count - 1);
                Grid.SetColumn(freeze, count);
                scroll_grid.Children.Add(freeze);
                count++;
            }
            ((scroll_grid.Parent as ScrollViewer)).ScrollToEnd();
        }

        /// <summary>
        /// Variant with several frozen cells, one per column of freeze_grid, and a single scrolling
        /// element. Load does not reach it, because its first argument there is statically a
        /// UIElement.
        /// </summary>
        public void Add(Collection<UIElement> freeze_element, UIElement scroll_element)
        {
            freeze_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
            scroll_grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });

            while (freeze_element.Count > freeze_grid.ColumnDefinitions.Count)
            {
                freeze_grid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            int count = 0;
            foreach (UIElement scroll in freeze_element)
            {
                // The frozen cells take their row from scroll_grid's count, which matches
                // freeze_grid's because both grids have just gained one row.
                Grid.SetRow(scroll, scroll_grid.RowDefinitions.Count - 1);
                Grid.SetColumn(scroll, count);
                freeze_grid.Children.Add(scroll);
                count++;
            }

            Grid.SetRow(scroll_element, freeze_grid.RowDefinitions.Count - 1);
            scroll_grid.Children.Add(scroll_element);

            ((scroll_grid.Parent as ScrollViewer)).ScrollToEnd();
        }

        /// <summary>
        /// Rows are 0-based, and an index outside the range of scroll_grid's rows does nothing.
        /// </summary>
        public void Delete(int indice)
        {
            // Every child in row indice is removed, and the children of the rows below move up
            // one row, so a row may hold several cells.
            if (indice >= 0 && indice < scroll_grid.RowDefinitions.Count)
            {
                scroll_grid.RowDefinitions.RemoveAt(indice);
                freeze_grid.RowDefinitions.RemoveAt(indice);
                foreach (Grid griglia in new[] { scroll_grid, freeze_grid })
                {
                    // ToList takes a snapshot first, because removing children from the live
                    // Children collection while enumerating it would throw.
                    foreach (UIElement elemento in griglia.Children.Cast<UIElement>().ToList())
                    {
                        if (Grid.GetRow(elemento) == indice)
                            griglia.Children.Remove(elemento);
                        else if (Grid.GetRow(elemento) > indice)
                            Grid.SetRow(elemento, Grid.GetRow(elemento) - 1);
                    }
                }
            }
        }

         /// <summary>
         /// Registers the four dependency properties. FreezeColumn defaults to 0 and ItemSource and
         /// FreezedElement default to null.
         /// </summary>
         static Table()
        {
            FreezeColumnProperty = DependencyProperty.Register("FreezeColumn", typeof(int), typeof(Table), new FrameworkPropertyMetadata(0, OnFreezeColumnChanged, null));

            ItemSourceProperty = DependencyProperty.Register("ItemSource", typeof(ObservableCollection<object>), typeof(Table), new FrameworkPropertyMetadata(null, OnItemSourceChanged, null));

            FreezedElementProperty =
           DependencyProperty.Register("FreezedElement", typeof(UIElement), typeof(Table),
           new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnFreezedElementChanged))
               );
            HeaderProperty =
 DependencyProperty.Register(
            "Header", typeof(Collection<UIElement>), typeof(Table),
            new FrameworkPropertyMetadata(new Collection<UIElement>(), new PropertyChangedCallback(OnHeaderChanged))
                );

        }

        public Table()
        {
            // Each table gets its own header collection, so header elements never end up shared
            // with another table.
            Header = new Collection<UIElement>();
            // Applies the template during construction so that, when a template is already
            // available, the grid fields are set before any items arrive.
            ApplyTemplate();
            UpdateLayout();

        }

        /// <summary>
        /// Handler for a scroll event. On a vertical change it moves both the frozen and the
        /// scrolling viewer to the event's offset, so their rows stay aligned; horizontal changes
        /// are ignored.
        /// </summary>
        public void mainScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0)
            {
                ((freeze_grid.Parent as ScrollViewer)).ScrollToVerticalOffset(e.VerticalOffset);
                ((scroll_grid.Parent as ScrollViewer)).ScrollToVerticalOffset(e.VerticalOffset);
            }
        }

        public void Load()
        {
            int count = 0;
            // Clear never touches header_grid, so after the first load the header stays in place
            // and rebuilds do not add it twice.
            if (header_grid.Children.Count == 0)       // se non c'è l'header, mettilo
            {
                foreach (UIElement item in Header)
                {
                    // Each header element gets its own new column, in the order it appears in
                    // Header.
                    header_grid.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetColumn(item, count);
                    header_grid.Children.Add(item);
                    count++;
                }
            }
            // Reading ItemSource here is also what subscribes the table to the collection's change
            // events, through the property getter.
            if (ItemSource.Count > 0)
            {
                count = 1;
                foreach (var item in ItemSource)
                {
                    // Casting the item to dynamic chooses the Add overload at run time from the
                    // item's actual type: a single UIElement fills one cell and a
                    // Collection<UIElement> fills one cell per column. Any other type fails to
                    // bind.
                    Add(FreezedElement, (dynamic)item);
                    count++;
                }
            }
        }

        /// <summary>
        /// Resets the frozen and scrolling grids completely, including their row and column
        /// definitions. Any exception, for example from grids that are still null, is caught and
        /// ignored.
        /// </summary>
        public void Clear()
        {
            try
            {
                freeze_grid.Children.Clear();
                freeze_grid.ColumnDefinitions.Clear();
                freeze_grid.RowDefinitions.Clear();
                scroll_grid.Children.Clear();
                scroll_grid.ColumnDefinitions.Clear();
                scroll_grid.RowDefinitions.Clear();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Full rebuild. Every row is discarded and re-added from ItemSource, so the cost grows
        /// with the size of the collection on every change.
        /// </summary>
        public void Aggiorna()
        {
            Clear();
            Load();
        }
    }

    public class FreezeColumnConverter : IValueConverter
    {
        /// <summary>
        /// For example, 2 gives 0 while 0 or -1 gives 1. The value must be a boxed int, or the cast
        /// throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value > 0)
            {
                return 0;
            }
            else
                return 1;
        }

        /// <summary>
        /// Maps values the same way Convert does, so 0 converts back to 1.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((int)value > 0)
            {
                return 0;
            }
            else
                return 1;
        }
    }
}
