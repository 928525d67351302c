/*
 * Puts a WinForms CefWebBrowser inside a WPF window. The constructor sets up the browser, wraps it
 * in a WindowsFormsHost and places that in the cp content control. After a load finishes, OpenTool
 * is called on the browser. The button navigates to whatever is typed in txtUrl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms.Integration;
using Xilium.CefGlue.WindowsForms;
using PeltaLin.Comm;

namespace PeltaLin.Client
{
    public partial class CefWindow2 : System.Windows.Window
    {
        private CefWebBrowser cefWebBrowser = new CefWebBrowser();

        public CefWindow2()
        {
            InitializeComponent();

            
                // Anchoring to all four sides makes the browser stretch with its host; 800 by 450
                // is only the starting size.
                this.cefWebBrowser.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
                this.cefWebBrowser.BrowserSettings = null;
                this.cefWebBrowser.Location = new System.Drawing.Point(0, 0);
                this.cefWebBrowser.Name = "cefWebBrowser1";
                this.cefWebBrowser.Size = new System.Drawing.Size(800, 450);
                this.cefWebBrowser.StartUrl = "http://localwebsite.demo.example/H5-demo/";
                this.cefWebBrowser.TabIndex = 0;
                this.cefWebBrowser.Text = "cefWebBrowser1";
                // The handler stays subscribed for the life of the window, so OpenTool runs on
                // every load end the browser reports, not only the first.
                this.cefWebBrowser.LoadEnd += CefWebBrowser_LoadEnd;
                WindowsFormsHost host = new WindowsFormsHost();
                host.Child = this.cefWebBrowser;

                // A WPF content control cannot hold a WinForms control directly, so the
                // WindowsFormsHost is what goes into cp.
                this.cp.Content=host;
            

        }

        private void CefWebBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            this.cefWebBrowser.OpenTool();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace around the typed address is removed and the rest goes to NavigateTo
            // unchanged.
            cefWebBrowser.NavigateTo(this.txtUrl.Text.Trim());
        }
    }
}
