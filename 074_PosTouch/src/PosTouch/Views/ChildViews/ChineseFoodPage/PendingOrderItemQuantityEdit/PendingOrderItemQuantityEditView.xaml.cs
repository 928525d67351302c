/*
 * View for editing pending order item quantities. As an IWPFView it receives its view model
 * through ViewBinding, while CurrentPage and ViewLocator are plain properties assigned from
 * outside.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit
{
    /// <summary>
    /// PendingOrderItemQuantityEditView.xaml 的交互逻辑
    /// </summary>
    public partial class PendingOrderItemQuantityEditView : UserControl, IWPFView
    {
        private PendingOrderItemQuantityEditViewModel tempViewModel;

        public PendingOrderItemQuantityEditView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Only a PendingOrderItemQuantityEditViewModel becomes the data context and is kept in
        /// tempViewModel. Null or other types return without changing anything.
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
