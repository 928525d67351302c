/*
 * Adapts a prepaid card purchase order to the payment calculation context. The payable amount
 * comes from a requested override, or else from the order amount. It is recomputed by
 * OnPayableAmountChanged after init, amount requests, payment selection, removal and clearing.
 * Coupons, points, shopping cards, prepaid cards, order discounts, reductions and
 * ChangeCustomerWithPayment are refused with a localized message. OnCompletedBefore and
 * OrderConfirmation run UpdateOrderInfo, which writes the selected payments' ticket payments and a
 * remark back into the shared order object that GetOrder returns.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.PrePaidCard.PrePaidCardBuy
{
	/// <summary>
	/// Order data carried through payment. Paymemts and Remark are filled in by the context's
	/// UpdateOrderInfo.
	/// </summary>
	public class PrePaidCardBuyPaymentOrder
	{
		public long OrderUid { get; set; }

		public string OrderSN { get; set; }

		public decimal OrderAmount { get; set; }

		public DateTime CreateTime { get; set; }

		public string Remark { get; set; }

		public IEnumerable<TicketPayment> Paymemts { get; set; }
	}

	public class PrePaidCardBuyPaymentContext : PaymentCaculateContext
	{
		/// <summary>
		/// Can be null. ChangeCustomer then stores the customer on this context instead of passing
		/// it on.
		/// </summary>
		private readonly PrePaidCardBuyViewModel owner;
		private readonly PrePaidCardBuyPaymentOrder order;
		/// <summary>
		/// Null means no override. SetRequestOrderAmount(null) clears it, so the payable amount
		/// falls back to order.OrderAmount.
		/// </summary>
		private decimal? newOrderAmount;

		public PrePaidCardBuyPaymentContext(PrePaidCardBuyViewModel owner, PrePaidCardBuyPaymentOrder order)
		{
			this.owner = owner;
			this.order = order;
			this.OrderAmount = order.OrderAmount;
			this.DefaultSelectPayment = 1;
		}

		public override long OrderUId
		{
			get
			{
				return order.OrderUid;
			}
		}

		public override string GetOrderSN()
		{
			return order.OrderSN;
		}

		public override int UseCouponCount
		{
			get
			{
				return 0;
			}
		}

		public override bool ChangeCustomer(Customer customer, bool needRunPromotion, out string msg)
		{
			msg = string.Empty;
			if (owner != null)
			{
				// With an owner present, the customer goes only to owner.RefreshCustomer, and this
				// context's Customer is not set here.
				owner.RefreshCustomer(customer);
			}
			else
			{
				this.Customer = customer;
			}
			return true;
		}

		public override bool ChangeCustomerWithPayment(PeltaLin.Domain.Services.IPayment payment, Customer customer, bool needRunPromotion, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不允许使用会员");
			return false;
		}

		public override bool GetCanUseShoppingcard(PeltaLin.Domain.Services.IPayment payment, IEnumerable<ShoppingCardDto> shoppingCardCosts, out IEnumerable<ShoppingCardCost> canUseShoppingCardCosts, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用购物卡");
			canUseShoppingCardCosts = null;
			return false;
		}

		public override bool SetReductionAmount(decimal reductionAmount, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用整单立减");
			return false;
		}

		public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> couponCodes, out string msg)
		{
			couponCodes = null;
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用优惠券");
			return false;
		}

		public override bool SetOrderDiscount(decimal discount, out decimal deductionAmount, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用整单折扣");
			deductionAmount = 0;
			return false;
		}

		public override bool SetRequestOrderAmount(decimal? amount, out string msg)
		{
			// RequestOrderAmount gets 0 for null, but newOrderAmount keeps the null, so the
			// payable amount falls back to the order amount rather than 0.
			RequestOrderAmount = amount ?? decimal.Zero;
			newOrderAmount = amount;
			return OnPayableAmountChanged(null, out msg);
		}

		public override bool SetUseCoupons(IEnumerable<CouponCost> couponCosts, out decimal usedCouponDiscountMoney, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用优惠券");
			usedCouponDiscountMoney = 0;
			return false;
		}

		public override bool SetUsePoint(ref decimal point, out decimal usePointAmount, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用积分");
			usePointAmount = 0;
			return false;
		}

		public override bool SetUseShoppingcard(PeltaLin.Domain.Services.IPayment payment, System.Collections.Generic.IEnumerable<ShoppingCardDto> shoppingCardCosts, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用购物卡");
			return false;
		}

		public override decimal GetExchangeMoneyByCustomerPoint(ref decimal usedPoint)
		{
			return 0;
		}

		public override void GetMaxMinUseCustomerPoint(out decimal maxValue, out decimal minValue)
		{
			maxValue = 0;
			minValue = 0;
		}

		public override decimal GetPassProductAmount()
		{
			return 0;
		}

		internal PrePaidCardBuyPaymentOrder GetOrder()
		{
			return order;
		}

		public override decimal GetOriginalAmount()
		{
			// A negative or zero order amount is reported as an original amount of 0.
			return order.OrderAmount <= 0 ? 0 : order.OrderAmount;
		}

		public override bool InitOrderInfo(out string msg)
		{
			return OnPayableAmountChanged(null, out msg);
		}

		public override bool OnClearPayments(out string msg)
		{
			msg = string.Empty;
			RequestPayAmount = decimal.Zero;
			// The list is created first so that Clear and later Add calls never hit null.
			if (SelectedPayments == null) SelectedPayments = new List<PeltaLin.Domain.Services.IPayment>();
			SelectedPayments.Clear();
			return OnPayableAmountChanged(null, out msg);
		}

		public override bool OnPayableAmountChanged(PeltaLin.Domain.Services.IPayment payment, out string msg)
		{
			msg = string.Empty;

			// Example: order 100 with no override gives PayableAmount 100 and OrderAmount 100. An
			// override of -5 gives PayableAmount -5 but OrderAmount 0, because OrderAmount is
			// never negative.
			PayableAmount = newOrderAmount ?? order.OrderAmount;
			if (PayableAmount < decimal.Zero)
			{
				OrderAmount = decimal.Zero;
			}
			else
			{
				OrderAmount = PayableAmount;
			}
			return true;
		}

		public override bool OnCompleted(out string msg)
		{
			msg = string.Empty;
			return false;
		}

		public override bool OnCompletedBefore(out string msg)
		{
			return UpdateOrderInfo(out msg);
		}

		public override bool OrderConfirmation(out string msg)
		{
			return UpdateOrderInfo(out msg);
		}

		public override bool OnPaymentSelected(PeltaLin.Domain.Services.IPayment payment, out string msg)
		{
			if(SelectedPayments==null)SelectedPayments=new List<PeltaLin.Domain.Services.IPayment>();
			// Adds the payment even if it is already listed, then recomputes.
			// OnSelectedPaymentsChanged instead adds only missing payments and does not recompute.
			SelectedPayments.Add(payment);
			return OnPayableAmountChanged(payment, out msg);
		}

		public override bool OnRemovePayment(PeltaLin.Domain.Services.IPayment payment, out string msg)
		{
			msg = string.Empty;
			RequestPayAmount = decimal.Zero;
			if (SelectedPayments == null) SelectedPayments = new List<PeltaLin.Domain.Services.IPayment>();

			// List.Remove removes only the first match, and leaves the list unchanged if the
			// payment is absent.
			SelectedPayments.Remove(payment);
			return OnPayableAmountChanged(null, out msg);
		}

		public override bool OnSelectedPaymentsChanged(PeltaLin.Domain.Services.IPayment payment, out string msg)
		{
			msg = string.Empty;
			RequestPayAmount = decimal.Zero;
			if (SelectedPayments == null) SelectedPayments = new List<PeltaLin.Domain.Services.IPayment>();
			if (!SelectedPayments.Contains(payment)) SelectedPayments.Add(payment);
			return true;
		}

		public override bool GetCanUsePrepaidCard(PeltaLin.Domain.Services.IPayment payment, System.Collections.Generic.IEnumerable<PrepaidCardDto> selectedPrepaidCards, out System.Collections.Generic.IEnumerable<PrepaidCardCost> prepaidCardCosts, out string msg)
		{
			msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡不支持使用预付卡");
			prepaidCardCosts = null;
			return false;
		}

		private bool UpdateOrderInfo(out string msg)
		{
			try
			{
				// Each selected payment can produce several ticket payments, and null results are
				// skipped. order.Paymemts is replaced on each call, so running both
				// OrderConfirmation and OnCompletedBefore rebuilds the list rather than appending
				// to it.
				List<TicketPayment> payments = new List<TicketPayment>();
				if (SelectedPayments != null)
				{
					foreach (var payment in SelectedPayments)
					{
						var paymentResult = payment.BuildTicketPayments();
						if (paymentResult != null) payments.AddRange(paymentResult);
					}
				}
				order.Paymemts = payments;
				order.Remark = GetRemark();

				msg = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				// The exception message is appended to a localized failure prefix. A throw from
				// BuildTicketPayments leaves the order untouched, while a throw from GetRemark
				// comes after Paymemts has already been replaced.
				msg = PeltaLin.LocalizeExtensions.Localize("购买预付卡失败！") + ex.Message;
				return false;
			}
		}
	}

}
