/*
 * Holds input settings for binding: only CanInput raises PropertyChanged when it changes, while
 * DevicePath and EnableGetRawInputData notify no listeners.
 */
namespace PeltaLin.WPFControls
{
    using System.ComponentModel;
    
    public class RawInputData : INotifyPropertyChanged
    {
        private bool canInput;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool CanInput
        {
            get => this.canInput;
            set
            {
                // Assigning the current value again raises no event, so listeners see only real
                // changes.
                if (this.canInput != value)
                {
                    this.canInput = value;
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new PropertyChangedEventArgs(nameof(CanInput)));
                    }
                }
            }
        }

        public string DevicePath { get; set; }
        public bool EnableGetRawInputData { get; set; }
    }
}
