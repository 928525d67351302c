using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The construction of the order discount (整单折扣/立减/改价) of the payment page and the texts it
    /// shows. Its part file holds the three discount inputs (rate, deduction, new price) with their
    /// handlers but no constructor; written from it: each command hands the entered text to its
    /// handler, and the texts are the module's localized ones.
    /// </summary>
    public partial class TicketDiscountViewModel
    {
        public TicketDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
            DiscountByDiscountRateCommand = new ActionCommand<string>(DiscountByDiscountRateHandler);
            DiscountByDeductionAmountCommand = new ActionCommand<string>(DiscountByDeductionAmountHandler);
            DiscountByChangePriceCommand = new ActionCommand<string>(DiscountByChangePriceHandler);
            RefreshCaption();
        }

        private static string Localize(string text)
        {
            return text.Localize("PeltaLin.PaymentModule");
        }

        private static string Localize(string key, string defaultText)
        {
            return key.Localize("PeltaLin.PaymentModule", defaultText);
        }
    }
}
