namespace PeltaLin.UIKit.Controls
{
    public partial class WindowPage
    {
        /// <summary>
        /// Asks the window manager for a window with a transparent background (WindowManager keeps
        /// such windows apart, as transparency cannot change once a window is created).
        /// </summary>
        public bool WindowBackgroundTransparentEnabled { get; set; }
    }
}
