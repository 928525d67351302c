/*
 * Prepaid-card payment that checks the requested amount against what is still unpaid. A requested
 * amount of zero means "use the cards": the payment becomes the smaller of the unpaid amount and
 * the total of the prepaid cards used in the context.
 */
namespace PeltaLin.Domain.Services.Implementations
{
	using System;
	using System.Linq;
	using Objects;

	public class PrepaidCardPayment : RecordPayment
	{
		public PrepaidCardPayment()
			: base(48, Localize("Key_预付卡", "Full", defaultText: "预付卡"), "预付卡")
		{ }

		public override bool Caculate(PaymentCaculateContext context, out string msg)
		{
			context.ErrorCode = PaymentErrorCode.Normal;
			msg = string.Empty;

			CurrentContext = context;

			decimal orderAmount = Math.Abs(context.OrderAmount);
			decimal payableAmount = Math.Abs(context.PayableAmount);
			decimal paidAmount = Math.Abs(context.GetPaidAmount(this));
			decimal requestPayAmount = Math.Abs(context.RequestPayAmount);
			decimal unpaidAmount = payableAmount - paidAmount;

			// Total of the cards used in the context; a null list counts as zero.
			var usedPrepardCardAmount = context.UsedPrepaidCards?.Sum(o => o.amount) ?? decimal.Zero;

			if (requestPayAmount > unpaidAmount)
			{
				msg = Localize("Key_支付金额大于应支付金额", "Full", defaultText: "支付金额大于应支付金额，请检查！");
				return false;
			}

			// E.g. unpaid 80 with cards worth 50 pays 50; cards worth 100 pay 80.
			if (requestPayAmount == decimal.Zero)
			{
				if (unpaidAmount > usedPrepardCardAmount)
				{
					PayAmount = usedPrepardCardAmount;
				}
				else
				{
					PayAmount = unpaidAmount;
				}
			}
			else
			{
				PayAmount = requestPayAmount;
			}
			BookAmount = PayAmount;

			return true;
		}
	}
}
