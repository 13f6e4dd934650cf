/*
 * Holds a progress bar's maximum, current count and status text. Each setter stores the value
 * first, then raises PropertyChanged with that property's name, so a bound view reads the new
 * value.
 */
using System.ComponentModel;

namespace PFR_EmplHistoryView.MassSend.View.ControllItems
{
    /// <summary>
    /// What the mass form's progress bar shows: how many of how many, and a line of text.
    /// </summary>
    public class ProgressBarEdit : INotifyPropertyChanged
    {
        private int _maximum;
        private int _value;
        private string _status;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raising is null-conditional, so a setter that runs before any view subscribes only
        /// stores the value.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Maximum
        {
            get => _maximum;
            set { _maximum = value; OnPropertyChanged(nameof(Maximum)); }
        }

        public int Value
        {
            get => _value;
            // Notifies on every set, even when the value is unchanged. Value++ reads, then sets,
            // so each increment notifies once.
            set { _value = value; OnPropertyChanged(nameof(Value)); }
        }

        public string Status
        {
            get => _status;
            set { _status = value; OnPropertyChanged(nameof(Status)); }
        }
    }
}
