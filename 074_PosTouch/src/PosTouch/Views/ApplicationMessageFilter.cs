/*
 * Provides a message filter with a WinForms overload and a WPF MSG overload; both return false, so
 * every message passes through uninspected and unconsumed.
 */
using System.Windows.Forms;
using System.Windows.Interop;

namespace PosTouch.Views
{
    public class ApplicationMessageFilter : IMessageFilter
    {
        private const int WM_ACTIVATEAPP = 0x001C;
        private const int WM_MOUSEMOVE = 0x0200;

        #region IMessageFilter ≥…‘Ī

        /// <summary>
        /// Returning false lets the message reach its target control as usual.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            return false;
        }

        #endregion

        #region IMessageFilter ≥…‘Ī

        public bool PreFilterMessage(ref MSG m)
        {
            return false;
        }

        #endregion
    }
}
