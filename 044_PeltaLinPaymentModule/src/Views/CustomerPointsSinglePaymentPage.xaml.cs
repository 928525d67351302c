/*
 * Payment page that starts the current payment as soon as it loads; it leaves CanClosePage true,
 * so this page does not block the host window from closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// Interaction logic for CustomerPointsSinglePaymentPage.xaml
    /// </summary>
    public partial class CustomerPointsSinglePaymentPage : SinglePaymentPageBase
    {
        public CustomerPointsSinglePaymentPage()
        {
            InitializeComponent();
        }

        protected override void OnPageLoaded()
        {
            base.OnPageLoaded();

            CurrentPayment.PayAsync();
        }
    }
}
