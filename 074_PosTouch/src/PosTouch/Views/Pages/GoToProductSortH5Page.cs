/*
 * Opens the back-office product sort web page as a separate window. A single lazily created
 * instance is exposed through Current. Show first gets a login address from the system services
 * while a waiting prompt is up, then wraps it in a WebViewPage form that takes its window state
 * from the shopping cart page. Back closes that form on the UI thread after a short delay and
 * returns to the main page if this page is current.
 */
using System.Drawing;
using PeltaLin.Domain.Services;
using PosTouch.Views.ChildViews;
using PosTouch.Views.ChildViews.WebView;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Threading;
using System.Windows.Threading;
using PeltaLin.Infrastructure;
using System.Threading.Tasks;
using System.Threading;

namespace PosTouch.Views.Pages
{
    class GoToProductSortH5Page : BaseWinFormPage<PeltaLinWebView>
    {
        private static GoToProductSortH5Page current;
        public GoToProductSortH5Page() : base(false)
        {
            this.FormSize = new Size(1024, 768);
            // The window state follows the shopping cart page and falls back to maximized when
            // that page does not exist.
            this.WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
            this.PageViewModel = new PeltaLinWebViewModel { CurrentPage = this };
        }

        /// <summary>
        /// 获取后台页面的请求连接
        /// </summary>
        /// <param name="returnUrl">具体页面请求的Url</param>
        /// <param name="address">返回的具体页面请求的连接</param>
        public bool GetAddress(string returnUrl,out string address)
        {
            string msg;
            string add = "";
            // The login runs inside the lock lambda, and its boolean result becomes the return
            // value. The address lands in the local add first, because a lambda cannot assign an
            // out parameter; it is copied to address afterwards.
            bool postResult = WaitingWorkerThread.Lock("提示", "正在登录，请稍后！", () =>
            {
                ISystemServices systemServices = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemServices>();
                if (!systemServices.GotoManageSiteWithoutOpenBrowser(out msg, out add, returnUrl))
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return false;
                }
                return true;
            });
            address = add;
            return postResult;
        }

        public static GoToProductSortH5Page Current
        {
            get
            {
                if (current == null)
                {
                    current = new GoToProductSortH5Page();
                }
                return current;
            }
        }

        public override void Show()
        {
            string address;
            // The forClientFrame flag is appended once below, giving
            // "/Product/Sort?forClientFrame=true".
            string current = "/Product/Sort";
            string returnUrl = string.Format("{0}?forClientFrame=true", current);
            //获取连接
            if (GetAddress(returnUrl,out address))
            {
                WebViewPage page = new WebViewPage(address,true);
                var form = ViewLocatorFactory.GetViewLocator().GoWithForm(page);
                form.WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
                form.TopLevel = true;
                form.ShowInTaskbar = true;
                form.Show();
            }
        }

        public override void Back()
        {
            // The close is queued instead of done inline: a background task waits 50 ms, then
            // posts Close to the UI thread at Background priority. The return to the main page
            // below does not wait for it.
            Task.Factory.StartNew(()=> {
                Thread.Sleep(50);
                ThreadManager.OnUiThread(() =>
                {
                    if (CurrentForm != null) CurrentForm.Close();
                },true,DispatcherPriority.Background);
            });
            // Navigation back happens only when this page is still the locator's current page.
            if (ViewLocator.CurrentPage == this)
            {
                ViewLocator.BackToMainPage();
            }
        }

        public override PeltaLinWebView RenderPageView()
        {
            return new PeltaLinWebView();
        }
    }
}
