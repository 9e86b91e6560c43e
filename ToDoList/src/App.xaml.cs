/*
 * Drives the to-do list window: tabs, one grid of tasks per tab, task details and notes, PDF
 * printing and saving to XML on exit. Handlers share state through Application.Properties: "tab"
 * holds the TabControl, "data" the current DataGrid, "compiti" the current tab's task collection
 * and "listaCompiti" the collection of all task collections. Tab index i and entry i of
 * "listaCompiti" are used together, so code that adds or removes a tab must update both in
 * matching positions. Task changes from the combo boxes and the notes panel are written straight
 * into Tasks objects. ScriviXML reads those objects back when the program exits.
 */
using System.Windows;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using JalbeTro;
using System.Diagnostics;
using Microsoft.Win32.SafeHandles;
using System.Reflection.Emit;
using UtilitiesFunc;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PortableDocumentFormat;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Runtime.Remoting.Messaging;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System.Diagnostics.Eventing.Reader;

namespace ToDoList
{
    /// <summary>
    /// Logica di interazione per App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Lista contenente tutti i compiti associati alla scheda
        /// </summary>
        public ObservableCollection<ObservableCollection<Tasks>> ListaCompiti { get; set; } = new ObservableCollection<ObservableCollection<Tasks>>();
        public System.Windows.Controls.DataGrid DataGridCompiti = null;
        public TabControl tabControl = null;
        public string l = "a";



        /// <summary>
        /// Costruttore che lancia il programma.
        /// </summary>
        public App()
        {  
            // The result of validate is discarded, so the constructor carries on whether or not
            // validation succeeds.
            validate("ToDoList.xsd");
            this.InitializeComponent();


            // Publishes the same ListaCompiti instance under "listaCompiti", so handlers and the
            // static Aggiungi_Scheda_Apertura reach it through Properties rather than through this
            // field.
            Current.Properties["listaCompiti"] = ListaCompiti;
        }

       
        /// <summary>
        /// Apre il Pannello destro per il dettaglio dei compiti
        /// </summary>
        private void Apri_Dettagli(object sender, RoutedEventArgs e)
        {
            // The details toggle acts on the grid's selected row, so a row must be selected when
            // the button is clicked.
            DataGrid data = Properties[ "data"] as DataGrid;
            System.Windows.Controls.Primitives.ToggleButton ST = sender as System.Windows.Controls.Primitives.ToggleButton;
            DataGridRow ROW = (DataGridRow)data.ItemContainerGenerator.ContainerFromItem(data.Items[data.SelectedIndex]);
            // Clears any per-item details override first, so the visibility set below is the only
            // one in force for this row.
            data.ClearDetailsVisibilityForItem(ROW.Item);
            
            // IsChecked is a nullable bool, so the indeterminate state (null) falls into the
            // collapse branch.
            if (ST.IsChecked == true)
            {
                ROW.DetailsVisibility = Visibility.Visible;
                if (ROW.DetailsVisibility != Visibility.Visible)
                    {
                        ROW.DetailsVisibility = Visibility.Visible;
                    }
            }
            else
            {
                ROW.DetailsVisibility = Visibility.Collapsed;
                if (ROW.DetailsVisibility != Visibility.Collapsed)
                    {
                        ROW.DetailsVisibility = Visibility.Collapsed;
                    }
            }
        }


        /// <summary>
        /// Funzione che si attiva quando viene cambiato un elemento nelle ComboBox: "Priorita" e "Stato"
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The grid and task collection are the ones stored for the current tab, not ones
            // derived from sender.
            DataGrid data_grid = Properties["data"] as DataGrid;
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            int tab_ID = GetCurrentTabId();
            string comboBoxID = GetCurrentComboBoxId(sender);
            string comboboxname = (sender as ComboBox).Name;

            // The selected task is looked up in the collection, since the grid's own index follows
            // the sorted view.
            int selectedIndex = tasks.IndexOf(data_grid.SelectedItem as Tasks);

