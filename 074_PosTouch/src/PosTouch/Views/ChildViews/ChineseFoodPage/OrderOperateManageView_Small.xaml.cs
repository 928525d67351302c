/*
 * Compact user control for order operations that binds through ViewBinding to a
 * ChineseFoodOrderViewModel. Null or other view model types are ignored and leave the existing
 * DataContext in place.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class OrderOperateManageView_Small : UserControl, IWPFView
    {

        /// <summary>
        /// Typed copy of the bound view model, null until ViewBinding receives a
        /// ChineseFoodOrderViewModel.
        /// </summary>
        ChineseFoodOrderViewModel tempViewModel;

        public OrderOperateManageView_Small()
        {
            InitializeComponent();
        }

        #region  IWPFView 成员

        public IPage CurrentPage { get; set; }



        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel is ChineseFoodOrderViewModel)
            {
                this.tempViewModel = viewModel as ChineseFoodOrderViewModel;
                this.DataContext = this.tempViewModel;
            }
        }

        #endregion


    }
}
