using System.Windows;

namespace PeltaLin.UIKit
{
    /// <summary>
    /// Global UI defaults set by the host application.
    /// </summary>
    public class SystemUIParameters
    {
        /// <summary>
        /// The default window start mode when IsVisibleMinButton=false and IsVisibleMaxButton=false.
        /// </summary>
        public static WindowState? DefualtWindowState { get; set; }
    }
}
