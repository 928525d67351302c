/*
 * Code-behind for the HuanTaiConfirmHeaderView control: ViewBinding sets the control's DataContext
 * to a ChineseFoodSpaceManageViewModel, so its XAML bindings read that model.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using PeltaLin.WPFControls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class HuanTaiConfirmHeaderView : UserControl, IWPFView
    {
        public HuanTaiConfirmHeaderView()
        {
            InitializeComponent();
        }

        ChineseFoodSpaceManageViewModel tempViewModel;

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Null and other view model types return early without changing DataContext, so the
            // view keeps any earlier binding or an inherited context.
            if (viewModel == null) return;
            if (viewModel is ChineseFoodSpaceManageViewModel)
            {
                tempViewModel = viewModel as ChineseFoodSpaceManageViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
