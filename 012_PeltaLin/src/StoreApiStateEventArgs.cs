/*
 * Carries an online or offline state to StoreApiServices.OnStateChanged. DoRequest passes the two
 * shared instances, and because State is settable, writing it on either one changes every later
 * notice.
 */
using System;

namespace PeltaLin
{
    internal class StoreApiStateEventArgs : EventArgs
    {
        public StoreApiState State { get; set; }

        internal static readonly StoreApiStateEventArgs Online = new StoreApiStateEventArgs()
        {
            State = StoreApiState.Online
        };

        internal static readonly StoreApiStateEventArgs Offline = new StoreApiStateEventArgs()
        {
            State = StoreApiState.Offline
        };
    }
}
