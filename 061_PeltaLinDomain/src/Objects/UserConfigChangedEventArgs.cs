/*
 * Event data that says whether all config should refresh or which config keys changed.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class UserConfigChangedEventArgs : EventArgs
    {
        public Boolean AllRefresh { get; set; }
        public UserConfigKeys[] ChangedKeys { get; set; }
    }
}