            // Acts only when a task is selected (IndexOf gives -1 otherwise) and the combo box has
            // a value. The non-short-circuit & still evaluates both sides.
            if (selectedIndex >= 0 & ((sender as ComboBox).SelectedValue) != null)
            {
                // The combo box's Name decides which task property is changed: "combo_priorita"
                // for priority, "combo_stato" for state.
                switch (comboboxname)
                {
                    case "combo_priorita":

                        if ((sender as ComboBox).SelectionBoxItem.ToString() != "")
                        {
                            // Writes only when the value differs from the task's current one, so
                            // choosing the same value again adds no history line.
                            if (tasks[selectedIndex].priorita != (sender as ComboBox).SelectionBoxItem.ToString())
                            {
                                tasks[selectedIndex].priorita = (sender as ComboBox).SelectedValue.ToString();
                                // Each change appends a line to storico with the new value and the
                                // time in dd/MM/yy HH:mm. ScriviXML saves these lines as
                                // RigaStorico nodes.
                                tasks[selectedIndex].storico.Add("Priorità: " + tasks[selectedIndex].priorita + " | " + System.DateTime.Now.ToString("dd/MM/yy HH:mm"));
                            }
                        }
                        break;
                    case "combo_stato":

                        if ((sender as ComboBox).SelectionBoxItem.ToString() != "")
                        {
                            if (tasks[selectedIndex].stato != (sender as ComboBox).SelectionBoxItem.ToString())
                            {
                                tasks[selectedIndex].stato = (sender as ComboBox).SelectedValue.ToString();
                                tasks[selectedIndex].storico.Add("Stato: " + tasks[selectedIndex].stato + " | " + System.DateTime.Now.ToString("dd/MM/yy HH:mm"));

                                // Moving to "Terminato" stamps data_fine with the current time,
                                // using a four-digit year unlike the history lines. Any other
                                // state clears data_fine.
                                if (tasks[selectedIndex].stato == "Terminato")
                                {
                                    tasks[selectedIndex].data_fine = System.DateTime.Now.ToString("dd/MM/yyyy HH:mm");
                                }
                                else
                                {
                                    if (tasks[selectedIndex].stato == "In corso")
                                    {
                                        tasks[selectedIndex].data_fine = "";
                                    }
                                    else
                                    {
                                        tasks[selectedIndex].data_fine = "";
                                    }
                                }
                            }
                        }
                        break;
                }

                // Re-opens the details of the selected row after the edit, so the panel holding
                // the combo box stays visible.
                DataGridRow ROW = (DataGridRow)data_grid.ItemContainerGenerator.ContainerFromItem(data_grid.SelectedItem);
                ROW.DetailsVisibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Funzione per inserire memo all'interno del compito selezionato
        /// </summary>
        private void Aggiungi_Note(object sender, dynamic e)
        {
            DataGrid data_grid = Properties["data"] as DataGrid;
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            TableGrid myTable = null;
            int selectedIndex = tasks.IndexOf(data_grid.SelectedItem as Tasks);
            dynamic textbox;
            string testo;
            bool da_pulsante=false;
            dynamic isKeydown;
            
            // e is dynamic because this handler serves both key events and button clicks. Only a
            // KeyDown or PreviewKeyDown counts as keyboard input; anything else is treated as a
            // button press.
            isKeydown = ((e.RoutedEvent == Keyboard.KeyDownEvent)
                || (e.RoutedEvent == Keyboard.PreviewKeyDownEvent));

            if (isKeydown){
                // From the keyboard, only Return adds a note; every other key leaves the method at
                // once.
                if (e.Key != Key.Return)
                    return;
            }
            else{
                da_pulsante = true;
            }

            if (da_pulsante){
                // From the button, the text field is the first child of the button's parent Grid,
                // so the button and the Placeholder must stay in that Grid with the Placeholder at
                // position 0.
                textbox = ((sender as Button).Parent as Grid).Children[0] as Placeholder;
                myTable = ((sender as Button).Parent as Grid).Parent as TableGrid;
            }
            else{
                textbox = sender as TextBox;
                myTable = ((sender as TextBox).TemplatedParent as Placeholder).Parent as TableGrid;
            }
            testo = textbox.Text;

            // Text equal to the placeholder prompt is never stored as a note. Empty text adds
            // nothing, but the field is still cleared.
            if (testo != "Scrivi le tue note")
                {
                    if (testo != "")
                    {
                        // Each note is kept as a new TextBox with the "TextBoxListaNote" style.
                        // ScriviXML and Stampa_Scheda later read its Text.
                        TextBox nota = new TextBox();
                        nota.Text = textbox.Text;
                        nota.Style = (Style)Current.Resources["TextBoxListaNote"];
                        tasks[selectedIndex].lista_note.Add(nota);
                        testo = "";
                    }
                    textbox.Clear();
                }
        }


        /// <summary>
        /// Funzione per cancellare memo all'interno del compito selezionato
        /// </summary>
        private void Cancella_Note(object sender, dynamic e)
        {
            System.Windows.Controls.Button pulsante = sender as System.Windows.Controls.Button;
            DataGrid datagrid_compiti = Properties["data"] as DataGrid;
            // The task is found in the ListaCompiti entry at the selected tab's index, which
            // assumes tab order and list order match.
            int selectedIndex = ListaCompiti[GetCurrentTabId()].IndexOf(datagrid_compiti.SelectedItem as Tasks);
            // The button's Grid row is used as the note's position. Deleting from both the
            // TableGrid and lista_note at that same index keeps the displayed rows and the stored
            // notes aligned.
            int pos_inLista = Grid.GetRow(pulsante);                                      // Prende la posizione dell'elemento all'interno della Grid
            TableGrid myTable = (((sender as Button).Parent as Grid).TemplatedParent as TableGrid);
            
            myTable.Delete(pos_inLista);
            ListaCompiti[GetCurrentTabId()][selectedIndex].lista_note.RemoveAt(pos_inLista);
            
        }


        /// <summary>
        /// Funzione chiamata quando l'utente termina la creazione del memo premendo <i>invio</i>.
        /// <i>SourceUpdated</i> verifica il passaggio da <i>Focused</i> a <i>UnFocused</i>.
        /// </summary>
        private void ListBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            
        }


