/*
 * Event data listing the hot-key action types that changed.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class HotKeyChangedEventArgs : EventArgs
    {
        public HotKeyActionType[] ChangedTypes { get; set; }
    }
}
