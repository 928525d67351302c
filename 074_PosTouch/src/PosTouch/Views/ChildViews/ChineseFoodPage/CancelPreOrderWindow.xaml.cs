/*
 * Window for a CancelPreOrderViewModel: the window binds to the view model, its area panel binds
 * to the nested SelectViewModel, and the view model is given a reference back to this window.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// CancelPreOrderWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CancelPreOrderWindow : WindowEx
    {

        public CancelPreOrderWindow(CancelPreOrderViewModel cancelPreOrderViewModel)
        {
            InitializeComponent();
            this.DataContext = cancelPreOrderViewModel;
            this.areaPanel.DataContext = cancelPreOrderViewModel.SelectViewModel;
            cancelPreOrderViewModel.CancelPreOrderWindow = this;
        }

    }
}
