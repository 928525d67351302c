/*
 * Returns the pending orders and table statuses a client asks for by uid, after a version-limit
 * check. Execute requires at least one uid list and loads orders by PendingOrderUids. It turns
 * each order into a meta for VersionLimitService, and only if no limit applies does it load table
 * statuses by TableStatusUids and return both without notifying other clients.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;

namespace PeltaLin.HostExtension
{
	internal class QueryPendingOrderByTableStatusUidAndPendingOrderUidAction : IAction
	{
		public ActionResponse Execute(int userId, ActionItem actionItem, System.Action<object> callBack = null)
		{
			AsyncUserToken token = actionItem?.Token;
			var actionData = actionItem.GetActionData<QueryPendingOrderRequestModel>();
			if (actionData == null)
			{
				return ActionResponse.Fail("请求参数\"ActionData\"无效！");
			}
			if (actionData.TableStatusUids == null && actionData.PendingOrderUids == null)
			{
				return ActionResponse.Fail("请求参数无效！");
			}
			PendingOrderService service = new PendingOrderService();
			IEnumerable<PendingOrderExtend> orderExtends = service.GetOrders(userId, actionData.PendingOrderUids);

			ActionResponse response;
			var metas = buildMetas(token, actionItem, orderExtends);
			VersionLimitService versionLimitService = new VersionLimitService();
			// When a limit applies, the response built by VersionLimitService is returned
			// unchanged and table statuses are never loaded.
			if (versionLimitService.isVersionLimit(token, actionItem.ActionType, metas, out response))
			{
				return response;
			}

			TableStatusService tableStatusService = new TableStatusService();
			IEnumerable<TableStatus> tableStatus = tableStatusService.GetTableStatusByUids(userId, actionData.TableStatusUids);

			SyncHostData data = new SyncHostData
			{
				OrderExtends = orderExtends,
				Tables = tableStatus
			};
			return ActionResponse.SuccessWithoutNotifyClient(data);
		}

		/// <summary>
		/// Builds one meta per loaded order, with the requesting device and session plus the
		/// order's table status uid and uid; no row versions are set, and an empty order list gives
		/// an empty list.
		/// </summary>
		private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, IEnumerable<PendingOrderExtend> orderExtends)
		{
			List<PendingOrderMeta> metas = new List<PendingOrderMeta>();
			foreach (var orderExtend in orderExtends)
			{
				PendingOrder order = orderExtend.Order;
				PendingOrderMeta meta = new PendingOrderMeta
				{
					DeviceId = actionItem.FromDeviceId,
					DeviceName = actionItem.FromDeviceName,
					SessionId = token.SessionId,
					ActionType = actionItem.ActionType,
					TableStatusUid = order.TableStatusUid,
					PendingOrderUid = order.Uid
				};
				metas.Add(meta);
			}

			return metas;
		}
	}
}
