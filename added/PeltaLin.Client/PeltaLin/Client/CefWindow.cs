using System.Windows;
using System.Windows.Forms.Integration;
using Xilium.CefGlue.WindowsForms;

namespace PeltaLin.Client
{
    /// <summary>
    /// The browser window MainWindow's first button opens (held in no part): the browser control
    /// alone, hosted the way CefWindow2 hosts it.
    /// </summary>
    public class CefWindow : Window
    {
        public CefWindow()
        {
            this.Title = "CefWindow";
            this.Width = 800;
            this.Height = 450;
            this.Content = new WindowsFormsHost { Child = new CefWebBrowser() };
        }
    }
}
