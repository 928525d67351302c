/*
 * Code-behind for the paid-payments refund page. Its only logic is SetPageData, which keeps the
 * given view model in a field and binds it as the page's DataContext.
 */
namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaidPaymentsRefundPage.xaml 的交互逻辑
    /// </summary>
    public partial class 
        PaidPaymentsRefundPage
    {
        private PaidPaymentsPaymentViewModel _paidPaymentsViewModel;

        public PaidPaymentsRefundPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 设置页面数据
        /// </summary>
        /// <param name="paidPaymentsPaymentViewModel"></param>
        internal void SetPageData(PaidPaymentsPaymentViewModel paidPaymentsPaymentViewModel)
        {
            _paidPaymentsViewModel = paidPaymentsPaymentViewModel;
            DataContext = _paidPaymentsViewModel;
        }
    }
}
