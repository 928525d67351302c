/*
 * Shows web pages from a WebViewPageViewModel in a CefGlue browser hosted inside the pContent
 * panel. ViewBinding registers a trigger on the view model's OpenUrl. When it fires and no browser
 * exists yet, one is created with that URL as its start page; after that, the existing browser is
 * sent to each new URL. A dev-tools button opens the browser's tools only in test mode.
 */
using System;
using System.Windows.Forms;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;
using FenreLor.Controls;
using PosTouch.ViewModels;
using Newtonsoft.Json;
using System.Web.Script.Serialization;

namespace PosTouch.Views.ChildViews.WebView
{
    public partial class PeltaLinWebViewWithoutFormStyle : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// Stays null until the first OpenUrl trigger creates the browser; NavigateTo and the
        /// dev-tools click check it first.
        /// </summary>
        private Control webBrowser;

        public PeltaLinWebViewWithoutFormStyle()
        {
            InitializeComponent();
            btnDevTool.Visible = PosClientContext.UseTestMode;
        }

        private void InitBrowser(string startUrl, WebViewPageViewModel viewModel)
        {
            var _webBrowser = new Xilium.CefGlue.WindowsForms.CefWebBrowser();
            _webBrowser.StartUrl = startUrl;
            _webBrowser.Dock = DockStyle.Fill;
            // Attaches the view model's WebJsHandler before the browser is added to the panel.
            _webBrowser.SetHandler(viewModel.WebJsHandler);
            webBrowser = _webBrowser;
            pContent.Controls.Add(webBrowser);
        }

        public void NavigateTo(string url)
        {
            // Calls made before the browser exists are ignored.
            if (webBrowser == null) return;
            (this.webBrowser as Xilium.CefGlue.WindowsForms.CefWebBrowser).NavigateTo(url);
        }
        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            if (viewModel is WebViewPageViewModel)
            {
                var tempViewModel = viewModel as WebViewPageViewModel;
                this.DataTrigger(tempViewModel, tempViewModel.GetPropertyName(o => o.OpenUrl)
                    , () => {
                        // On the first trigger the URL becomes the start URL instead of being
                        // passed to NavigateTo.
                        if (webBrowser == null)
                        {
                            InitBrowser(tempViewModel.OpenUrl, tempViewModel);
                        }
                        else {
                            this.NavigateTo(tempViewModel.OpenUrl);
                        }
                        
                    }
                    , true
                );
            }
        }

        private void btnDevTool_Click(object sender, EventArgs e)
        {
            // Test mode is checked again here, not only through the button's visibility.
            if (PosClientContext.UseTestMode && this.webBrowser is Xilium.CefGlue.WindowsForms.CefWebBrowser)
            {
                (this.webBrowser as Xilium.CefGlue.WindowsForms.CefWebBrowser).OpenTool();
            }
        }
    }
}
