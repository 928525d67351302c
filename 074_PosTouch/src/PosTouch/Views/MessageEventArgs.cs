/*
 * Event data that passes a single Message to event handlers.
 */
using System;
using System.Windows.Forms;

namespace PosTouch.Views
{
    public class MessageEventArgs : EventArgs
    {
        public Message Message { get; set; }
    }
}
