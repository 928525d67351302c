/*
 * Page for choosing a consumer for a credit payment, bound to the CreditPaymentViewModel passed to
 * SetPageData. The constructor loads an optional extension template and hands it a lookup
 * callback; the key CreditPaymentViewModelKey resolves to the current view model and every other
 * key resolves to null.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectCreditPaymentConsumerPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectCreditPaymentConsumerPage : WindowPage
    {
        public const string CreditPaymentViewModelKey = "CreditPaymentViewModel";

        private CreditPaymentViewModel _creditPaymentViewModel;
        public SelectCreditPaymentConsumerPage()
        {
            InitializeComponent();

            var extendViewTemplate = ExtendViewTemplate.GetExtendViewTemplate<SelectCreditPaymentConsumerPage>();
            if (extendViewTemplate != null)
            {
                extendViewTemplate.LoadTemplate(this, key => OnLookupProperty(key));
            }
        }

        private object OnLookupProperty(string key)
        {
            switch (key)
            {
                case CreditPaymentViewModelKey:
                    // Returns whatever SetPageData last stored, so a lookup made before
                    // SetPageData yields null.
                    return _creditPaymentViewModel;
            }

            return null;
        }

        public void SetPageData(CreditPaymentViewModel creditPaymentViewModel)
        {
            DataContext = creditPaymentViewModel;
            _creditPaymentViewModel = creditPaymentViewModel;
        }
    }
}
