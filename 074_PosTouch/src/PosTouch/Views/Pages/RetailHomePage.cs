/*
 * A 1024×768 WPF page for the retail home view, with back and maximize enabled.
 */
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.RetailHomeViews;
using System.Windows;

namespace PosTouch.Views.Pages
{
    class RetailHomePage : BaseWPFPage
    {
        internal static RetailHomePage Current { get; private set; }
        public RetailHomePage(RetailHomeViewModel retailHomeViewModel)
        {
            WindowSize = new Size(1024, 768);
            WindowState = WindowState.Normal;
            PageViewModel = retailHomeViewModel;
            // Gives the view model a reference back to this page.
            retailHomeViewModel.CurrentPage = this;
            CustomBackRender = true;
            EnableBack = true;
            EnbaleMaxSize = true;
            // Static, so Current always points to the most recently constructed page.
            Current = this;
        }

        public override FrameworkElement RootElement()
        {
            return new RetailHomeView();
        }
    }
}
