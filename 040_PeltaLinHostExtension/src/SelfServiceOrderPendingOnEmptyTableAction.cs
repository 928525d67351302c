/*
 * Opens an empty table and hangs a self-service order on it in one host call. Execute checks the
 * table status fields and the order, and stamps user and device onto the table status, order and
 * items. It locks the table, table status and self-order source uid via TableJoinLockset. Inside
 * the lock the recovery state decides, in order: same-device resume returns success, a conflicting
 * table status or pending order returns Updated, an unresumable history returns Repeat, and only
 * otherwise KaiTaiAndAddPendingOrder runs and is logged before finally releases the lock.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;

namespace PeltaLin.HostExtension
{
	public partial class SelfServiceOrderPendingOnEmptyTableAction : IAction
	{
		public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
		{
			if (actionItem == null)
			{
				return ActionResponse.Fail("请求参数无效！");
			}
			var actionData = actionItem.GetActionData<SelfOrderKaiTaiAndAddPendingOrderRequestModel>();
			if (actionData == null)
			{
				return ActionResponse.Fail("请求参数\"ActionData\"无效！");
			}
			if (actionData.TableStatus == null)
			{
				return ActionResponse.Fail("请求参数\"KaiTaiRequestModel\"无效！");
			}
			// Each of these uids must be nonzero; a zero is rejected before any lock is taken.
			if (actionData.TableStatus.RegionUid == 0)
			{
				return ActionResponse.Fail("请求参数\"RegionUid\"无效！");
			}
			if (actionData.TableStatus.TableUid == 0)
			{
				return ActionResponse.Fail("请求参数\"TableUid\"无效！");
			}
			if (actionData.TableStatus.CashierUid == 0)
			{
				return ActionResponse.Fail("请求参数\"CashierUid\"无效！");
			}
			if (actionData.TableStatus.Uid == 0)
			{
				return ActionResponse.Fail("请求参数\"Uid\"无效！");
			}
			if (actionData.Order == null || actionData.Order.Uid == 0)
			{
				return ActionResponse.Fail("请求参数\"Order\"无效！");
			}
			if (actionData.OrderItems == null || actionData.OrderItems.Count() == 0)
			{
				return ActionResponse.Fail("请求参数\"OrderItems\"无效！");
			}

			// Order and items are read from AddPendingOrderRequestModel through the stock
			// interface, and the stamps below go onto those objects.
			IProductStockOccupateableWithPendingOrder request = actionData.AddPendingOrderRequestModel;
			var order = request.Order;
			var orderItems = request.OrderItems;

			order.UserId = userId;
			order.OptCashierUid = actionItem.CashierUid;
			order.UpdatedBy = actionItem.FromDeviceId;
			actionData.TableStatus.UserId = userId;
			actionData.TableStatus.UpdatedBy = actionItem.FromDeviceId;
			foreach (PendingOrderItem item in orderItems)
			{
				item.UserId = userId;
			}

			SelfOrderMeta metaForLock = buildMeta(token, actionItem, actionData);
			TableJoinLockset lockset = new TableJoinLockset(userId);
			ActionResponse response;
			if (!lockset.TryLock(metaForLock, out response))
			{
				return response;
			}
			try
			{
			PendingOrderService service = new PendingOrderService();
			SelfServiceOrderRecoveryDataService recoveryDataService = new SelfServiceOrderRecoveryDataService();
			string selfOrderNo = order.GetLastSelfServiceOrderNo();
			// Unlike the on-table actions, the table uid and group uid are passed here, so the
			// state can report a table status or order already created for this table by someone
			// else.
			var recoveryState = recoveryDataService.GetState(userId, selfOrderNo,
				actionData.TableStatus.TableUid, actionData.TableStatus.GroupUid, actionData.TableStatus.Uid, order.Uid);
			// Resume keys on the order being persisted rather than merely requested, so a retry
			// after a lost reply succeeds only once the host holds the order.
			if (recoveryState.IsPendingOrderPersisted && SelfServiceOrderRecoveryPolicy.CanResume(recoveryState.History, actionItem.FromDeviceId)) {
				LoggerFactory.GetLogger().InfoFormat("自助单同设备幂等恢复：自助单号={0}，Action={1}，设备ID={2}，主机挂单已存在，返回成功。", selfOrderNo, actionItem.ActionType, actionItem.FromDeviceId);
				return ActionResponse.Success(null);
			}
			// Conflicts are checked before the history, so a table opened by another device is
			// reported as Updated rather than as Repeat.
			if (recoveryState.HasConflictingTableStatus) {
				return ActionResponse.Updated("已被其他设备开台了，请刷新后操作");
			}
			if (recoveryState.HasConflictingPendingOrder) {
				return ActionResponse.Updated("已被其他设备下单了，请刷新后操作");
			}

			string err;
			ChangeTableStatusAndPendingOrderSimpleDto ori;
			if (recoveryState.History != null) {
				var repeatChanges = new ChangeTableStatusAndPendingOrderSimpleDto();
				repeatChanges.DeleteSelfOrderNos = new List<string> { selfOrderNo };
				if (!recoveryState.HasRequestedTableStatus) {
					repeatChanges.DeleteTableStatusUIds = new List<long> { actionData.TableStatus.Uid };
				}
				if (!recoveryState.HasRequestedPendingOrder) {
					repeatChanges.DeletePendingOrderUIds = new List<long> { order.Uid };
				}
				return ActionResponse.Repeat(actionData.IsAuto ? "" : "已被其他设备操作了，请刷新后操作", 6004, repeatChanges);
			}

			var addResult = service.KaiTaiAndAddPendingOrder(actionData.TableStatus, order, orderItems, out err, out ori);
			if (!addResult)
			{
				if (string.IsNullOrEmpty(err)) err = "自助单挂入开台失败，请确认后重新操作！";
				return ActionResponse.Abort(err);
			}

			TableOptLogService optLogService = new TableOptLogService();
			optLogService.kaiTaiAndAddPendingOrderOptLog(token, actionItem, ori);

			ActionResponse response2 = ActionResponse.Success(6004, ori);
			return response2;
			} finally {
				lockset.ReleaseLock();
			}
		}
		/// <summary>
		/// SelfOrderUid is taken from the order's SourceUid rather than its Uid, so the lock is
		/// keyed by the self-service source.
		/// </summary>
		private SelfOrderMeta buildMeta(AsyncUserToken token, ActionItem actionItem, SelfOrderKaiTaiAndAddPendingOrderRequestModel actionData)
		{
			var meta = new SelfOrderMeta
			{
				DeviceId = actionItem.FromDeviceId,
				DeviceName = actionItem.FromDeviceName,
				SessionId = token.SessionId,
				ActionType = actionItem.ActionType,
				TableUid = actionData.TableStatus.TableUid,
				TableStatusUid = actionData.TableStatus.Uid,
				TableStatusRowVersion = actionData.TableStatus.RowVersion,
				SelfOrderUid = actionData.Order.SourceUid
			};
			return meta;
		}
	}
}
