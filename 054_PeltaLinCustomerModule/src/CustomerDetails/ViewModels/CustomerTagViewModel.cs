/*
 * Wraps one customer tag for binding, exposing its name as Content with change notification.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerTagViewModel : Bindable
    {
        private string _content;

        public CustomerTagViewModel()
        {
        }
    
        public string Content
        {
            get { return _content; }
            set { RaiseNotifyPropertyChanged(ref _content, value, nameof(Content)); }
        }

        /// <summary>
        /// Content is copied once here, so a later change to the tag's Name does not update this
        /// view model.
        /// </summary>
        public void Init(CustomerTag tag)
        {
            Content = tag.Name;
        }
    }
}
