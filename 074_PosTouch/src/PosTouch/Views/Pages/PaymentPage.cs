/*
 * Presents payment inside a WPF PaymentDialogShell rather than a WinForms form: GoPage creates the
 * shell once, sized from WindowSize and WindowState, keeps it in CurrentWindow, then calls
 * RenderPage, which pushes this page, the view locator, the screen area, the PaymentView template
 * selector and the view model into that shell.
 */
using System.Collections.Generic;
using PosTouch.ViewModels.Payments;
using System.Windows;
using PosTouch.Views.ChildViews.PaymentViews;
using System.Windows.Forms;
using System.Drawing;

namespace PosTouch.Views.Pages
{
    internal class PaymentPage : BaseWPFPage
    {
        /// <summary>
        /// Screen rectangle handed to the shell's SetLocation; it is never empty once the
        /// constructor has run.
        /// </summary>
        Rectangle workingArea;

        public PaymentPage(PaymentPageViewModel paymentPageViewModel, Rectangle workingArea = default)
            : base()
        {
            EnableBack = true;
            this.workingArea = workingArea;
            // A default Rectangle is all zeros and so IsEmpty, meaning no area was passed; the
            // primary screen's bounds are used instead.
            if (workingArea.IsEmpty)
            {
                this.workingArea = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            }

            PageViewModel = paymentPageViewModel;
            paymentPageViewModel.CurrentPage = this;
            PageViewSelector = new WPFViewDataTemplateSelector<PaymentView>();
        }

        public override bool GoPage(Base.IViewLocator viewLocator, Stack<IPage> pages)
        {
            var PaymentDialogShell = CurrentWindow;

            // Reusing an existing CurrentWindow means repeated GoPage calls rebind the same shell
            // rather than opening a second one.
            if (PaymentDialogShell == null)
            {
                var width = WindowSize.Width;
                var height = WindowSize.Height;
                var workingState = WindowState;

                
                PaymentDialogShell = new PaymentDialogShell() { Width = width, Height = height, WindowState = workingState };
                CurrentWindow = PaymentDialogShell;
            }
               
            ViewLocator = viewLocator;
            RenderPage();

            return true;
        }

        public override void RenderPage()
        {
            // Needs CurrentWindow to already hold a PaymentDialogShell, as GoPage arranges before
            // calling this; otherwise w is null.
            var w = CurrentWindow as PaymentDialogShell;

            w.CurrentPage = this;
            w.ViewLocator = ViewLocator;
            w.SetLocation(workingArea);
            w.SetContentDataTemplateSelector(PageViewSelector);
            w.ViewBinding(PageViewModel);
        }
    }
}
