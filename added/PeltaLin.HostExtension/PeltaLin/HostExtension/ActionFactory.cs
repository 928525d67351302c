/*
 * Builds a static table, once, that maps host-only action codes to factories, and creates an
 * action from it by code. CreateHostAction looks the code up and calls the factory each time it is
 * asked. Several codes share one action type, so the code alone does not identify the class that
 * runs. Each ConfigAction call in Configure pairs one ActionCodes value with one action type. The
 * table is filled only while it is being built and is only read afterwards.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Actions only the host runs (locks, printing, queries, service bell, self-service settings):
    /// a terminal that replays a synced action finds none of them in Create, so it does not run
    /// them again.
    /// </summary>
    internal partial class ActionFactory
    {
        /// <summary>
        /// null for a code that has no host action.
        /// </summary>
        internal IAction CreateHostAction(int actionTypeCode)
        {
            // Two cases both give null: a code with no entry, and an entry whose factory is null.
            // Callers cannot tell them apart.
            Func<IAction> create;
            if (!HostActions.Actions.TryGetValue(actionTypeCode, out create) || create == null)
            {
                return null;
            }
            // The stored factory runs on every call, so the caller gets whatever it builds at the
            // moment of the request.
            return create();
        }

        private static class HostActions
        {
            /// <summary>
            /// A static readonly field of a nested class, set when HostActions is first used, so
            /// Configure runs once on the first CreateHostAction. If Configure throws, the error
            /// shows up as a TypeInitializationException, and every later use of HostActions fails
            /// the same way.
            /// </summary>
            internal static readonly IDictionary<int, Func<IAction>> Actions = Configure();

            private static IDictionary<int, Func<IAction>> Configure()
            {
                // A plain Dictionary: it is filled only inside Configure and only read after the
                // field is assigned.
                var actions = new Dictionary<int, Func<IAction>>();

                // 服务铃
                ConfigAction<ServiceBellAddAction>(ActionCodes.AddServiceBell, actions);
                ConfigAction<ServiceBellDelAction>(ActionCodes.DelServiceBell, actions);

                // 桌台锁（解锁与授权解锁）
                ConfigAction<LockTableStatusAction>(ActionCodes.LockTableStatus, actions);
                ConfigAction<UnlockTableStatusAction>(ActionCodes.UnlockTableStatus, actions);
                // The grant-unlock code is handled by the same action type as a plain unlock.
                ConfigAction<UnlockTableStatusAction>(ActionCodes.GrantUnlockTableStatus, actions);

                // 查询挂单
                ConfigAction<QueryPendingOrderByTableStatusUidAndPendingOrderUidAction>(ActionCodes.QueryPendingOrderByTableStatusUidAndPendingOrderUid, actions);
                ConfigAction<QueryPendingOrderByTableUidAction>(ActionCodes.QueryPendingOrderByTableUidAction, actions);

                // 打印
                ConfigAction<PrintReceiptAction>(ActionCodes.PrintReceipt, actions);
                ConfigAction<QueryPrintLogAction>(ActionCodes.QueryPrintLog, actions);
                ConfigAction<PrintReceiptCommonAction>(ActionCodes.PrintReceiptCommon, actions);

                // 手机自助点单开关
                ConfigAction<SelfServiceOrderSaveAction>(ActionCodes.OpenSelfServiceOrder, actions);
                // Opening and closing self-service ordering both map to
                // SelfServiceOrderSaveAction.
                ConfigAction<SelfServiceOrderSaveAction>(ActionCodes.CloseSelfServiceOrder, actions);

                // 订单编辑锁、结账锁
                ConfigAction<OrderEditLockAction>(ActionCodes.OrderEditLock, actions);
                ConfigAction<OrderEditUnLockAction>(ActionCodes.OrderEditUnLock, actions);
                ConfigAction<CheckOrderEditLockAction>(ActionCodes.CheckOrderEditLock, actions);
                ConfigAction<CheckOrderEditLockForEmptyTableAction>(ActionCodes.CheckOrderEditLockOnEmptyTable, actions);
                ConfigAction<OrderPayLockAction>(ActionCodes.OrderPayLock, actions);
                ConfigAction<OrderPayUnLockAction>(ActionCodes.OrderPayUnLock, actions);
                // The QueryLockByPayOnline code is served by QueryOrderEditLockAction, so the code
                // name and the type name differ here.
                ConfigAction<QueryOrderEditLockAction>(ActionCodes.QueryLockByPayOnline, actions);

                // 清理后台业务缓存
                ConfigAction<ClearCacheAction>(ActionCodes.ClearCache, actions);

                // 取消联台
                ConfigAction<CancelLorroDorAction>(ActionCodes.CancelLorroDor, actions);

                // 批量修改桌台状态、复台
                ConfigAction<BatchModifyTableStatusAction>(ActionCodes.BatchModifyTableStatus, actions);
                // FuTai gets its own action type, separate from the batch status change above it.
                ConfigAction<FuTaiAction>(ActionCodes.FuTai, actions);

                // 收款、结账记录支付方式
                ConfigAction<AddPendingOrderPaymentAction>(ActionCodes.ShouKuan, actions);
                // ShouKuan maps to AddPendingOrderPaymentAction, and SavePaymentStatus to its own
                // type.
                ConfigAction<SavePaymentStatusAction>(ActionCodes.SavePaymentStatus, actions);

                // 修改挂单及桌台状态
                ConfigAction<ModifyTableStatusAndPendingOrderAction>(ActionCodes.ModifyTableStatusAndPendingOrder, actions);

                // 点单并收银（开台、下单、结账一步完成）
                ConfigAction<DianDanAndShouYinAction>(ActionCodes.DianDanAndShouYin, actions);

                // 第三方优惠（团购券）挂单创建、删除并改单、券与普通单组合落单
                ConfigAction<Actions.AddPendingOrderByThirdCouponAction>(ActionCodes.AddPendingOrderByThirdCoupon, actions);
                ConfigAction<Actions.DeleteAddPendingOrderByThirdCouponAction>(ActionCodes.DeleteAddPendingOrderByThirdCoupon, actions);
                // The three coupon entries are named through Actions., unlike the other types in
                // this table.
                ConfigAction<Actions.AddOrderByCouponAndNormalAction>(ActionCodes.AddOrderByCouponAndNormal, actions);

                // 联台删除订单、联台菜品上菜、联台开台点单、联台修改
                ConfigAction<LorroDorDeletePendingOrderAction>(ActionCodes.LorroDorDeletePendingOrder, actions);
                ConfigAction<LorroDorModifyDishesStatusAction>(ActionCodes.LorroDorModifyDishesStatus, actions);
                ConfigAction<LorroDorKaiTaiDianDanAction>(ActionCodes.LorroDorKaiTaiDianDan, actions);
                ConfigAction<LorroDorModifyOrderAction>(ActionCodes.LorroDorModifyOrder, actions);

                // 删除桌台数据
                ConfigAction<DeleteHostDataAction>(ActionCodes.DeleteTableData, actions);

                // 查询库存占用
                ConfigAction<QueryProductStockOccupationAction>(ActionCodes.QueryStockOccupation, actions);

                // [手机自助点单]挂入空桌（开台）、挂入已开台桌、追加到桌台订单、先支付挂单
                ConfigAction<SelfServiceOrderPendingOnEmptyTableAction>(ActionCodes.SelfServiceOrderPendingOnEmptyTable, actions);
                ConfigAction<SelfServiceOrderPendingOnTableAction>(ActionCodes.SelfServiceOrderPendingOnTable, actions);
                ConfigAction<SelfServiceOrderAppendingAction>(ActionCodes.SelfServiceOrderAppending, actions);
                ConfigAction<SelfServicePrePayOrderPendingAction>(ActionCodes.SelfServicePrePayOrderPending, actions);

                // [手机自助点单]自动清台；在线支付
                ConfigAction<SelfServicePrePayAutoClearAction>(ActionCodes.SelfServicePrePayAutoClear, actions);
                ConfigAction<SelfServicePayOnlineAction>(ActionCodes.SelfServicePayOnline, actions);
                ConfigAction<SelfServicePayOnlineAutoClearAction>(ActionCodes.SelfServicePayOnlineAutoClear, actions);

                // [手机自助点单]在线支付 订单部分不支付
                ConfigAction<SelfServicePartPayOnlineAction>(ActionCodes.SelfServicePartPayOnline, actions);

                // Codes not configured above have no entry, so CreateHostAction returns null for
                // them.
                return actions;
            }
        }
    }
}