        /// <summary>
        /// Rimuove la scheda corrente
        /// </summary>
        private void Rimuovi_Scheda(object sender, RoutedEventArgs e)
        {
            //Verifica se sta rimuovendo da MenuContestuale o con lo scroll
            TabControl tab_scelto = Properties["tab"] as TabControl;
            // The task collection removed below is the one stored as "compiti", not one looked up
            // from the selected tab.
            ObservableCollection<Tasks> compiti = Properties["compiti"] as ObservableCollection<Tasks>;

            if (tab_scelto == null)
                return;

            // The last remaining tab is never removed.
            if (tab_scelto.Items.Count > 1){

                FrameworkElement target = (FrameworkElement)sender;

                // Walks up the logical tree from sender until it reaches a ContextMenu or runs out
                // of parents. The removal happens only when the handler was raised from inside a
                // context menu.
                while (!(target is System.Windows.Controls.ContextMenu) && target != null) {
                    target = (FrameworkElement)target.Parent;
                }
                System.Windows.Controls.ContextMenu contextMenu = target as System.Windows.Controls.ContextMenu;

                if (contextMenu != null){

                    var tab = tab_scelto.Items[tab_scelto.SelectedIndex] as TabItemText;

                    if (tab != null && tab_scelto.Items.Contains(tab))                    {
                        (Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>).Remove(compiti);
                        // The selection moves one tab back before the tab item is removed. If the
                        // first tab was selected, the index becomes -1.
                        tab_scelto.SelectedIndex -= 1;
                        tab_scelto.Items.Remove(tab);
                    }
                }
            }
        }

        /// <summary>
        /// Rimuove tutte le schede
        /// </summary>
        private void Rimuovi_Schede_All(object sender, RoutedEventArgs e)
        {
            // Selects the first tab, then calls Rimuovi_Scheda repeatedly. Each pass must remove
            // one tab, or the loop does not end. It stops with one tab left.
            TabControl tab = Properties["tab"] as TabControl;   
                         
            tab.SelectedIndex = 0;
            while (tab.Items.Count > 1)
            {
                Rimuovi_Scheda(sender, null);
            }
            tab.SelectedIndex -= 1;
        }

