/*
 * Reacts to incoming take-out reminder messages by loading the referenced deposit order and
 * passing it, labelled with its area and table, to the view controller. CanHandle matches the
 * message Type and SubType case-insensitively. Handle parses the BusinessKey JSON, fetches the
 * order through the remote service, and returns quietly on a null message, unparsable payload or
 * missing order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.BeverageDepositModule.ViewModels;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.BeverageDepositModule.Models
{
	internal class BeverageDepositTakeOutRemindHandler : IMessageHandler
	{
		public bool CanHandle(Message message)
		{
			if (message == null)
			{
				return false;
			}
			return string.Equals(message.Type, "BeverageDeposit", StringComparison.OrdinalIgnoreCase) && string.Equals(message.SubType, "BeverageDepositTakeOutRemindNotify", StringComparison.OrdinalIgnoreCase);
		}

		public void Handle(Message message)
		{
			if (message == null)
			{
				return;
			}
			BeverageDepositTakeOutRemindNotify beverageDepositTakeOutRemind = JsonHelper.ToObject<BeverageDepositTakeOutRemindNotify>(message.BusinessKey, null);
			if (beverageDepositTakeOutRemind == null)
			{
				return;
			}
			IEnumerable<BeverageDepositOrder> orders;
			string text;
			// The service's message is ignored; failure shows only as a null or empty orders list.
			InstanceFactory.Current.GetInstance<IBeverageDepositOrderService>().QueryBeverageDepositOrderDetailByUids(new long[] { beverageDepositTakeOutRemind.beverageDepositOrderUid }, out orders, out text);
			BeverageDepositOrder order = (orders != null) ? orders.FirstOrDefault<BeverageDepositOrder>() : null;
			if (order == null)
			{
				return;
			}
			IRestaurantAreaRepsoitory instance = InstanceFactory.Current.GetInstance<IRestaurantAreaRepsoitory>();
			RestaurantTable tbl = InstanceFactory.Current.GetInstance<IRestaurantTableRepository>().GetRestaurantTableByUId(beverageDepositTakeOutRemind.tableNo);
			// When the table is unknown, area lookup is made with uid 0.
			RestaurantArea area = instance.GetByUid(tbl?.RestaurantAreaUId ?? 0L);
			// Null names concatenate as empty strings, so with neither area nor table found the
			// label is a single space.
			order.tableNo = ((area != null) ? area.Name : null) + " " + ((tbl != null) ? tbl.Name : null);
			ViewControllerFactory.Create().OnTakeOut(order, beverageDepositTakeOutRemind);
		}
	}
}
