/*
 * Holds one to-do item for the grid. Setting the title, priority, state, start date or end date
 * raises PropertyChanged, so bound cells refresh. The number, description, note text, notes,
 * history and details flag are plain properties that raise no event. Each instance also carries
 * the fixed lists of allowed priorities and states, so a grid can offer them as choices on every
 * row.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using UtilitiesFunc;

using System.Collections.ObjectModel;


namespace ToDoList
{
    [ValueConversion(typeof(double), typeof(double))]
    public class Tasks: INotifyPropertyChanged
    {
        public Tasks()
        {

        }

        /// <summary>
        /// Backing fields for the five properties that raise PropertyChanged.
        /// </summary>
        string Titolo, Priorità, Stato, DataInizio, DataFine;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The choices offered for priorita; tasks added in the window start at "Media".
        /// </summary>
        public string[] lista_priorita
        {
            get;
            set;
        } = new string[] { "Bassa", "Media", "Alta"};

        /// <summary>
        /// The choices offered for stato; tasks added in the window start at "In corso".
        /// </summary>
        public string[] lista_stato
        {
            get;
            set;
        } = new string[] { "Pausa", "In corso", "Terminato" };

        public string titolo
        {
            get
            {
                return Titolo;
            }
            set
            {
                Titolo = value;
                // The event name matches the property name, so bindings on titolo refresh; when
                // nothing is subscribed, the ?. skips the call.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("titolo"));
            }
        }

        public string priorita
        {
            get
            {
                return Priorità;
            }
            set
            {
                Priorità = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("priorita"));
            }
        }

        public string stato
        {
            get
            {
                return Stato;
            }
            set
            {
                Stato = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("stato"));
            }
        }

        public string data_inizio
        {
            get
            {
                return DataInizio;
            }
            set
            {
                DataInizio = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("data_inizio"));
            }
        }

        public string data_fine
        {
            get
            {
                return DataFine;
            }
            set
            {
                DataFine = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("data_fine"));
            }
        }

        /// <summary>
        /// Setting these in code raises no PropertyChanged, so a bound view shows the new value
        /// only when it reads the property again.
        /// </summary>
        public string numero { get; set; }
        public string descrizione { get; set; }
        /// <summary>
        /// Starts as an empty string, while descrizione starts as null.
        /// </summary>
        public string note { get; set; } = "";

        /// <summary>
        /// Holds objects rather than strings; when tasks are loaded from the XML, each entry is a
        /// TextBox.
        /// </summary>
        public ObservableCollection<object> lista_note { get; set; } = new ObservableCollection<object>();
        public ObservableCollection<String> storico { get; set; } = new ObservableCollection<String>();

        public bool dettagli { get; set; }
    }
}