        /// <summary>
        /// Apre area di testo per rinomiare la scheda
        /// </summary>
        private void Rinomina_Scheda(object sender, RoutedEventArgs e)
        {
            TabControl tabControl = Properties["tab"] as TabControl;
            TabItemText tabItem = tabControl.SelectedItem as TabItemText;

            // The tab header is expected to be a Border whose child is a TextBox. If the header
            // has any other shape, nothing happens.
            Border tabHeaderBorder = tabItem.Header as Border;

            if (tabHeaderBorder != null)
            {
                UIElement tabTextContent = tabHeaderBorder.Child;
                var renameTextBox = tabTextContent as TextBox;

                if (renameTextBox != null)
                {
                    // Inizializzazioni proprietà TextBox
                    // Cambia apparenza su TabItem
                    renameTextBox.BorderThickness = new Thickness(1);
                    renameTextBox.Focusable = true;
                    renameTextBox.SelectionBrush = System.Windows.Media.Brushes.Orange;
                    // Makes the header text editable with a border and selects its whole text, so
                    // typing replaces the old name.
                    renameTextBox.SelectAll();

                    // Return ends the edit by making the header non-focusable and hiding its
                    // border again. The new name is simply what was typed into the TextBox.
                    renameTextBox.KeyDown += (s, args) =>
                    {
                        if (args.Key == Key.Return) {
                            TextBox ui_label_focused = s as TextBox;
                            ui_label_focused.Text = renameTextBox.Text;
                            (s as TextBox).Focus();

                            // Ristabilisce apparenza su TabItem
                            renameTextBox.Focusable = false;
                            renameTextBox.BorderThickness = new Thickness(0);
                        }                            
                    };

                    // Leaving the field ends the edit the same way as Return, so clicking
                    // elsewhere also confirms the name.
                    renameTextBox.LostFocus += (s, args) =>
                    {   
                        TextBox ui_label_focused = s as TextBox;
                        ui_label_focused.Text = renameTextBox.Text;
                        (s as TextBox).Focus();

                        // rirstabilisce apparenza su TabItem
                        renameTextBox.Focusable = false;
                        renameTextBox.BorderThickness = new Thickness(0);                        
                    };

                    // Focus goes to the header TextBox so the user can type at once.
                    // Aggiungi_Scheda_Button relies on this to let a new tab be named immediately.
                    renameTextBox.Focus();
                }
            }
        }

        
        /// <summary>
        /// Rimuove la riga selezionata
        /// </summary>
        private void Rimuovi_Riga(object sender, RoutedEventArgs e)
        {
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            DataGrid datagrid_compiti = Properties["data"] as DataGrid;

            // An empty grid has nothing to remove.
            if (datagrid_compiti.Items.Count < 1)
                return;

            // Row deletion is allowed only for the removal itself, then turned off again, so users
            // cannot delete rows directly from the grid.
            datagrid_compiti.CanUserDeleteRows = true;
            Tasks selectedTasks = datagrid_compiti.SelectedItem as Tasks;

            if(selectedTasks != null)
            {
                if(tasks != null)
                {
                    tasks.Remove(selectedTasks);
                }
            }
            datagrid_compiti.CanUserDeleteRows = false;

            // Removing a task leaves a gap in the numbering, so the remaining tasks are renumbered
            // before the grid is refreshed.
            AggiornaNumeriRighe();
            datagrid_compiti.Items.Refresh();
        }

        /// <summary>
        /// Rimuove tutte le righe
        /// </summary>
        private void Rimuovi_Righe_All(object sender, RoutedEventArgs e)
        {
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            DataGrid datagrid_compiti = Properties["data"] as DataGrid;
            datagrid_compiti.CanUserDeleteRows = true;

            if (tasks != null)
            {
                tasks.Clear();
            }
            datagrid_compiti.CanUserDeleteRows = false;

            AggiornaNumeriRighe();
            datagrid_compiti.Items.Refresh();
        }
        

        /// <summary>
        /// Rimuove lo stato <i>Focus</i> al memo se si effettua un click nella
        /// parte vuota di esso
        /// </summary>
        private void FocusGrid(object sender, RoutedEventArgs e)
        {
            // Compares the exact type, so the focus moves to the grid only when the click's source
            // is a Grid itself and not a subclass.
            if ((e.Source).GetType() == typeof(Grid))
            {
                DataGrid datagrid_compiti = Properties["data"] as DataGrid;
                datagrid_compiti.Focus();
            }
        }


