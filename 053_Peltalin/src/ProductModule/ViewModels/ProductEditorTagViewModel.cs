/*
 * Base for selectable editor tags. It holds a name, a selection flag that notifies and calls an
 * optional callback, and a visibility flag that subclasses can override.
 */
using PeltaLin.Core;

namespace PeltaLin.ProductModule.ViewModels
{
    public class ProductEditorTagViewModel : Bindable
    {
        public System.Action SelectAction { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                RaiseNotifyPropertyChanged(ref _name, value);
            }
        }

        private bool isSelect;
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                RaiseNotifyPropertyChanged(ref isSelect, value);
                RaiseNotifyPropertyChanged("IsShow");
                // The callback runs on every assignment of IsSelect, including one that repeats
                // the current value, after IsShow has been raised.
                if (SelectAction != null)
                {
                    SelectAction();
                }

            }
        }

        public virtual bool IsShow { get { return true; } }
    }
}
