/*
 * Holds one column's settings for the settings window; a required column always reads as visible,
 * and setting IsVisible raises a change notification.
 */
using System.ComponentModel;

namespace PeltaLin.CommonModule.Views
{
    public class CustomGridColumnSettingItem : INotifyPropertyChanged
    {
        public string Name { get; set; }

        public string Caption { get; set; }

        private bool isVisible;
        public bool IsVisible
        {
            get { return this.IsRequired ? true : isVisible; }
            set
            {
                // Stores true whenever the column is required, so it stays visible even if
                // IsRequired is cleared later.
                isVisible = this.IsRequired || value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsVisible"));
            }
        }

        public bool IsRequired { get; set; }

        public bool IsOptional => !this.IsRequired;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
