/*
 * Groups several scan-code channel wrappers under one payment. A scan code matches if any member
 * channel matches it, and the group sorts by the highest order number among its channels.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
	public class ThridPayAnyPayChannelWapper : IThridPayChannelWapper, IComparable
	{
		private IPayment payment;

		private int orderNum;

		private List<IThridPayChannelWapper> thridPayChannels = new List<IThridPayChannelWapper>();

		public ThridPayAnyPayChannelWapper(IPayment payment)
		{
			this.payment = payment;
		}

		public bool IsFaceChannel()
		{
			// The grouped wrapper never offers face payment.
			return false;
		}

		public IPayment GetPayment()
		{
			return payment;
		}

		public void AddThridPayChannelWapper(ThridPayChannelWapper thridPayChannelWapper)
		{
			thridPayChannels.Add(thridPayChannelWapper);
			int channelOrderNum = thridPayChannelWapper.GetOrderNum();
			// orderNum starts at 0, so channels with negative order numbers never lower it; e.g.
			// adding channels with 3 and then 5 yields 5.
			if (channelOrderNum > orderNum)
			{
				orderNum = channelOrderNum;
			}
		}

		public bool IsChannel(string scanCode)
		{
			foreach (IThridPayChannelWapper thridPayChannel in thridPayChannels)
			{
				if (thridPayChannel.IsChannel(scanCode))
				{
					return true;
				}
			}
			return false;
		}

		public int GetOrderNum()
		{
			return orderNum;
		}

		public int CompareTo(object obj)
		{
			ThridPayChannelWapperComparer thridPayChannelWapperComparer = new ThridPayChannelWapperComparer();
			return thridPayChannelWapperComparer.Compare(obj as IThridPayChannelWapper, this);
		}
	}
}