        /// <summary>
        /// Associa un memo con pressione testo
        /// </summary>
        private void DataGrid_KeyDown(object sender, KeyEventArgs e)
        {

            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            DataGrid datagrid_compiti = sender as DataGrid;
            int selectedIndex = datagrid_compiti.SelectedIndex;
            
            if (e.Key == Key.Return)
            {
                // The focused element's type is checked through its ToString text. A note is added
                // only when that TextBox sits in the template of a Placeholder named "Note".
                if (FocusManager.GetFocusedElement(MainWindow).ToString().Contains("TextBox"))
                {
                    TextBox textbox = FocusManager.GetFocusedElement(MainWindow) as TextBox;
                    if (((textbox).TemplatedParent as Placeholder).Name == "Note")
                    {
                        // Passes the KeyEventArgs, whose RoutedEvent is KeyDown, so Aggiungi_Note
                        // takes its keyboard path and reads its TextBox from sender.
                        Aggiungi_Note(textbox, e);
                    }
                }

                // Every Return pressed in the grid is marked handled, including ones that add no
                // note, so the DataGrid does not also process the key.
                e.Handled = true;
            }
        }


        /// <summary>
        /// Seleziona la scheda al tasto destro del mouse
        /// </summary>
       
        private void SelezionaTab_ClickDx(object sender, ContextMenuEventArgs e)
        {
            TabControl tab_scelto = Properties["tab"] as TabControl;

            if (tab_scelto == null)
                return;

            FrameworkElement target = (FrameworkElement)sender;

            // The right-clicked tab becomes the selected tab before the context menu acts on it.
            // Rimuovi_Scheda and Rinomina_Scheda both use the selected tab.
            if (target is TabItemText || target is TextBox)
            {
                // Only elements that are direct items of the TabControl can be selected this way.
                if (target != null && tab_scelto.Items.Contains(target))
                {
                    tab_scelto.SelectedItem = target;
                }
            }
        }


