/*
 * Pairs a scan-code channel with the payment that handles it, taking its sort order from the
 * channel.
 */
using System;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;

namespace PeltaLin.PaymentModule.Implementations
{
	public class ThridPayChannelWapper : IThridPayChannelWapper, IComparable
	{
		private IThridPayChannelByScanCode thridPayChannel;

		private IPayment payment;

		public ThridPayChannelWapper(IThridPayChannelByScanCode thridPayChannel, IPayment payment)
		{
			this.thridPayChannel = thridPayChannel;
			this.payment = payment;
		}

		public bool IsFaceChannel()
		{
			return payment is IFacePay;
		}

		public bool IsChannel(string scanCode)
		{
			// Payments implementing IFacePay are never matched by a scanned code, whatever the
			// pattern.
			if (IsFaceChannel())
			{
				return false;
			}
			return thridPayChannel.IsChannel(scanCode);
		}

		public IPayment GetPayment()
		{
			return payment;
		}

		public int GetOrderNum()
		{
			return thridPayChannel.OrderNum;
		}

		public int CompareTo(object obj)
		{
			ThridPayChannelWapperComparer thridPayChannelWapperComparer = new ThridPayChannelWapperComparer();
			// The arguments are swapped, so the result is positive when this wrapper's order
			// number is higher than the other's; an object that is not a wrapper counts as 0.
			return thridPayChannelWapperComparer.Compare(obj as IThridPayChannelWapper, this);
		}
	}
}
