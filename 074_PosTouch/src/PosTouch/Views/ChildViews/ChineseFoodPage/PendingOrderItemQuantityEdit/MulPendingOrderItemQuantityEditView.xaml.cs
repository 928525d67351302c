/*
 * View for editing pending item quantities. It implements IWPFView, so a view locator hands it a
 * view model through ViewBinding rather than the constructor.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit
{
    /// <summary>
    /// MulPendingOrderItemQuantityEditView.xaml 的交互逻辑
    /// </summary>
    public partial class MulPendingOrderItemQuantityEditView : UserControl, IWPFView
    {
        private PendingOrderItemQuantityEditViewModel tempViewModel;
        public MulPendingOrderItemQuantityEditView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// A null argument, or one that is not a PendingOrderItemQuantityEditViewModel, returns
        /// without change, leaving any earlier data context in place.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }
            if (viewModel is PendingOrderItemQuantityEditViewModel)
            {
                tempViewModel = viewModel as PendingOrderItemQuantityEditViewModel;
                this.DataContext = tempViewModel;
            }

        }

        #endregion
    }
}
