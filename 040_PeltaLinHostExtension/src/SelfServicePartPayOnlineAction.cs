/*
 * Splits a self-service order on the host into a part paid online and a part still unpaid. Execute
 * checks every part of both halves, stamps cashier and device onto both orders and the unpaid
 * table status, then locks both table status and order pairs at their row versions in one TryLock
 * call. Under the lock PendingOrderService.PartPayOnline applies the change, its result is logged
 * and returned with code 6004, and finally releases the lock.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using System.Collections.Generic;

namespace PeltaLin.HostExtension
{
	internal partial class SelfServicePartPayOnlineAction : IAction
	{
		public ActionResponse Execute(AsyncUserToken token, int userId, ActionItem actionItem)
		{
			if (actionItem == null)
			{
				return ActionResponse.Fail("请求参数无效！");
			}
			var actionData = actionItem.GetActionData<SelfServicePartPayOnlineRequestModel>();
			if (actionData == null)
			{
				return ActionResponse.Fail("请求参数\"ActionData\"无效！");
			}

			if (actionData.PaidPendingOrderExtend == null)
			{
				return ActionResponse.Fail("请求参数\"PaidPendingOrderExtend\"无效！");
			}
			if (actionData.PaidPendingOrderExtend.Order == null)
			{
				return ActionResponse.Fail("请求参数\"PaidPendingOrderExtend.Order\"无效！");
			}
			if (actionData.PaidPendingOrderExtend.Items == null)
			{
				return ActionResponse.Fail("请求参数\"PaidPendingOrderExtend.Items\"无效！");
			}
			// Payments are required only on the paid half; the unpaid half is checked for order
			// and items alone.
			if (actionData.PaidPendingOrderExtend.Payments == null)
			{
				return ActionResponse.Fail("请求参数\"PaidPendingOrderExtend.Payments\"无效！");
			}
			if (actionData.PaidTableStatus == null)
			{
				return ActionResponse.Fail("请求参数\"PaidTableStatus\"无效！");
			}
			if (actionData.UnPaidPendingOrderExtend == null)
			{
				return ActionResponse.Fail("请求参数\"UnPaidPendingOrderExtend\"无效！");
			}
			if (actionData.UnPaidPendingOrderExtend.Order == null)
			{
				return ActionResponse.Fail("请求参数\"UnPaidPendingOrderExtend.Order\"无效！");
			}
			if (actionData.UnPaidPendingOrderExtend.Items == null)
			{
				return ActionResponse.Fail("请求参数\"UnPaidPendingOrderExtend.Items\"无效！");
			}
			if (actionData.UnPaidTableStatus == null)
			{
				return ActionResponse.Fail("请求参数\"UnPaidTableStatus\"无效！");
			}

			// The paid table status is not stamped; below, it only feeds its lock meta and is not
			// passed to PartPayOnline.
			actionData.PaidPendingOrderExtend.Order.OptCashierUid = actionItem.CashierUid;
			actionData.PaidPendingOrderExtend.Order.UpdatedBy = actionItem.FromDeviceId;

			actionData.UnPaidTableStatus.UpdatedBy = actionItem.FromDeviceId;
			actionData.UnPaidPendingOrderExtend.Order.OptCashierUid = actionItem.CashierUid;
			actionData.UnPaidPendingOrderExtend.Order.UpdatedBy = actionItem.FromDeviceId;

			List<PendingOrderMeta> metasForLock = buildMetas(token, actionItem, actionData);
			ActionResponse response;
			TableJoinLockset lockset = new TableJoinLockset(userId);
			// Both metas go to TryLock as one list, and when it fails its response is returned
			// before anything is changed.
			if (!lockset.TryLock(metasForLock, out response))
			{
				return response;
			}
			try
			{
			string err;
			ChangeTableStatusAndPendingOrderSimpleDto tableStatus;
			PendingOrderService service = new PendingOrderService();
			// The paid extend with its payments, the unpaid table status and the unpaid extend are
			// passed, and the returned tableStatus is what gets logged and sent back.
			if (!service.PartPayOnline(userId, actionData.PaidPendingOrderExtend, actionData.UnPaidTableStatus, actionData.UnPaidPendingOrderExtend, out err, out tableStatus))
			{
				// No fallback text here, so err is passed on exactly as PartPayOnline set it.
				return ActionResponse.Abort(err);
			} 

			TableOptLogService optLogService = new TableOptLogService();
			optLogService.partPayOnlineOptLog(token, actionItem, tableStatus);

			ActionResponse response3 = ActionResponse.Success(6004, tableStatus);
			return response3;
			} finally {
				lockset.ReleaseLock();
			}
		}
		/// <summary>
		/// Builds two metas in a fixed order, the paid pair first and the unpaid pair second, and
		/// only the unpaid meta also carries its table uid.
		/// </summary>
		private List<PendingOrderMeta> buildMetas(AsyncUserToken token, ActionItem actionItem, SelfServicePartPayOnlineRequestModel actionData)
		{
			List<PendingOrderMeta> metas = new List<PendingOrderMeta>();
			TableStatus paidTableStatus = actionData.PaidTableStatus;
			PendingOrder paidOrder = actionData.PaidPendingOrderExtend.Order;
			metas.Add(new PendingOrderMeta
			{
				DeviceId = actionItem.FromDeviceId,
				DeviceName = actionItem.FromDeviceName,
				SessionId = token.SessionId,
				ActionType = actionItem.ActionType,
				TableStatusUid = paidTableStatus.Uid,
				TableStatusRowVersion = paidTableStatus.RowVersion,
				PendingOrderUid = paidOrder.Uid,
				PendingOrderRowVersion = paidOrder.RowVersion
			});
			TableStatus unpaidTableStatus = actionData.UnPaidTableStatus;
			PendingOrder unpaidOrder = actionData.UnPaidPendingOrderExtend.Order;
			metas.Add(new PendingOrderMeta
			{
				DeviceId = actionItem.FromDeviceId,
				DeviceName = actionItem.FromDeviceName,
				SessionId = token.SessionId,
				ActionType = actionItem.ActionType,
				TableUid = unpaidTableStatus.TableUid,
				TableStatusUid = unpaidTableStatus.Uid,
				TableStatusRowVersion = unpaidTableStatus.RowVersion,
				PendingOrderUid = unpaidOrder.Uid,
				PendingOrderRowVersion = unpaidOrder.RowVersion
			});

			return metas;
		}
	}
}
