/*
 * Moves socket orders through their stages (receive, production, dispatch, cashier), either from a
 * background auto flow or from manual operator actions. NextAutoFlowStep reads the order's numeric
 * State and calls the stage handlers in turn. When a stage asks for a retry, the order is queued
 * in retryOrders. Each OnManual* method runs a single stage instead. Both paths share
 * webOrderNoInAutoFlow and webOrderNoInManualOperate under nextOrderAsyncState: each path refuses
 * an order whose number the other path currently holds, records its own number, and clears it in a
 * finally block. Stage results are written to the product order repository and to SocketManager.
 */
using log4net;
using Newtonsoft.Json;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PosTouch.ProductOrder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ProductOrder
{
    public partial class ProductOrderService
    {
        /// <summary>
        /// Resolved from the object container when the service is built; read here only for the
        /// "1"-valued switches that turn on auto receiving and auto cashiering.
        /// </summary>
        private PeltaLin.Domain.Repositories.ISystemSettingRepository settingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false);
        private PeltaLin.Domain.Repositories.IUserConfigRepository userConfigRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserConfigRepository>(false);
        /// <summary>
        /// Backs GetProductOrderStatus and UpdateProductOrderStatus, which either inserts or
        /// modifies the status row keyed by order number.
        /// </summary>
        private PeltaLin.Domain.Repositories.IProductOrderRepository productOrderRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IProductOrderRepository>(false);
        /// <summary>
        /// Holds at most one entry per OrderNO, because AddRetryOrder updates an existing entry
        /// instead of adding a second. All access is under retryOrdersAsyncState.
        /// </summary>
        private readonly List<ProductOrderRetryItem> retryOrders = new List<ProductOrderRetryItem>();
        private readonly object retryOrdersAsyncState = new object();
        /// <summary>
        /// Guards both order-number fields below, so one path's check and the other path's claim
        /// cannot interleave.
        /// </summary>
        private readonly object nextOrderAsyncState = new object();
        /// <summary>
        /// Order number the auto flow is processing right now. VerifyInAutoFlow sets it, and
        /// NextAutoFlowStep resets it to empty in its finally block.
        /// </summary>
        private string webOrderNoInAutoFlow;
        /// <summary>
        /// Order number a manual action is processing right now. VerifyInManualAction sets it, and
        /// each OnManual* method resets it to empty in its finally block.
        /// </summary>
        private string webOrderNoInManualOperate;

        /// <summary>
        /// 手动操作单据状态时先验证，验证不通过给出提示
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private bool VerifyInManualAction(SocketOrder order, out string msg)
        {
            // A null order is rejected before the lock, so no order number is recorded for it.
            if (order == null)
            {
                msg = "单据数据异常！";
                return false;
            }
            lock (nextOrderAsyncState)
            {
                var webOrderNo = order.OrderNO;
                // Manual actions yield to the auto flow: if the auto flow holds this number, the
                // operator is told to retry later.
                if (webOrderNoInAutoFlow == webOrderNo) //该单据正由自动接单程序执行
                {
                    msg = "自动接单程序正在执行本单据，请稍后重试！";
                    return false;
                }
                // The claim stays in place until the calling OnManual* method clears it in its
                // finally block.
                webOrderNoInManualOperate = webOrderNo;
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 自动流程中执行单据时先验证，验证不通过给出提示,自动接单时如果验证不通过稍后重试
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private bool VerifyInAutoFlow(SocketOrder order, out string msg)
        {
            // There is no null check here; NextAutoFlowStep rejects a null order before calling
            // this.
            lock (nextOrderAsyncState)
            {
                var webOrderNo = order.OrderNO;
                if (webOrderNoInManualOperate == webOrderNo) //该单据正由手动接单程序执行
                {
                    msg = "手动接单程序正在执行本单据，稍后将自动重试！";
                    return false;
                }
                // Recording the number makes any manual action on the same order fail in
                // VerifyInManualAction until NextAutoFlowStep finishes.
                this.webOrderNoInAutoFlow = webOrderNo;
            }
            msg = string.Empty;
            return true;
        }

        #region 自动接单

        protected virtual bool OnAutoFlowReceivedOrder(SocketOrder order, out bool enableRetry, out string msg)
        {
            // Auto receiving runs only when the setting equals "1". Otherwise enableRetry is
            // false, so NextAutoFlowStep does not queue the order.
            var onSetting = settingRepository.EqualsValue(SystemSettingKey.AutoReceiveNewProductOrder, "1");
            if (!onSetting)
            {
                msg = "未开启自动接单!";
                enableRetry = false;
                return false;
            }

            return OnReceivedOrder(order, out enableRetry, out msg);
        }
        #endregion

        #region 手动接单

        /// <summary>
        /// Same wrapper pattern as every OnManual* method: claim the order number, run one stage,
        /// discard enableRetry, and always release the claim in finally, even when verification
        /// fails or the stage throws.
        /// </summary>
        public bool OnManualReceivedOrder(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnReceivedOrder(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true once the status row is stored and the order is printed. enableRetry tells
        /// the auto flow whether trying again later makes sense.
        /// </summary>
        protected virtual bool OnReceivedOrder(SocketOrder order, out bool enableRetry, out string msg)
        {
            try
            {
                int state;

                // InternalOrderReceived reports the state the order should take when validation
                // fails.
                if (!InternalOrderReceived(order, out state, out msg)) //内部校验阶段
                {
                    // A changed state is stored and ends the attempt without retry. For example, a
                    // reported state of 3 (voided, per NextAutoFlowStep) returns false; any other
                    // new state returns true.
                    if (order.State != state) //失败时更新状态
                    {
                        order.State = state;
                        SocketManager.ModifySocketOrderState(order.OrderNO, state);
                        enableRetry = false;
                        return state != 3;
                    }
                    // If the state is unchanged, the failure is treated as temporary and a retry
                    // is allowed.
                    enableRetry = true;
                    return false;
                }

                // The status row is always written as status 5, dispatch status 1 and sync uid 0.
                // The logistics uid, type and platform are copied from the socket order.
                ProductOrderStatus orderStatus = new ProductOrderStatus()
                {
                    OrderNo = order.OrderNO,
                    Status = 5, //统一处理为生产中
                    DispatchStatus = 1,
                    DispatchSyncUid = 0,
                    DispatchUid = order.logisticsOrderUid,
                    DispatchType = order.logisticsOrderType,
                    DispatchPlatform = order.logisticsOrderPlatform
                };

                // State must be set before UpdateProductOrderStatus, because that method pushes
                // order.State to SocketManager. In NextAutoFlowStep, State 8 also sends the order
                // straight into the production block.
                order.State = 8; //更新下信息表单内的状态，消费账户里面应该为实际的值
                UpdateProductOrderStatus(order, orderStatus);

                // Once the status is stored, a print failure returns false without retry. Only an
                // exception caught below turns retry back on.
                enableRetry = false;

                //print order info
                if (!PrintOrderInReceived(order, out msg))
                {
                    return false;
                }


                return true;
            }
            catch (Exception ex)
            {
                // Any exception is treated as temporary: the message is returned, retry is
                // enabled, and the error is logged with the order number.
                msg = ex.Message;
                enableRetry = true;

                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error("网单接单失败！OrderNO:" + order.OrderNO, ex);
                return false;
            }
        }

        #region 等生产

        /// <summary>
        /// Must invoke after received order
        /// </summary>
        /// <param name="order">t_socket_order</param>
        /// <param name="enableRetry"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool OnWaitingForProduction(SocketOrder order, out bool enableRetry, out string msg)
        {
            // The base implementation changes nothing and reports success with no retry.
            enableRetry = false;
            msg = string.Empty;
            return true;
        }
        #endregion

        #region 手动生产

        /// <summary>
        /// Runs the waiting-for-production stage under a manual claim on the order number.
        /// </summary>
        public bool OnManualWaitingForProduction(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnWaitingForProduction(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }

        /// <summary>
        /// Runs the production stage under a manual claim on the order number; the retry flag is
        /// discarded.
        /// </summary>
        public bool OnManualProduction(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnProduction(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }
        #endregion

        #region 等配送

        /// <summary>
        /// Must invoke after received order
        /// </summary>
        /// <param name="order">t_socket_order</param>
        /// <param name="enableRetry"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public virtual bool OnWaitingForDispatch(SocketOrder order, out bool enableRetry, out string msg)
        {
            // The base implementation changes nothing and reports success with no retry.
            enableRetry = false;
            msg = string.Empty;
            return true;
        }
        #endregion

        #region 手动配送

        /// <summary>
        /// Runs the dispatched stage under a manual claim on the order number.
        /// </summary>
        public bool OnManualDispatched(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnDispatched(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }

        /// <summary>
        /// Runs the dispatch stage under a manual claim on the order number.
        /// </summary>
        public bool OnManualDispatch(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnDispatch(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }

        /// <summary>
        /// Runs the waiting-for-dispatch stage under a manual claim on the order number.
        /// </summary>
        public bool OnManualWaitingForDispatch(SocketOrder order, out string msg)
        {
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                return OnWaitingForDispatch(order, out enableRetry, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }
        #endregion

        #region 收银

        /// <summary>
        /// Builds a cashier ticket from the order, its queried info and the payments. A build
        /// failure returns the builder's message.
        /// </summary>
        private bool PaidOrderCash(SocketOrder order, QueryProductOrderInfo socketOrderInfo, IEnumerable<TicketPayment> ticketPayments, out string msg)
        {
            TicketBuilderForProductOrder builder = new TicketBuilderForProductOrder();
            if (!builder.Build(order, socketOrderInfo, ticketPayments, out msg))
            {            
                return false;
            }

            Ticket ticket = builder.Ticket;

            return false;
        }

        /// <summary>
        /// Must invoke after received order
        /// </summary>
        /// <param name="order">t_socket_order</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool OnManualCash(SocketOrder order, out string msg)
        {
            // The retry flag and retry interval from OnCash are discarded, because a manual action
            // is not re-queued.
            try
            {
                if (!VerifyInManualAction(order, out msg))
                {
                    return false;
                }

                bool enableRetry;
                TimeSpan retryInterval;
                return OnCash(order, out enableRetry, out retryInterval, out msg);
            }
            finally
            {
                lock (nextOrderAsyncState)
                {
                    webOrderNoInManualOperate = string.Empty;
                }
            }
        }
        #endregion

        #region 自动模式下收银
        /// <summary>
        /// Process socket order, and must invoke after received order
        /// </summary>
        /// <param name="order"></param>
        /// <param name="enableRetry"></param>
        /// <param name="retryInterval"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        protected virtual bool OnAutoFlowCash(SocketOrder order, out bool enableRetry, out TimeSpan retryInterval, out string msg)
        {
            // Assigned first so that every early return below reports a zero interval.
            retryInterval = TimeSpan.Zero;

            // Auto cashiering runs only when the setting equals "1". Otherwise there is no retry.
            var onSetting = settingRepository.EqualsValue(SystemSettingKey.WebOrderAutoCashier, "1");
            if (!onSetting)
            {
                enableRetry = false;
                msg ="未开启自动收银！";
                return false;
            }

            // An order with no sign of payment is not cashiered automatically, and it is not
            // queued for retry either.
            if (!IsPrePayment(order))
            {
                enableRetry = false;
                msg = "未完成支付！";
                return false;
            }

            return OnCash(order, out enableRetry, out retryInterval, out msg);
        }

        private bool IsPrePayment(SocketOrder order)
        {
            // Any one of these marks the order as paid: PayType 2, at least one pay info entry, or
            // a non-empty PaymentMethod.
            if (order.PayType == 2) return true;
            if (order.OrderPayinfos != null && order.OrderPayinfos.Count > 0) return true;
            if (!string.IsNullOrEmpty(order.PaymentMethod)) return true;
            return false;
        }
        #endregion

        /// <summary>
        /// 根据当前状态进行下一步骤，该接口主要提供给后台自动处理流程
        /// </summary>
        /// <param name="order"></param>
        /// <param name="enableRetry"></param>
        /// <param name="retryInterval"></param>
        /// <param name="msg"></param>
        public bool NextAutoFlowStep(SocketOrder order, out bool enableRetry, out TimeSpan retryInterval, out string msg)
        {
            // The state blocks below are checked in sequence, not as alternatives, so one call can
            // move an order through several stages. The first failing stage returns false and, if
            // it allows a retry, queues the order.
            try
            {
                retryInterval = TimeSpan.Zero;

                // Checked before VerifyInAutoFlow, which reads OrderNO without a null check.
                if (order == null)
                {
                    msg = "Order is null";
                    enableRetry = false;
                    return false;
                }

                // If a manual action holds this order, the auto flow backs off and queues the
                // order to be tried again in two minutes.
                if (!VerifyInAutoFlow(order, out msg))
                {
                    enableRetry = true;
                    retryInterval = new TimeSpan(0, 2, 0);
                    AddRetryOrder(order, retryInterval);
                    return false;
                }

                //已作废
                if (order.State == 3)
                {
                    // A voided order stops here without retry. The finally block still releases
                    // the auto-flow claim.
                    msg ="订单已作废！";
                    enableRetry = false;
                    return false;
                }

                //已接单
                if (order.State == 1)
                {
                    // With the base OnReceivedOrder, success sets State to 8, so the production
                    // block below runs in the same call.
                    if (!OnAutoFlowReceivedOrder(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            // retryInterval is still zero here, so the order is queued with a zero
                            // interval.
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }
                }

                //待生产、生产中
                if (order.State == 5 ||
                    order.State == 8)
                {
                    // Stage order: waiting for production, production, waiting for dispatch,
                    // dispatch, dispatched. Each later stage runs only if the earlier one
                    // succeeds.
                    if (!OnAutoFlowWaitingForProduction(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }

                    if (!OnAutoFlowProduction(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }

                    if (!OnAutoFlowWaitingForDispatch(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }

                    if (!OnAutoFlowDispatch(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }


                    if (!OnAutoFlowDispatched(order, out enableRetry, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }
                }

                //已完成、已收银
                if (order.State == 2 ||
                    order.State == 9)
                {
                    // Reached when the order starts in State 2 or 9, or when the earlier stages
                    // leave it in one of them.
                    if (!OnAutoFlowCash(order, out enableRetry, out retryInterval, out msg))
                    {
                        if (enableRetry)
                        {
                            AddRetryOrder(order, retryInterval);
                        }
                        return false;
                    }
                }

                // Also reached when State matches none of the blocks; in that case the call
                // succeeds without doing anything.
                enableRetry = false;
                msg = string.Empty;

                return true;
            }
            finally
            {
                // Releases the auto-flow claim on every exit, including the null-order and voided
                // cases.
                lock (nextOrderAsyncState)
                {
                    webOrderNoInAutoFlow = string.Empty;
                }
            }
        }

        /// <summary>
        /// Adds or refreshes the retry entry for the order number. For example, a first failure
        /// stores RetryTimes 0; a second failure on the same order sets RetryTimes 1 and overwrites
        /// NextInterval.
        /// </summary>
        private void AddRetryOrder(SocketOrder order, TimeSpan retryInterval)
        {
            lock (retryOrdersAsyncState)
            {
                //查找当前单据是否已存在
                ProductOrderRetryItem retryItem = retryOrders.FirstOrDefault(o =>
                    o.OrderNO == order.OrderNO);

                if (retryItem == null) //不存在时加入队列
                {
                    retryItem = new ProductOrderRetryItem
                    {
                        OrderNO = order.OrderNO,
                        NextInterval = retryInterval,
                        RetryTimes = 0
                    };
                    retryOrders.Add(retryItem);
                }
                else
                {
                    retryItem.RetryTimes++;
                    retryItem.NextInterval = retryInterval;
                }
            }
        }


        /// <summary>
        /// Looks up the stored status row by the order's number.
        /// </summary>
        private ProductOrderStatus GetProductOrderStatus(SocketOrder order)
        {
            return productOrderRepository.GetProductOrderStatusByProductOrderNo(order.OrderNO);
        }

        private void UpdateProductOrderStatus(SocketOrder order, ProductOrderStatus productOrderStatus)
        {
            // Acts as an upsert keyed by order number: insert on first receipt, modify afterwards.
            if (!productOrderRepository.IsExist(order.OrderNO))
            {
                productOrderRepository.Add(productOrderStatus);
            }
            else
            {
                productOrderRepository.ModifyStatusByProductOrderUid(productOrderStatus);
            }

            // Pushes the in-memory order.State, so callers must set State before calling this
            // method.
            SocketManager.ModifySocketOrderState(order.OrderNO, order.State);
        }

        internal static ProductOrderService GetService(SocketOrder order)
        {
            return null;
        }
    }
}
