/*
 * A bindable holder for one object. Setting Data raises a change notification for "Data", which is
 * how the binding classes in this namespace push new values to their targets.
 */
using PeltaLin.Core;

namespace PeltaLin.BizControlKit.MarkupExtensions
{
    public class ObjectItemAgent : Bindable
    {
        private object _data;

        public object Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                this.RaiseNotifyPropertyChanged("Data");
            }
        }
    }
}
