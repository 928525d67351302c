/*
 * Opens the stock template screen in its own maximized WinForms window through a single shared
 * page instance. Show builds a fresh view model and form only when no live form exists; otherwise
 * it just maximizes. A lock and the HasOpen flag keep the cashier-logout handler registered once
 * while a form is open. Closing the form clears the flag and removes the handler.
 */
using PeltaLin.Infrastructure.Threading;
using PosTouch.ViewModels.Stock.StockTemplate;
using PosTouch.Views.ChildViews.Stock.StockTemplate;
using System.Threading.Tasks;
using System.Windows.Forms;
using PeltaLin.Domain.Events;
using System.ComponentModel;
using System.Collections.Generic;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 库存模板Page页面类
    /// </summary>
    class StockTemplatePage : BaseWinFormPage<ElementHostView>
    {
        //添加全局锁对象
        private static readonly object syncState = new object();

        /// <summary>
        /// Flag showing if it is opened.
        /// </summary>
        public static bool HasOpen = false;


        private static StockTemplatePage current;
        private static Form frm;
        public StockTemplatePage()
            : base(false)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// 重写Page的RenderPageView方法
        /// </summary>
        /// <returns></returns>
        public override ElementHostView RenderPageView()
        {
            //初始化页面容器
            return new ElementHostView(new StockTemplateView());
        }



        /// <summary>
        /// Restores the locator's CurrentPage after navigating, so opening this page in a separate
        /// form does not change which page the locator treats as current.
        /// </summary>
        public override bool GoPage(IViewLocator viewLocator, Stack<IPage> pages)
        {
            IPage page = viewLocator.CurrentPage;
            bool result = base.GoPage(viewLocator, pages);
            viewLocator.CurrentPage = page;
            return result;
        }

        public static StockTemplatePage Current
        {
            get
            {
                // The instance is created lazily on first access and reused afterwards, together
                // with the static form.
                if (current == null)
                {
                    current = new StockTemplatePage();
                }
                return current;
            }
        }

        public override void Show()
        {
            // A new form is built only when none exists or the old one is disposed or being
            // disposed. For example, a second Show while the form is still open only sets
            // WindowState.
            if ((frm == null) || (frm.IsDisposed || frm.Disposing))
            {
                lock (syncState)
                {
                    if (!HasOpen)
                    {
                        HasOpen = true;

                        //添加事件注册
                        EventCenter.Current.CashierLogout += Current_CashierLogout;
                    }
                }

                this.PageViewModel = new StockTemplateViewModel { CurrentPage = this };
                frm = ViewLocatorFactory.GetViewLocator().GoWithForm(this);
                // Each form is newly created, so it gets exactly one FormClosed subscription.
                frm.FormClosed += Frm_FormClosed;
                frm.ShowInTaskbar = true;
                frm.Show();
            }
            else
                this.WindowState = FormWindowState.Maximized;
        }

        public override void Back()
        {

           // Closing is queued on a worker that waits 50 ms and then runs on the UI thread at
           // Background priority. The navigation check below therefore runs before the form
           // closes.
           Task.Factory.StartNew(() =>
           {
               System.Threading.Thread.Sleep(50);
               ThreadManager.OnUiThread(() =>
               {
                   if (CurrentForm != null)
                       CurrentForm.Close();
               }, true, System.Windows.Threading.DispatcherPriority.Background);

           });

           if (ViewLocator.CurrentPage == this)
               ViewLocator.BackToMainPage();
        }

        //添加事件
        private void Current_CashierLogout(object sender, HandledEventArgs e)
        {
            // While the form is alive, Show only re-maximizes it. Setting Handled marks the logout
            // event as dealt with for the code that raised it.
            Show();
            e.Handled = true;
        }

        //添加事件
        private void Frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The lock and flag check make the unsubscribe run only once, matching the single
            // registration in Show.
            lock (syncState)
            {
                if (HasOpen)
                {
                    HasOpen = false;

                    //移除事件注册
                    EventCenter.Current.CashierLogout -= Current_CashierLogout;
                }
            }
        }
    }
}
