using System;
using System.Windows.Controls;

namespace PeltaLin.Core
{
    /// <summary>
    /// The rest of RawInputData (018 RawInputData.cs): reading raw input for an input box.
    /// </summary>
    public partial class RawInputData
    {
        /// <summary>
        /// Reads the message like ProcessRawInputData(msg, lParam). When capture is on and the key
        /// of a WM_INPUT is not enabled (typed by hand, slower than InputCharInterval), the box is
        /// emptied before the key's character reaches it, so only a device's fast input stays in
        /// the box; inputBox may be null.
        /// </summary>
        public void ProcessRawInputData(int msg, IntPtr lParam, TextBox inputBox)
        {
            ProcessRawInputData(msg, lParam);
            if (inputBox != null && msg == WM_INPUT && EnableGetRawInputData && !CanInput)
            {
                inputBox.Clear();
            }
        }
    }
}
