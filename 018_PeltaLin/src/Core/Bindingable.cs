/*
 * Gives derived classes change notification: raise the event by name, or update a backing field
 * and raise it only when the value really changes.
 */
using System;
using System.ComponentModel;

namespace PeltaLin.Core
{
    public class Bindingable : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseNotifyPropertyChanged<TValue>(ref TValue oldData, TValue newData, string propertyName)
        {
            // Two nulls count as unchanged; otherwise Equals decides, so an equal value fires
            // nothing.
            if ((oldData == null && newData != null) ||
                (oldData != null && newData == null) ||
                (oldData != null && newData != null && !oldData.Equals(newData)))
            {
                // Assigned first so handlers reading the property see the new value.
                oldData = newData;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
