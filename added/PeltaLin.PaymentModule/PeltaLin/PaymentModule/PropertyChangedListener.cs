using System;
using System.ComponentModel;
using System.Windows;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// A weak-event listener that hands PropertyChanged on to a handler (PropertyChangedEventManager
    /// keeps the source from holding the listener's owner). Held in no part: written from its caller
    /// (MoreOperationViewModel).
    /// </summary>
    public class PropertyChangedListener : IWeakEventListener
    {
        private readonly PropertyChangedEventHandler _handler;

        public PropertyChangedListener(PropertyChangedEventHandler handler)
        {
            _handler = handler ?? throw new ArgumentNullException(nameof(handler));
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var args = e as PropertyChangedEventArgs;
            if (managerType != typeof(PropertyChangedEventManager) || args == null)
            {
                return false;
            }
            _handler(sender, args);
            return true;
        }
    }
}
