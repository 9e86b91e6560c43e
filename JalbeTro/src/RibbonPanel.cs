/*
 * Builds a ribbon from three types. RibbonPanel is a DockPanel that wraps a TabControl, and each
 * RibbonMenu is a tab holding a horizontal ItemPanel of commands. XAML children of either type go
 * into the inner control through the Items content property. Each RibbonMenu binds its
 * StackVisibility, its command row's Visibility and its FontSize to the nearest RibbonPanel. Focus
 * opens the command area, and losing focus collapses it unless lock_stack is true. A double-click
 * toggles lock_stack, switching between a pinned-open ribbon and one that collapses on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace JalbeTro
{
    #region RibbonPanel
    // Logica di interazione per RibbonPanel.cs
    [ContentProperty("Items")]
    public class RibbonPanel : DockPanel
    {
        #region Gestione delle proprietà
        #region ItemSource
        /// <summary>
        /// Reuses ItemsControl's ItemsSource identifier, so the constructor's binding targets that
        /// same property on the inner TabControl.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(typeof(RibbonPanel));
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Returns the TabControl's collection, so XAML content becomes tabs. As with any
        /// ItemsControl, adding items here while ItemsSource is set throws.
        /// </summary>
        public new ItemCollection Items
        {
            get { return _itemsControl.Items; }
        }
        #endregion

        #region StackVisibility
        /// <summary>
        /// Defaults to Visible, so the command area starts open.
        /// </summary>
        public static readonly DependencyProperty StackVisibiltyProperty = DependencyProperty.Register("StackVisibility", typeof(Visibility), typeof(RibbonPanel), new FrameworkPropertyMetadata(Visibility.Visible, OnStackVisbilityChanged));
        [Bindable(true)]
        public Visibility StackVisibility
        {
            get { return (Visibility)GetValue(StackVisibiltyProperty); }
            set { SetValue(StackVisibiltyProperty, value); }
        }

        static private void OnStackVisbilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonPanel pan = d as RibbonPanel;
            pan.StackVisibility = (Visibility)e.NewValue;
        }
        #endregion

        #region FontSize
        /// <summary>
        /// Defaults to 15. Every menu binds its FontSize to this value, so one setting sizes all
        /// tabs.
        /// </summary>
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(RibbonPanel), new FrameworkPropertyMetadata(15.0, OnFontSizeChanged));
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        static private void OnFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonPanel pan = d as RibbonPanel;
            pan.FontSize = (double)e.NewValue;
        }
        #endregion
        #endregion

        /// <summary>
        /// Inner TabControl whose focus and double-click events drive StackVisibility.
        /// </summary>
        public TabControl _itemsControl = new TabControl();
        /// <summary>
        /// When true, losing focus leaves the command area open. It starts true, so the ribbon
        /// begins pinned.
        /// </summary>
        public bool lock_stack = true;
        #region Caricamento del panello ribbon
        public RibbonPanel()
        {
            UpdateLayout();
            Background = Brushes.White;
            VerticalAlignment = System.Windows.VerticalAlignment.Top;
            SetValue(NameProperty, "ribbonPanel");
            // No left border and a left margin of -1 push the TabControl one unit past the panel's
            // left edge.
            _itemsControl.BorderThickness = new Thickness(1, 1, 0, 1);
            _itemsControl.Margin = new Thickness(-1, 0, 0, 0);
            // Because the handlers are attached to the TabControl, sender in each one is that
            // control, and its Parent is this panel.
            _itemsControl.MouseDoubleClick += new MouseButtonEventHandler(ApriPannello);
            _itemsControl.GotFocus += new RoutedEventHandler(tabcontrol_GotFocus);
            _itemsControl.LostFocus += new RoutedEventHandler(tabcontrol_LostFocus);

            // Memorizza l'orientamento dell'itemspanel del pannello ribbon
            var orientation = new FrameworkElementFactory(typeof(TabControl));
            // The items panel template comes from a factory that creates a TabControl with its
            // strip placed at the top.
            orientation.SetValue(TabControl.TabStripPlacementProperty, Dock.Top);
            _itemsControl.ItemsPanel = new ItemsPanelTemplate(orientation);

            // Collega i contenuti del pannello ribbon
            Binding binding = new Binding("ItemsSource");
            // Binding to this panel's ItemsSource keeps the TabControl's items in step with
            // whatever is assigned here.
            binding.Source = this;

            _itemsControl.SetBinding(ItemsSourceProperty, binding);
            // As the DockPanel's last and only child, the TabControl fills the panel.
            Children.Add(_itemsControl);
        }
        #endregion

        private void tabcontrol_GotFocus(object sender, RoutedEventArgs e)
        {
            RibbonPanel pan = (sender as TabControl).Parent as RibbonPanel;

            // GotFocus bubbles, so focus on anything inside the tabs reopens the command area,
            // whatever lock_stack holds.
            if (pan.StackVisibility != Visibility.Visible)
            {
                pan.StackVisibility = Visibility.Visible;
            }
        }

        private void tabcontrol_LostFocus(object sender, RoutedEventArgs e)
        {
            RibbonPanel pan = (sender as TabControl).Parent as RibbonPanel;

            // Collapses only an unpinned ribbon; a pinned one stays open.
            if (pan.lock_stack == false)
            {
                if (pan.StackVisibility == Visibility.Visible)
                {
                    pan.StackVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Quando clicchiamo due volte sull'intestazione del pannello ribbon, esso si reduce o si espande
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApriPannello(object sender, dynamic e)
        {
            // Members of e are resolved at run time through dynamic. A double-click is ignored
            // when the element directly under the mouse has a string form containing
            // "RibbonButton", so double-clicking a command leaves the ribbon as it is.
            if(!e.MouseDevice.DirectlyOver.ToString().Contains("RibbonButton"))
            {
                RibbonPanel pan = (sender as TabControl).Parent as RibbonPanel;
                // Flips the pin. Starting pinned and open, one double-click sets lock_stack to
                // false and collapses the area. The next sets it to true and, because the area is
                // collapsed, shows it again.
                if(lock_stack == false)
                {
                    lock_stack = true;
                }
                else
                {
                    lock_stack = false;
                }
                
                // An open ribbon collapses only when it has just been unpinned. Afterwards Focus
                // is called on the panel's parent, which the cast requires to be a Grid.
                if (pan.StackVisibility == Visibility.Visible)
                {
                    if (lock_stack == false)
                    {
                        pan.StackVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    pan.StackVisibility = Visibility.Visible;
                }

                (pan.Parent as Grid).Focus();
            }
        }
    }
    #endregion

    #region RibbonMenu
    [ContentProperty("Items")]
    public class RibbonMenu : TabItem
    {
        #region Gestione delle proprietà

        #region ItemSource
        /// <summary>
        /// The same shared ItemsSource identifier, mirrored onto the command row.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(typeof(RibbonMenu));
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }


        /// <summary>
        /// Returns the ItemPanel's Children, so a menu's XAML content becomes its commands, laid
        /// out left to right.
        /// </summary>
        public new UIElementCollection Items
        {
            get { return _itemsControl.Children; }
        }
        #endregion

        #region StackVisibility
        public static readonly DependencyProperty StackVisibiltyProperty = DependencyProperty.Register("StackVisibility", typeof(Visibility), typeof(RibbonMenu), new FrameworkPropertyMetadata(Visibility.Visible, OnStackVisbilityChanged));
        [Bindable(true)]
        public Visibility StackVisibility
        {
            get { return (Visibility)GetValue(StackVisibiltyProperty); }
            set { SetValue(StackVisibiltyProperty, value); }
        }

        static private void OnStackVisbilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonMenu men = d as RibbonMenu;
            men.StackVisibility = (Visibility)e.NewValue;
        }
        #endregion
        #endregion

        /// <summary>
        /// Command row that forms the tab's content.
        /// </summary>
        public ItemPanel _itemsControl = new ItemPanel();
        public RibbonMenu()
        {

            UpdateLayout();
            FontSize = 15;
            Foreground = Brushes.Black;
            Background = Brushes.Transparent;
            BorderBrush = Brushes.Transparent;
            BorderThickness = new Thickness(0);


            Binding bindStackVisibility =  new Binding("StackVisibility");
            // FindAncestor at level 1 selects the nearest RibbonPanel. One Binding object serves
            // both targets, so collapsing the panel hides the command row while the tab header
            // stays visible.
            bindStackVisibility.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,typeof(RibbonPanel),1);
            SetBinding(StackVisibiltyProperty, bindStackVisibility);
            _itemsControl.SetBinding(VisibilityProperty, bindStackVisibility);
            // Binding inerente alla dimensione dei caratteri
            Binding bindFontSize = new Binding("FontSize");
            bindFontSize.RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RibbonPanel), 1);
            // The binding replaces the local value of 15 set above with the panel's FontSize.
            SetBinding(FontSizeProperty, bindFontSize);

            // Binding inerente al contenuto di uno specifico gruppo di comandi ribbon
            Binding binding = new Binding("ItemsSource");
            binding.Source = this;
            _itemsControl.SetBinding(ItemsSourceProperty, binding);

            AddChild(_itemsControl);
        }
        /// <summary>
        /// Reaches the panel through the tab's parent TabControl and toggles StackVisibility
        /// without checking lock_stack.
        /// </summary>
        private void ApriPannello(object sender, MouseButtonEventArgs e)
        {
            RibbonMenu ribbon = sender as RibbonMenu;
            RibbonPanel pan = (ribbon.Parent as TabControl).Parent as RibbonPanel;

            if (pan.StackVisibility == Visibility.Visible)
            {
                pan.StackVisibility = Visibility.Collapsed;
            }
            else
            {
                pan.StackVisibility = Visibility.Visible;
            }
        }
    }
    #endregion

    #region ItemPanel
    /// <summary>
    /// Top-aligned horizontal StackPanel that holds one menu's commands.
    /// </summary>
    public class ItemPanel : StackPanel
    {
        public ItemPanel()
        {
            UpdateLayout();
            VerticalAlignment = VerticalAlignment.Top;
            Orientation = System.Windows.Controls.Orientation.Horizontal;
        }
    }
    #endregion
}
