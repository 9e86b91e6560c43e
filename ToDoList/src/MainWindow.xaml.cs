/*
 * Runs the main window of the to-do list: at start it rebuilds the tabs and their tasks from an
 * XML file in the user's documents folder, or shows one empty tab when that file is missing. Task
 * collections live in a list in the application's Properties under "listaCompiti", one per tab in
 * tab order. The window keeps the current tab's DataGrid and collection under "data" and
 * "compiti", so App methods act on the active tab. Switching tabs swaps those two entries, the
 * text box and Return key add tasks, the menu dispatches on header text, and maximizing stretches
 * the window to the monitor width.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Xml;

using System.Windows.Markup;
using ToDoList;
using System.Windows.Interop;
using System.Diagnostics;
using System.IO;

namespace ToDoList
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The task collection of the tab currently shown; rows added by Aggiungi_Riga go here.
        /// </summary>
        public ObservableCollection<Tasks> Compiti { get; set; }

        public DataGrid DataGridCompiti = new DataGrid();
        /// <summary>
        /// Width to return to when the window goes back to Normal.
        /// </summary>
        public double saved_width = 0;

        public MainWindow()
        {
            this.InitializeComponent();

            ObservableCollection<ObservableCollection<Tasks>> listaCompiti = (System.Windows.Application.Current.Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>);

            Compiti = new ObservableCollection<Tasks>();

            // Built in both cases, but only inserted into the tab control when no XML file exists.
            TabItemText item = new TabItemText { Content = DataGridCompiti }; // Creazione tab item
            App.Aggiungi_Colonne(DataGridCompiti);


            String path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            XmlDocument doc = new XmlDocument();



            if (System.IO.File.Exists(path + "\\ToDoList\\ToDoList.xml")) // Carica il .xml al posto della DataGrid base utilizzata sopra
            {
                doc.Load(path + "\\ToDoList\\ToDoList.xml");
                // Each child of the root element stands for one tab, and each of its children
                // stands for one task.
                foreach (XmlNode nodo in doc.DocumentElement.ChildNodes)
                {

                    // The tab name is the value of the element's first attribute, whatever that
                    // attribute is called.
                    string nome = nodo.Attributes.Item(0).Value;

                    App.Aggiungi_Scheda_Apertura(System.Windows.Application.Current, tabControl, nome); // Crea una nuova tab nel primo posto data la presenza di un file .xml

                    // Read again after the tab is created, so this element's tasks go into
                    // whichever collection the App has stored under "compiti" at that point.
                    Compiti = System.Windows.Application.Current.Properties["compiti"] as ObservableCollection<Tasks>;

                    // Each task element needs Note, Storico, Numero, Titolo, Descrizione,
                    // Priorita, Stato, DataInizio and DataFine children; if one is absent,
                    // SelectSingleNode returns null and the load throws.
                    foreach (XmlNode nodo1 in nodo.ChildNodes)
                    {
                        ObservableCollection<object> collezione_note = new ObservableCollection<object>();
                        ObservableCollection<String> collezione_storico = new ObservableCollection<string>();

                        // Each child of Note becomes a TextBox styled "TextBoxListaNote" that
                        // holds its text, so the notes are ready to show as controls.
                        foreach (XmlNode nodo_nota in nodo1.SelectSingleNode("Note")) // Nota create automaticamente
                        {
                            TextBox x = new TextBox() { Text = nodo_nota.InnerText };
                            collezione_note.Add(x);
                            x.Style = (Style)Application.Current.Resources["TextBoxListaNote"];
                        }

                        foreach (XmlNode nodo_nota in nodo1.SelectSingleNode("Storico")) // Storico create automaticamente
                        {

                            collezione_storico.Add(nodo_nota.InnerText);
                        }

                        Compiti.Add(new Tasks { numero = (nodo1.SelectSingleNode("Numero")).InnerText, titolo = (nodo1.SelectSingleNode("Titolo")).InnerText, descrizione = (nodo1.SelectSingleNode("Descrizione")).InnerText, priorita = (nodo1.SelectSingleNode("Priorita")).InnerText, stato = (nodo1.SelectSingleNode("Stato")).InnerText, data_inizio = (nodo1.SelectSingleNode("DataInizio")).InnerText, data_fine = (nodo1.SelectSingleNode("DataFine")).InnerText, lista_note = collezione_note, storico = collezione_storico });
                    }
                }
            }



            else                          // Crea una scheda di default
            {
                tabControl.Items.Insert(0, item);
                (System.Windows.Application.Current.Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>).Add(Compiti);
                DataGridCompiti.ItemsSource = Compiti;
            }

            // Published so App methods can reach the active grid, its tasks and the tab control
            // without a reference to this window.
            System.Windows.Application.Current.Properties["data"] = DataGridCompiti;
            System.Windows.Application.Current.Properties["compiti"] = Compiti;
            System.Windows.Application.Current.Properties["tab"] = tabControl;



        }

        private void Aggiungi_Riga(object sender, object e)
        {
            var app = (App)System.Windows.Application.Current;
            // Handles both key events and other events: key presses other than Return are ignored,
            // and any other event goes straight on to add the row.
            if (e is KeyEventArgs && ((KeyEventArgs)e).Key != Key.Return)
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(this.txtCompiti.Text))
            {
                // The number is one more than the current count, so with three tasks the new one
                // gets "4"; the start time is written as day/month/year hours:minutes, and every
                // new task begins with priority "Media" and state "In corso".
                Compiti.Add(new Tasks { numero = (Compiti.Count + 1).ToString(), titolo = this.txtCompiti.Text, priorita = "Media", data_inizio = DateTime.Now.ToString("dd/MM/yyyy HH:mm"), data_fine = "", stato = "In corso", descrizione = "", note = "", dettagli = false });
                this.txtCompiti.Text = string.Empty;

                app.AggiornaNumeriRighe();

            }
            else MessageBox.Show("Inserisci un titolo per il compito.");      // Popup --> Inserire un titolo per il compito
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // This handler runs only when the state changes, so Normal is reached only after
            // Maximized or Minimized, and both of those have already stored saved_width.
            switch (this.WindowState.ToString())
            {
                case "Maximized":
                    // Saved before the width is replaced with the monitor width.
                    saved_width = this.Width;
                    System.Windows.Forms.Screen screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle);
                    // The monitor's pixels are turned into device-independent units by the display scale.
                    double Larg_schermo = screen.Bounds.Width / System.Windows.Media.VisualTreeHelper.GetDpi(this).DpiScaleX;
                    // Width is set to the full width of the monitor holding the window.
                    this.Width = Convert.ToInt32(Larg_schermo);
                    break;
                case "Normal":
                    this.Width = saved_width;
                    break;
                case "Minimized":
                    // Saved here as well, so restoring from minimized brings back the width the
                    // window had.
                    saved_width = this.Width;
                    break;
            }
        }

        // Eventi scheda selezionata

        private void CambioScheda(object sender, SelectionChangedEventArgs e)
        {
            TabControl tcont = sender as TabControl;
            // SelectedIndex is -1 when no tab is selected.
            if (tcont.SelectedIndex != -1)
            {
                String type = string.Empty;
                TabItemText item = tcont.Items[tcont.SelectedIndex] as TabItemText;

                // If the selected item is not a TabItemText or has no content, the exception is
                // swallowed, type stays empty and nothing is switched.
                try
                {
                    type = item.Content.GetType().ToString();
                }
                catch
                {
                }

                if (type.Contains("DataGrid"))
                {
                    DataGridCompiti = item.Content as DataGrid;
                    System.Windows.Application.Current.Properties["data"] = DataGridCompiti;
                    // The selected tab's index picks its collection, which holds only while the
                    // list in "listaCompiti" stays in the same order as the tabs.
                    Compiti = (System.Windows.Application.Current.Properties["listaCompiti"] as ObservableCollection<ObservableCollection<Tasks>>)[tcont.SelectedIndex];
                    System.Windows.Application.Current.Properties["compiti"] = Compiti;
                }
            }
        }

        // Eventi menu

        private void EventiMenu(object sender, RoutedEventArgs e)
        {

            MenuItem myMenuItem = sender as MenuItem;
            String header = myMenuItem.Header.ToString();

            var app = (App)System.Windows.Application.Current;

            // Headers must match these labels exactly; any other header does nothing.
            switch (header)
            {

                case "Aggiungi scheda":                              // Aggiungere nuova scheda allla toDoList
                    app.Aggiungi_Scheda_Button(System.Windows.Application.Current, e);
                    break;

                case "Salva scheda attiva":                          // Salvare la scheda attiva
                    app.Stampa_Scheda(System.Windows.Application.Current, e);
                    break;

                case "Esci":                                         // Chiudere l'applicazione
                    this.Close();
                    break;

                case "Apri README":                                  // Mostra il contenuto del file .TXT con le istruzioni per l'utilizzo.
                    string root = Directory.GetCurrentDirectory();
                    // README.TXT is looked for in the current working directory, which is not
                    // necessarily the program's folder.
                    Process.Start(root + "\\README.TXT");
                    break;
            }
        }



    }
}
