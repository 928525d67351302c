/*
 * Code-behind for a promotion view: the constructor sets three button captions through Localize,
 * and ViewBinding later attaches a PromotionLeadViewModel as the view's data context.
 */
using PeltaLin;
using PosTouch.ViewModels.PromotionLead;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.PromotionLeadPage
{
    /// <summary>
    /// PromotionLeadView.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionLeadView : UserControl, IWPFView
    {
        /// <summary>
        /// Holds the last view model accepted by ViewBinding; it stays null until one is bound.
        /// </summary>
        PromotionLeadViewModel tempViewModel = null;
        public PromotionLeadView()
        {
            InitializeComponent();
            btnUnSelect.Content = "恢复单价".Localize();
            btnSure.Content = "确定".Localize();
            btnCancel.Content = "取消".Localize();
        }
        public PosTouch.Views.IPage CurrentPage { get; set; }
        public PosTouch.Views.IViewLocator ViewLocator { get; set; }
        public void ViewBinding(object viewModel)
        {
            if(viewModel == null)
                 return;
            // Any other object type is ignored, which leaves the previous DataContext in place.
            if (viewModel is PromotionLeadViewModel)
            {
                tempViewModel = viewModel as PromotionLeadViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
