/*
 * Dialog page that binds to the GuiderViewModel passed into its constructor and, once loaded,
 * gives that model the page's navigation window service. Before OnLoaded runs, the model's
 * windowService has not been set by this page.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.GuiderModule.ViewModels;
using System.Windows.Controls;
using System.Windows;
using PeltaLin.UIKit;

namespace PeltaLin.GuiderModule.Views
{
    /// <summary>
    /// GuiderGroupPage.xaml 的交互逻辑
    /// </summary>
    public partial class GuiderGroupPage : WindowPage
    {
        GuiderViewModel guiderViewModel;
        public GuiderGroupPage(GuiderViewModel model)
        {
            InitializeComponent();
            guiderViewModel = model;
            this.DataContext = guiderViewModel;
        }
        protected override void OnLoaded()
        {
            base.OnLoaded();
            guiderViewModel.windowService = NavigationWindowService;
        }
    }
}
