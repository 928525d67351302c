using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The construction of the credit order's discount (整单折扣/立减/改价 of a credit repayment). Its part
    /// file holds the three discount inputs (rate, deduction, new price) with their handlers but no
    /// constructor; written from it as the order discount's (TicketDiscountViewModel): each command hands
    /// the entered text to its handler, and the caption starts as the current method's.
    /// </summary>
    public partial class CreditTicketDiscountViewModel
    {
        public CreditTicketDiscountViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
            : base(pageViewModel, context)
        {
            DiscountByDiscountRateCommand = new ActionCommand<string>(DiscountByDiscountRateHandler);
            DiscountByDeductionAmountCommand = new ActionCommand<string>(DiscountByDeductionAmountHandler);
            DiscountByChangePriceCommand = new ActionCommand<string>(DiscountByChangePriceHandler);
            RefreshCaption();
        }
    }
}
