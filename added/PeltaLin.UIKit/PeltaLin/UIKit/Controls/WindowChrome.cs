using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// UIKit's window chrome: the WPF shell chrome, set on a window through WindowChromeProperty.
    /// </summary>
    public class WindowChrome : System.Windows.Shell.WindowChrome
    {
        protected override Freezable CreateInstanceCore()
        {
            return new WindowChrome();
        }
    }
}
