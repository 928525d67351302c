/*
 * Orders channel wrappers by order number, highest first when used as a comparer.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule.Implementations
{
	public class ThridPayChannelWapperComparer : IComparer<IThridPayChannelWapper>
	{
		public int Compare(IThridPayChannelWapper x, IThridPayChannelWapper y)
		{
			int xOrderNum = (x as ThridPayChannelWapper)?.GetOrderNum() ?? (x as ThridPayAnyPayChannelWapper)?.GetOrderNum() ?? 0;
			int yOrderNum = (y as ThridPayChannelWapper)?.GetOrderNum() ?? (y as ThridPayAnyPayChannelWapper)?.GetOrderNum() ?? 0;
			// Returns 1 when y has the larger number, placing x after y; other wrapper types and
			// null count as 0.
			if (yOrderNum > xOrderNum)
			{
				return 1;
			}
			if (yOrderNum == xOrderNum)
			{
				return 0;
			}
			return -1;
		}
	}
}
