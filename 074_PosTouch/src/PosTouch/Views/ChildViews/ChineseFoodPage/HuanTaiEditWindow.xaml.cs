/*
 * Window for a HuanTaiEditViewModel: the window binds to it, the area panel binds to its
 * SelectViewModel, and the view model receives a reference back to this window.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// HuanTaiEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class HuanTaiEditWindow : WindowEx
    {

        public HuanTaiEditWindow(HuanTaiEditViewModel huanTaiEditViewModel)
        {
            InitializeComponent();
            this.DataContext = huanTaiEditViewModel;
            this.areaPanel.DataContext = huanTaiEditViewModel.SelectViewModel;
            huanTaiEditViewModel.HuanTaiEditWindow = this;
        }

    }
}
