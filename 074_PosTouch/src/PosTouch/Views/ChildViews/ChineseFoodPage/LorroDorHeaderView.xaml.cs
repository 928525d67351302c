/*
 * A header view that takes its view model through ViewBinding. It becomes the DataContext only
 * when it is a ChineseFoodSpaceManageViewModel.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// LorroDorHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class LorroDorHeaderView : UserControl, IWPFView
    {
        #region 定义属性
        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Keeps the last matching view model and stays null until ViewBinding receives one.
        /// </summary>
        ChineseFoodSpaceManageViewModel tempViewModel = null;
        #endregion

        public LorroDorHeaderView()
        {
            InitializeComponent();
        }

        public void ViewBinding(object viewModel)
        {

            if (viewModel == null)
            {
                return;
            }

            // Any other non-null type is ignored, so the earlier DataContext stays in place.
            if (viewModel is ChineseFoodSpaceManageViewModel)
            {
                tempViewModel = viewModel as ChineseFoodSpaceManageViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
