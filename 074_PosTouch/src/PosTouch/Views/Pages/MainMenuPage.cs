/*
 * Sets up the main menu as a WPF page whose view model receives the main form's window handle,
 * with a template selector that builds a MainMenuView.
 */
using System.Windows;
using PosTouch.ViewModels.Menus;

namespace PosTouch.Views.Pages
{
    internal class MainMenuPage : BaseWPFPage
    {
        /// <summary>
        /// Init Page
        /// </summary>
        public MainMenuPage(System.IntPtr MainFormHwnd) : base()
        {
            EnableBack = true;
            WindowSize = new Size(1024, 768);
            WindowState = WindowState.Normal;
            ViewModel = new MainMenuViewModel(MainFormHwnd);
            // The same instance backs both properties, so callers get it typed through ViewModel.
            PageViewModel = ViewModel;
            PageViewSelector = new WPFViewDataTemplateSelector<MainMenuView>();

        }

        public MainMenuViewModel ViewModel { get; set; }
    }
}
