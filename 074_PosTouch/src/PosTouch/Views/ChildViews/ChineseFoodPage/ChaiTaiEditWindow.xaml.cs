/*
 * Window for a ChaiTaiEditViewModel: the window binds to it, the area panel binds to its
 * SelectViewModel, and the view model receives a reference back to this window.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// ChaiTaiEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChaiTaiEditWindow : WindowEx
    {

        public ChaiTaiEditWindow(ChaiTaiEditViewModel chaiTaiEditViewModel)
        {
            InitializeComponent();
            this.DataContext = chaiTaiEditViewModel;
            this.areaPanel.DataContext = chaiTaiEditViewModel.SelectViewModel;
            chaiTaiEditViewModel.ChaiTaiEditWindow = this;
        }

    }
}
