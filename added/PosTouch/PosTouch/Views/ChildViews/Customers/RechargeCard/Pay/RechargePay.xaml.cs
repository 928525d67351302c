using System.Windows.Controls;
using PosTouch.ViewModels.Customers.RechargeCard;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard.Pay
{
    /// <summary>
    /// The payment view of RechargePayPage (held in no part): shows its RechargeCardPayViewModel as the DataContext.
    /// </summary>
    public partial class RechargePay : UserControl, IWPFView
    {
        public RechargePay()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is RechargeCardPayViewModel)
            {
                DataContext = viewModel;
            }
        }
    }
}
