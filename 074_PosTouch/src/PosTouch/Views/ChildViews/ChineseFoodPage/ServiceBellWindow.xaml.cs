/*
 * Window for a ServiceBellViewModel that hands the view model a reference to itself before using
 * it as the DataContext.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// ServiceBellWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceBellWindow : WindowEx
    {

        public ServiceBellWindow(ServiceBellViewModel serviceBellViewModel)
        {
            InitializeComponent();
            serviceBellViewModel.ServiceBellWindow = this;
            this.DataContext = serviceBellViewModel;
        }

    }
}
