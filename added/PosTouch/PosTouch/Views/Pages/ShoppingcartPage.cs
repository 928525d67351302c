using System.Collections.Generic;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// The selling page: its form is the till's main screen (frmMain) with the cart. The page opened last
    /// is reachable from the screens and view models that act on the cart (Current, and its form frm;
    /// rvfrm is the form of the retail screen, the same frmMain). The other pages open in its window state.
    /// </summary>
    public class ShoppingcartPage : BaseWinFormPage<IWinFormView>
    {
        /// <summary>The selling page opened last.</summary>
        public static ShoppingcartPage Current { get; private set; }

        /// <summary>The main screen of the selling page.</summary>
        public static frmMain frm { get; private set; }

        /// <summary>The retail screen (the main screen).</summary>
        public static frmMain rvfrm { get; private set; }

        public ShoppingcartPage()
        {
            WindowState = BaseFormSetting.WindowState;
        }

        /// <summary>Opens the main screen as the page's form.</summary>
        public override bool GoPage(IViewLocator viewLocator, Stack<IPage> pages)
        {
            ViewLocator = viewLocator;
            if (CurrentForm == null || CurrentForm.IsDisposed)
            {
                var form = new frmMain { WindowState = WindowState };
                CurrentForm = form;
                form.FormClosed += (sender, e) =>
                {
                    if (frm == form)
                    {
                        frm = null;
                        rvfrm = null;
                    }
                };
                frm = form;
                rvfrm = form;
            }
            Current = this;
            return true;
        }

        /// <summary>The page's view is its form (frmMain): it renders no other view.</summary>
        public override IWinFormView RenderPageView()
        {
            return null;
        }
    }
}
