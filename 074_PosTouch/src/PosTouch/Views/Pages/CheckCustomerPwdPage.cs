/*
 * Hosts the customer password check in a compact 400x234 page in normal window state, bound to the
 * supplied CheckCustomerPwdViewModel; each render call creates a fresh CheckCustomerPwdView inside
 * an ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Customers.CustomerPwd;
using PosTouch.Views.ChildViews.Customers.CutomerPwd;

namespace PosTouch.Views.Pages
{
    internal class CheckCustomerPwdPage : BaseWinFormPage<ElementHostView>
    {
        public CheckCustomerPwdPage(CheckCustomerPwdViewModel model) : base(true)
        {
            FormSize = new System.Drawing.Size(400, 234);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new CheckCustomerPwdView());
        }
    }
}