        /// <summary>
        /// Seleziona il compito all'interno della griglia con il <i>MouseUp</i>
        /// </summary>
        private void DataGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            TabControl tab_scelto = Properties["tab"] as TabControl;
            DataGrid data_grid = Properties["data"] as DataGrid;
            MouseButton mouse_button = e.ChangedButton;
            // The click is classified by the type name of the element that received it.
            Type sitoOriginale = e.OriginalSource.GetType();
            if (mouse_button == MouseButton.Left)
            {
                // A left click on a Border is left alone.
                if (sitoOriginale.Name == "Border")
                {
                }
                else if (sitoOriginale.Name == "ScrollViewer")
                {
                    // A click that lands on the grid's ScrollViewer rather than on a row clears
                    // the selection (index -1), with either mouse button.
                    data_grid.Focus();
                    data_grid.SelectedIndex = -1;
                }
            }
            else if (mouse_button == MouseButton.Right)
            {
                if (sitoOriginale.Name == "Border")
                {
                    // A right click on a Border moves focus to the tab control.
                    tab_scelto.Focus();
                }
                else if (sitoOriginale.Name == "ScrollViewer")
                {
                    data_grid.Focus();
                    data_grid.SelectedIndex = -1;
                }
            }
        }


        private void DataGrid_ClickDx(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {

        }


        /// <summary>
        /// Prepara una scheda vuota
        /// </summary>
        public void Aggiungi_Scheda_Button(object sender, RoutedEventArgs e)
        {
            // Each new tab gets its own task collection and its own DataGrid bound to it. The
            // collection is appended to "listaCompiti".
            DataGrid datagrid_compiti = new DataGrid();
            TabControl tabControl = Properties["tab"] as TabControl;
            ObservableCollection<Tasks> tasks = new ObservableCollection<Tasks>();

            (Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>).Add(tasks);

            TabItemText tab_ni = new TabItemText();

            Aggiungi_Colonne(datagrid_compiti);


            datagrid_compiti.ItemsSource = tasks;
            tab_ni.Text = "Nuova scheda";
            tab_ni.Content = datagrid_compiti;
            // Inserts the new tab just before the last tab item. For example, with 3 items it goes
            // in at index 2, and the former last item stays last.
            int x = tabControl.Items.Count;
            tabControl.Items.Insert(x - 1, tab_ni);
            tabControl.SelectedItem = tab_ni;
            // Opens the rename editor on the new tab, which was just selected.
            Rinomina_Scheda(sender, e);
        }
        
        /// <summary>
        /// Modifica intestazioni di riga e colonna all'interno della griglia
        /// </summary>
        public void Modifica_Intestazione(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.MenuItem menuItem = sender as System.Windows.Controls.MenuItem;
            DataGrid data = Properties["data"] as DataGrid;

            // CanUserSortColumns serves as the on/off flag for the whole group of grid options.
            // The menu item shows a check icon while they are on.
            if (data.CanUserSortColumns == false)
            {
                menuItem.Icon = new System.Windows.Controls.Image { Source = new BitmapImage(new Uri("pack://application:,,,/ToDoList;component/Image/check.ico")) };
                data.CanUserSortColumns = true;
                data.CanUserResizeRows =true;
                data.CanUserResizeColumns = true;
                data.CanUserReorderColumns = true;
                data.EnableColumnVirtualization = true;
                data.EnableRowVirtualization = true;
                
             }
            else
            {
                menuItem.Icon = new System.Windows.Controls.Image();
                data.CanUserSortColumns = false;
                data.CanUserResizeRows = false;
                data.CanUserResizeColumns = false;
                data.CanUserReorderColumns = false;
                data.EnableColumnVirtualization = false;
                data.EnableRowVirtualization = false;
            }
        }

        /// <summary>
        /// Crea lo stampato della scheda selezionata
        /// </summary>
        public void Stampa_Scheda(object sender, RoutedEventArgs e)
        {
            // Errors while building the PDF are written to logTDL.log in the user's Personal
            // folder.
            LogFile LF = new LogFile(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\logTDL.log", false);
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;
            TabControl TabControl = Properties["tab"] as TabControl;
            List<List<string>> linee = new List<List<string>>();
            string nome_scheda = (TabControl.SelectedItem as TabItemText).Text;

            string path2 = "";

            PDF xpdf = new PDF(null);
            // The icon file is loaded by relative path, so it is looked up from the process's
            // current directory.
            XImage ICONA = XImage.FromFile("pdf_icon.ico");
            XFont FONT1 = new XFont("Tahoma", 22, XFontStyleEx.Bold);

            xpdf.header(ICONA, 0);
           
            // The tab title is placed 50 points down the page, below the icon header.
            xpdf.pos_y = XUnit.FromPoint(50.0d);

            FONT1 = new XFont("Tahoma", 16, XFontStyleEx.Bold);
            xpdf.header(nome_scheda, FONT1, XBrushes.Orange, 1, 0);

            // Each task becomes one table of eight label/value rows. The rows are cleared after
            // each table, so a table never holds rows from an earlier task.
            foreach (Tasks task in tasks)
            {
                linee.Add(new List<string> { "Task N: ", task.numero });
                linee.Add(new List<string> { "Titolo: ", task.titolo });
                linee.Add(new List<string> { "Priorità: ", task.priorita });
                linee.Add(new List<string> { "Data di Inizio: ", task.data_inizio });
                linee.Add(new List<string> { "Data di Fine: ", task.data_fine });
                linee.Add(new List<string> { "Stato: ", task.stato });
                linee.Add(new List<string> { "Descrizione: ", task.descrizione });
                if (task.lista_note.Count > 0)
                {
                    // Notes are joined as bullet lines, then trimmed. For example, notes "a" and
                    // "b" give "• a\n• b" with no trailing newline.
                    string temp_note = "";
                    foreach (dynamic item in task.lista_note)
                    {
                        temp_note += "• " + item.Text + "\n";
                    }
                    linee.Add(new List<string> { "Note: ", temp_note.Trim() });
                }
                else
                {
                    linee.Add(new List<string> { "Note: ", "Nessuna nota" });
                }

                try
                {
                    // A failure drawing one task's table is logged and the loop goes on with the
                    // next task.
                    xpdf.tabella(linee, XColor.FromArgb(0, 0, 0, 0), XBrushes.Black, 0, 0);
                }
                catch (Exception ex)
                {
                    LF.Write("Errore durante la creazione del file PDF", 4, ex);
                }
                linee.Clear();
            }

            using (var fileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                fileDialog.FileName = "ToDoList";
                fileDialog.DefaultExt = ".pdf";
                fileDialog.Filter = "PDF documents (.pdf)|*.pdf";
                System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
                // The PDF is saved only when the dialog returns OK with a non-blank name. The
                // saved file is then opened with Process.Start.
                if ((result == System.Windows.Forms.DialogResult.OK) && (!string.IsNullOrWhiteSpace(fileDialog.FileName)))
                {
                    path2 = fileDialog.FileName;
                    xpdf.salva(path2, "");
                    System.Diagnostics.Process.Start(path2);
                }
            }
        }

        /// <summary>
        /// Aggiorna il numeri di riga
        /// </summary>
        public void AggiornaNumeriRighe()
        {
            ObservableCollection<Tasks> tasks = Properties["compiti"] as ObservableCollection<Tasks>;

            // Numbers tasks 1, 2, 3… in collection order, stored as strings. For example, after
            // removing the middle one of tasks "1", "2", "3", the rest become "1", "2".
            int contaRiga = 1;
            //riconta i valori corretti
            foreach (Tasks item in tasks)
            {
                item.numero = (contaRiga).ToString();
                contaRiga += 1;
            }
        }

        /// <summary>
        /// Scrive il file XML personalizzato
        /// </summary>
        public void ScriviXML()
        {
            string miadocumenti_path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            System.IO.Directory.CreateDirectory(miadocumenti_path + "\\ToDoList");
            XML.XML FileXML = new XML.XML(miadocumenti_path + "\\ToDoList\\ToDoList", "ListaSchede", "");
            ObservableCollection<ObservableCollection<Tasks>> compiti = Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>;
            TabControl TabControl_ = Properties["tab"] as TabControl;
            // Walks the task collections from last to first. Collection i is paired with the text
            // of tab item i, which assumes the tab items and "listaCompiti" share the same order.
            for (int i = compiti.Count - 1; i >= 0; i--)
            {
                FileXML.apri_nodo("Scheda", new Dictionary<string, string> { { "nome", (TabControl_.Items[i] as TabItemText).Text } });
                foreach (Tasks item in compiti[i])
                {
                    FileXML.apri_nodo("Compito");
                    FileXML.apri_nodo("Numero", null, item.numero);
                    FileXML.apri_nodo("Titolo", null, item.titolo);
                    FileXML.apri_nodo("Descrizione", null, item.descrizione);
                    FileXML.apri_nodo("Priorita", null, item.priorita);
                    FileXML.apri_nodo("Stato", null, item.stato);
                    FileXML.apri_nodo("DataInizio", null, item.data_inizio);
                    FileXML.apri_nodo("DataFine", null, item.data_fine);
                    // Note and Storico nodes are always written, even when empty. Only the
                    // container nodes (Note, Storico, Compito, Scheda) are closed with
                    // chiudi_nodo.
                    FileXML.apri_nodo("Note");
                    if (item.lista_note.Count > 0)
                    {
                        // Every note must be a TextBox, as Aggiungi_Note creates them, or this
                        // cast throws.
                        foreach (TextBox nota in item.lista_note)
                        {
                            FileXML.apri_nodo("Nota", null, nota.Text);
                        }
                    }
                    FileXML.chiudi_nodo();

                    FileXML.apri_nodo("Storico");
                    if(item.storico.Count > 0) 
                    {
                        foreach(string riga_storico in item.storico) 
                        {
                            FileXML.apri_nodo("RigaStorico", null, riga_storico);
                        }
                    }
                    FileXML.chiudi_nodo();
                    FileXML.chiudi_nodo();
                }
                FileXML.chiudi_nodo();
            }
            FileXML.salva();
        }

        /// <summary>
        /// Prepara una scheda vuota chiamata durante l' apertura del programma
        /// </summary>
        public static void Aggiungi_Scheda_Apertura(Application app, TabControl tabControl, string nome_scheda = "Nuova scheda")
        {
            // The collection stored under "listaCompiti" must already exist; the App constructor
            // stores it.
            ObservableCollection<ObservableCollection<Tasks>> compiti = app.Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>;
            ObservableCollection<Tasks> tasks = new ObservableCollection<Tasks>();

            TabItemText tab_nic = new TabItemText();

            DataGrid datagrid_compiti = new DataGrid();
            Aggiungi_Colonne(datagrid_compiti);

            tab_nic.Text = nome_scheda;
            // The tab and its collection both go in at index 0, which keeps tab index and
            // collection index aligned.
            tabControl.Items.Insert(0, tab_nic);
            compiti.Insert(0, tasks);
            datagrid_compiti.ItemsSource = tasks;

            tab_nic.Content = datagrid_compiti;
            // The new collection becomes the window's DataContext and the "compiti" entry, so
            // later handlers act on this tab's tasks.
            app.MainWindow.DataContext = tasks;
            app.Properties["compiti"] = tasks;
        }

        /// <summary>
        /// Aggiunge colonne alla datagrid
        /// </summary>
        /// <param name="datagrid"></param>
        public static void Aggiungi_Colonne(DataGrid datagrid)
        {

            // Each row gives a header, a binding path and a width. An empty binding path marks the
            // details toggle column.
            List<List<string>> column = new List<List<string>>();

            List<dynamic> nuova_colonna = new List<dynamic>();

            column.Add(new List<string> { "N.", "numero", "30" });
            column.Add(new List<string> { "Titolo", "titolo", "Auto" });
            column.Add(new List<string> { "Priorità", "priorita", "60" });
            column.Add(new List<string> { "Data inizio", "data_inizio", "110" });
            column.Add(new List<string> { "Data fine", "data_fine", "110" });
            column.Add(new List<string> { "Stato", "stato", "80" });
            column.Add(new List<string> { "Dettaglio", "", "70" });

            foreach (List<string> item in column)
            {
                if (item[1] != "")
                {
                    DataGridTextColumn col = new DataGridTextColumn();

                    col.Header = item[0];
                    col.Binding = new System.Windows.Data.Binding(item[1]);

                    try
                    {
                        // A numeric width is in device-independent pixels. "Auto" fails to parse
                        // and falls back to 1* star width, so the title column takes the space
                        // left over.
                        col.Width = double.Parse(item[2]);
                    }
                    catch (Exception ex)
                    {
                        col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);     // se size "Auto", impostiamo larghezza a 1*, ovvero Star;
                    }


                    // Text cells are read-only. Priority and state are changed through the combo
                    // boxes in the details panel instead.
                    col.IsReadOnly = true;

                    col.ElementStyle = (Style)Current.Resources["Element"];


                    col.HeaderStyle = (Style)Current.Resources["Header"];

                    nuova_colonna.Add(col);
                }
                else
                {
                    // The "Dettaglio" column is a check box column with the "CheckToggle" style
                    // and no binding.
                    DataGridCheckBoxColumn col = new DataGridCheckBoxColumn();

                    col.Header = item[0];

                    col.Width = double.Parse(item[2]);

                    col.ElementStyle = (Style)Current.Resources["CheckToggle"];

                    col.HeaderStyle = (Style)Current.Resources["Header"];

                    nuova_colonna.Add(col);
                }
            }

            foreach (dynamic item in nuova_colonna)
            {
                datagrid.Columns.Add(item as DataGridColumn);
            }

        }

        /// <summary>
        /// Overload di funzione per eseguire azione alla chiusura del programma senza
        /// dover effettuare un click di conferma nel sotto menu <i>Esci</i>
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            // Tasks are saved on every exit, with no confirmation step.
            ScriviXML();
            base.OnExit(e);
        }

        /// <summary>
        /// Ritorna l'id del TabItem attualmente in uso
        /// </summary>
        private int GetCurrentTabId()
        {
            TabControl tabControl = Properties["tab"] as TabControl;

            // Returns -1 when no tab is selected.
            int id = tabControl.SelectedIndex;
            return id;
        }

        /// <summary>
        /// Ritorna l'id dell'elemento ComboBox attualmente in uso
        /// </summary>
        private string GetCurrentComboBoxId(dynamic sender)
        {
            ComboBox comboBox = sender as ComboBox;
            string comboBoxId = comboBox.Name;
            if (string.IsNullOrEmpty(comboBoxId))
            {
                // A ComboBox without a Name falls back to its hash code as text, so the result is
                // never empty.
                comboBoxId = comboBox.GetHashCode().ToString();
            }
            return comboBoxId;
        }

        /// <summary>
        /// Any validation warning or error throws, which makes validate's catch return false.
        /// </summary>
        private void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs e)
        {
            throw new Exception();
        }

        /// <summary>
        /// Returns true only when loading the text, adding the schema and validating all succeed.
        /// Any exception, including one thrown from ValidationCallBack, gives false.
        /// </summary>
        public bool validate(string sxml)
        {
            try
            {
                XmlDocument xmlValid = new XmlDocument();

                xmlValid.LoadXml(sxml);
                xmlValid.Schemas.Add(null, "ToDoList.xsd");
                xmlValid.Validate(new System.Xml.Schema.ValidationEventHandler(ValidationCallBack));


                return true;
            }
            catch
            {

                return false;
            }
            
        }
    }
}
