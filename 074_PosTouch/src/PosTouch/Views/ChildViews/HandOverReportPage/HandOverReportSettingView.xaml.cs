/*
 * Settings panel for the hand-over report. The constructor fills the title, the four option labels
 * and the explanation heading with fixed strings passed through Localize. ViewBinding makes a
 * HandOverReportPageViewModel the DataContext, which is the same view model type used by the
 * content and header views.
 */
namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    using log4net.Repository.Hierarchy;
    using PeltaLin;
    using PeltaLin.Domain;
    using PeltaLin.Infrastructure;
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.HandOverReportPage;
    using System.Windows;
    using System.Windows.Controls;

    public partial class HandOverReportSettingView : UserControl, IWPFView
    {
        private HandOverReportPageViewModel tempViewModel = null;

        public HandOverReportSettingView()
        {
            this.InitializeComponent();

            this.tbTitle.Text = "设置".Localize();
            this.tbIsSaleAmountWithoutCardSaleShowPaymentDetails.Text = "营业实收是否展示支付明细".Localize();
            this.tbIsSaleAmountShowPaymentDetails.Text = "总销售是否展示支付明细".Localize();
            this.tbIsPaymentShowOrderDetails.Text = "支付方式是否统计单据明细".Localize();
            this.tbIsRechargeShowPaymentDetails.Text = "会员统计是否显示支付明细".Localize();
            this.tbInfoTitle.Text = "设置说明".Localize();
        }


        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // The type test alone already rejects null. Any other type leaves both the field and
            // the DataContext as they were.
            if (viewModel != null && viewModel is HandOverReportPageViewModel)
            {
                tempViewModel = viewModel as HandOverReportPageViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
