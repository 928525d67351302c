using System.Windows.Input;
using PeltaLin.Core;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The brand (table card / pick-up number, 牌号) of the order on the payment page. Held in no part:
    /// written from its callers (InputBrandPage sets the number the cashier typed through
    /// SetCustomBrandCommand; the entrance controls hide or refuse it): the number is the order's
    /// line-up number (PaymentCaculateContext.SetLineUp, which the ticket's LineUp and tablet number take).
    /// </summary>
    public class BrandViewModel : ComponentViewModel
    {
        private string _brand;

        public BrandViewModel(PaymentPageViewModel paymentPageViewModel) : base(paymentPageViewModel)
        {
            _brand = paymentPageViewModel.Context?.LineUp;
            SetCustomBrandCommand = new ActionCommand<string>(SetCustomBrand);
        }

        /// <summary>The brand number of the order.</summary>
        public string Brand
        {
            get { return _brand; }
            private set
            {
                _brand = value;
                RaiseNotifyPropertyChanged(nameof(Brand));
            }
        }

        public ICommand SetCustomBrandCommand { get; }

        private void SetCustomBrand(string brand)
        {
            if (string.IsNullOrWhiteSpace(brand))
            {
                return;
            }
            brand = brand.Trim();
            PaymentPageViewModel.Context?.SetLineUp(brand);
            Brand = brand;
        }
    }
}
