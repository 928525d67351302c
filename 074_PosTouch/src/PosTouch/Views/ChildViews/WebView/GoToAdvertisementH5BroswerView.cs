/*
 * Hosts a CEF browser in a WinForms view with a title bar of minimize, maximize and close buttons.
 * ViewBinding watches the bound view model's OpenUrl: the first value creates the browser inside
 * pContent, and later values navigate it. The page title replaces the loading caption. The window
 * buttons act on CurrentPage's form, so they do nothing until CurrentPage is set. Close either
 * leaves the page while it is still loading or hands the close to a script in the page, and once
 * the browser exists, five quick title clicks call its OpenTool.
 */
using System.Windows.Forms;
using Xilium.CefGlue.WindowsForms;
using PosTouch.ViewModels;
using PeltaLin;
using FenreLor.Controls;
using System.Drawing;
using System;

namespace PosTouch.Views.ChildViews.WebView
{
    /// <summary>
    /// GoToAdvertisementH5BroswerView
    /// </summary>
    public partial class GoToAdvertisementH5BroswerView : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// 浏览器
        /// </summary>
        private Control webBrowser;
        /// <summary>
        /// 次数
        /// </summary>
        private int times = 0;
        /// <summary>
        /// 第一次
        /// </summary>
        private DateTime first;
        /// <summary>
        /// 最后一次
        /// </summary>
        private DateTime last;
        /// <summary>
        /// 构造函数
        /// </summary>
        public GoToAdvertisementH5BroswerView()
        {
            InitializeComponent();
            UpdateLocalize();
            // The glyph texts below render as icons only in this icon font. The click handlers are
            // attached here because the designer code wires only the title click.
            this.btnClose.Font = MetroFonts.IconFont(16f);
            this.btnMaxSize.Font = MetroFonts.IconFont(16f);
            this.btnMinSize.Font = MetroFonts.IconFont(16f);
            btnClose.Text = "\ue632";//关闭
            btnMaxSize.Text = "\ue63f";//放大
            btnMinSize.Text = "\ue63d";//缩小
            this.btnMaxSize.Click += new EventHandler(this.BtnMaxSize_Click);
            this.btnMinSize.Click += new EventHandler(this.BtnMinSize_Click);
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
        }
        private void UpdateLocalize()
        {
            this.lblTitle.Font = new Font("微软雅黑".Localize(), 20f, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblTitle.Text = "正在加载...".Localize();
        }
        private void BtnMinSize_Click(object sender, EventArgs e)
        {
            // Minimizing is ignored while the form is maximized, so this button works only from
            // the normal state.
            if (CurrentPage != null && CurrentPage.CurrentForm.WindowState != FormWindowState.Maximized)
            {
                CurrentPage.CurrentForm.WindowState = FormWindowState.Minimized;
            }
        }
        private void BtnMaxSize_Click(object sender, EventArgs e)
        {
            if (CurrentPage != null)
            {
                // Toggles between maximized and normal and swaps the glyph to match; a minimized
                // form goes to maximized.
                if (CurrentPage.CurrentForm.WindowState != FormWindowState.Maximized)
                {
                    CurrentPage.CurrentForm.WindowState = FormWindowState.Maximized;
                    btnMaxSize.Text = "\ue63e";
                }
                else if (CurrentPage.CurrentForm.WindowState != FormWindowState.Normal)
                {
                    CurrentPage.CurrentForm.WindowState = FormWindowState.Normal;
                    btnMaxSize.Text = "\ue63f";
                }
            }
        }
        /// <summary>
        /// 初始化浏览器
        /// </summary>
        /// <param name="startUrl">页面地址</param>
        /// <param name="viewModel">页面数据</param>
        private void InitBrowser(string startUrl, WebViewPageViewModel viewModel)
        {
            CefWebBrowser cefBrowser = new CefWebBrowser();
            cefBrowser.StartUrl = startUrl;
            cefBrowser.SetHandler(viewModel.WebJsHandler);
            cefBrowser.Dock = DockStyle.Fill;
            // webBrowser stays null until this runs, and that null is what ViewBinding and
            // NavigateTo test.
            webBrowser = cefBrowser;
            cefBrowser.TitleChanged += CefBrowser_TitleChanged;
            pContent.Controls.Add(webBrowser);
        }

        private void CefBrowser_TitleChanged(object sender, Xilium.CefGlue.WindowsForms.TitleChangedEventArgs e)
        {
            this.lblTitle.Text = e.Title;
        }
        /// <summary>
        /// 页面导航
        /// </summary>
        /// <param name="url">地址</param>
        public void NavigateTo(string url)
        {
            // Navigation is silently dropped until the first OpenUrl value has created the
            // browser.
            if (webBrowser == null) return;
            (webBrowser as CefWebBrowser).NavigateTo(url);
        }
        /// <summary>
        /// 当前页面
        /// </summary>
        public IWinFormPage CurrentPage
        {
            set;
            get;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;
            // Only a PeltaLinWebViewModel is bound. Any other view model leaves the view empty.
            if (viewModel is PeltaLinWebViewModel)
            {
                var tempViewModel = viewModel as PeltaLinWebViewModel;
                // The callback runs on changes of OpenUrl. It creates the browser once and reuses
                // it for later addresses.
                this.DataTrigger(tempViewModel, PeltaLin.Infrastructure.Extensions.ObjectExtensions.GetPropertyName(tempViewModel, o => o.OpenUrl), () =>
                {
                    if (webBrowser == null)
                    {
                        InitBrowser(tempViewModel.OpenUrl, tempViewModel);
                    }
                    else
                    {
                        NavigateTo(tempViewModel.OpenUrl);
                    }
                }, true);
            }
        }
        /// <summary>
        /// 关闭浏览器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (webBrowser is CefWebBrowser)
            {
                var v = webBrowser as CefWebBrowser;
                // While the page is loading, the view goes back through CurrentPage. Once it has
                // loaded, closing is left to the page's onPeltaLinClose function. If no browser
                // has been created, the click does nothing.
                if (v.IsLoading)
                {
                    this.CurrentPage.Back();
                }
                else
                {
                    v.ExecuteScript("PeltaLinWindow.onPeltaLinClose();");
                }
            }
        }

        private void lblTitle_Click(object sender, EventArgs e)
        {
            // The first counted click stamps first, and every later click is measured from it.
            // Example: clicks at 0, 300, 600, 900 and 1200 ms raise times to 5 and call OpenTool.
            // If the fifth click came at 1600 ms, the count would reset to 0 instead, and the next
            // click would stamp a new first.
            if (times == 0)
            {
                first = DateTime.Now;
            }
            last = DateTime.Now;
            TimeSpan tspan = (last - first); //计算两个时间相差的毫秒数
            if (tspan.TotalMilliseconds < 1500)
            {
                times++;
                if (times >= 5)
                {
                    if (webBrowser is CefWebBrowser)
                    {
                        (webBrowser as CefWebBrowser).OpenTool();
                        times = 0;
                    }
                }
            }
            else
            {
                times = 0;
            }
        }
    }
}
