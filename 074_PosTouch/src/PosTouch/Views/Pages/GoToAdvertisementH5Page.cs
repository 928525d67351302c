/*
 * Shows an advertisement web page in a WinForms window through one shared page instance. Show()
 * looks up ad record 10003, appends the account and a product id to its link, and passes the
 * result to Show(string). Show(string) reuses the open form when the URL is unchanged; otherwise
 * it closes and disposes it and builds a new one with the URL on the view model. While a form is
 * open, cashier logout events are handled by bringing this window forward, and the handler is
 * removed when the form closes. GetAddress separately asks the system service for a manage-site
 * address under a waiting lock.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PosTouch.Views.ChildViews.WebView;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 前往广告的首页（H5）
    /// 区分广告的跳转链接
    /// </summary>
    class GoToAdvertisementH5Page : BaseWinFormPage<GoToAdvertisementH5BroswerView>
	{
        /// <summary>
        /// Shared instance, created on the first read of Current and reused afterwards.
        /// </summary>
        private static GoToAdvertisementH5Page current;
        /// <summary>
        /// URL last passed to Show(string); a different URL forces the form to be rebuilt, the same
        /// URL reuses it.
        /// </summary>
        private String returnUrlTemp;

        public GoToAdvertisementH5Page()
            : base(false)
        {
            base.FormSize = new System.Drawing.Size(1024, 768);
            //手动登录商户中心的时候 优先以购物车窗口大小为基准
            base.WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
            base.PageViewModel = new PeltaLinWebViewModel
            {
                CurrentPage = this
            };
        }

        private void Frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Pairs with the subscription in Show(string); each new form adds one handler, so
            // removing it on close keeps handlers from piling up over reopenings.
            EventCenter.Current.CashierLogout -= Current_CashierLogout;
        }

        private void Current_CashierLogout(object sender, System.ComponentModel.HandledEventArgs e)
        {
            e.Handled = true;

            //全屏的情况下，只有show出来，才会到front
            Show();
        }

        public static GoToAdvertisementH5Page Current
        {
            get
            {
                if (current == null)
                {
                    current = new GoToAdvertisementH5Page();
                }
                return current;
            }
        }

        /// <summary>
        /// 获取进入商户中心的地址，returnUrl为验证返回的地址
        /// </summary>
        /// <param name="returnUrl"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool GetAddress(string returnUrl, out string address)
        {
            string msg;
            string add = "";
            // msg and add are written inside the lambda; add reaches the out parameter only after
            // Lock returns.
            bool b = WaitingWorkerThread.Lock("提示", "正在登录，请稍后！", () =>
            {
                var systemService = ObjectsContainer.GetObject<ISystemServices>();
                // Encoded because it travels as a value inside another address, e.g. "a?b=1"
                // becomes "a%3fb%3d1".
                var toAddress = System.Web.HttpUtility.UrlEncode(returnUrl);
                //进入商户中心
                if (systemService.GotoManageSiteWithoutOpenBrowser(out msg, out add, toAddress) == false)
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen, null);
                    return false;
                }
                else
                {
                    return true;
                }
            });
            // address gets whatever the service wrote to add, also when b is false.
            address = add;
            return b;
        }

        public override void Show()
        {
            var systemService = InstanceFactory.Current.GetInstance<ISystemServices>();
            var aDInfo = systemService.GetADInfo(10003);
            // A missing record or empty link shows the error message instead of opening a window.
            if (aDInfo != null && !string.IsNullOrEmpty(aDInfo.aiSettingVideoLink))
            {
                var url = aDInfo.aiSettingVideoLink;
                // For a link L and account A this gives "L?account=A&productId=23157686".
                string addNew = $"{url}?account={SecurityContext.Account.Account}&productId=23157686";//拼接account 是为了带进来用户信息
                Show(addNew);
            }
            else
            {
                AppMessageBox.Show("跳转链接已失效，请联系我们", FormStartPosition.CenterScreen, null);
            }
        }

        public void Show(string returnUrl)
        {
            // On the first call returnUrlTemp is null, so any URL counts as different.
            if (this.returnUrlTemp != returnUrl)
            {
                if (this.CurrentForm != null)
                {
                    // 不是地址，也不刷新次页面，关闭掉重新创建
                    this.CurrentForm.Close();
                    // After Dispose the check below sees IsDisposed and builds a new form.
                    this.CurrentForm.Dispose();
                }
            }
            this.returnUrlTemp = returnUrl;

            if (this.CurrentForm == null || this.CurrentForm.Disposing || this.CurrentForm.IsDisposed)
            {
                ((PeltaLinWebViewModel)this.PageViewModel).OpenUrl = returnUrl;
                var frm = ViewLocatorFactory.GetViewLocator().GoWithForm(this);
                // Subscribed once per created form; Frm_FormClosed removes it again.
                EventCenter.Current.CashierLogout += Current_CashierLogout;
                frm.FormClosed += Frm_FormClosed;
                //手动登录商户中心的时候 优先以购物车窗口大小为基准
                frm.WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
                frm.TopLevel = true;
                frm.ShowInTaskbar = true;
                frm.Show();
            }
            else
            {
                this.CurrentForm.ShowInTaskbar = true;
                this.CurrentForm.TopLevel = true;
                base.Show();
                //修改购物车缩小时 打开自动跳转浏览器又变大的问题 
                CurrentForm.WindowState = ShoppingcartPage.Current?.WindowState ?? FormWindowState.Maximized;
            }
        }

        public override GoToAdvertisementH5BroswerView RenderPageView()
        {
            return new GoToAdvertisementH5BroswerView();
        }

        public override void Back()
        {
            // The close waits 50 ms on a worker thread and is then marshalled to the UI thread, so
            // the navigation below runs while the form is still open.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(50);
                ThreadManager.OnUiThread(() =>
                {
                    if (CurrentForm != null) CurrentForm.Close();
                });
            });
            // Navigates only when this page is the locator's current page.
            if (ViewLocator.CurrentPage == this)
            {
                ViewLocator.BackToMainPage();
            }
        }
    }
}
