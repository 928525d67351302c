/*
 * A service fee edit window that binds to the given view model and gives the view model a
 * reference to this window.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage.ServiceFee;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.ServiceFee
{
    /// <summary>
    /// ServiceFeeEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ServiceFeeEditWindow : WindowEx
    {
        public ServiceFeeEditWindow(ServiceFeeEditViewModel serviceFeeEditViewModel)
        {
            InitializeComponent();
            //窗口绑定视图模型
            this.DataContext = serviceFeeEditViewModel;
            // Set after binding, so the view model holds this exact window instance.
            serviceFeeEditViewModel.ServiceFeeEditWindow = this;
        }
    }
}
