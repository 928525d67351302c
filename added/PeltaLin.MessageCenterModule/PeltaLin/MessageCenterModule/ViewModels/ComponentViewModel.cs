using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaLin.Core;
using PeltaLin.Domain.Services;

namespace PeltaLin.MessageCenterModule.ViewModels
{
    /// <summary>
    /// Base of the message centre's components (service reminders, print history, system notices):
    /// the name, id and icons shown in the component list, the count badge and the loading of the
    /// component's messages, which each component does in LoadMessageDataCore.
    /// </summary>
    public abstract class ComponentViewModel : Bindable, IMessageComponent
    {
        private readonly Dictionary<string, string> _icons = new Dictionary<string, string>();
        private string _id;
        private string _name;
        private int _messageCount;
        private bool? _isVisible;

        public string Id
        {
            get { return _id; }
            protected set
            {
                _id = value;
                RaiseNotifyPropertyChanged("Id");
            }
        }

        public string Name
        {
            get { return _name; }
            protected set
            {
                _name = value;
                RaiseNotifyPropertyChanged("Name");
            }
        }

        public IDictionary<string, string> Icons
        {
            get { return _icons; }
        }

        public int MessageCount
        {
            get { return _messageCount; }
            protected set
            {
                _messageCount = value;
                RaiseNotifyPropertyChanged("MessageCount");
            }
        }

        public bool? IsVisible
        {
            get { return _isVisible; }
            protected set
            {
                _isVisible = value;
                RaiseNotifyPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Updates the badge count; a component that counts otherwise than by loading overrides it.
        /// </summary>
        public virtual void RefreshMessageCount()
        {
        }

        public void LoadMessageData()
        {
            LoadMessageDataCore();
        }

        /// <summary>
        /// Loads the messages on a worker task, so a constructor does not wait for the store.
        /// </summary>
        protected Task LoadMessageDataAsync()
        {
            return Task.Factory.StartNew(LoadMessageDataCore);
        }

        protected abstract void LoadMessageDataCore();
    }
}
