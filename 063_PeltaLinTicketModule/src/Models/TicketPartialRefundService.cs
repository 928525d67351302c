/*
 * Drives a partial refund through two fixed lists: product conditions checked by
 * CheckReturnProducts, and refund channels walked in a set order by the generate and local-refund
 * methods. GeneratePendingRefundPayment resets the context and runs PrecheckRefund, then lets each
 * channel whose CanExecute accepts the context add its pending payments.
 * GeneratePendingRefundPaymentInfo does the same walk without the reset or precheck. LocalRefund
 * executes the accepting channels in order and stops at the first failure, and CheckTicketSource
 * loads the source ticket, items and payments from the ticket repository when the request lacks
 * them.
 */
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 部分退货服务
    /// </summary>
    internal class TicketPartialRefundService : TicketRefundService
    {
        /// <summary>
        /// 退货商品条件判断
        /// </summary>
        /// <param name="allTicketItems">所有的订单商品</param>
        /// <param name="returnProducts">要退的商品</param>
        /// <param name="message">条件判断不过的提示信息</param>
        /// <returns>退货商品条件判断结果</returns>
        public bool CheckReturnProducts(IEnumerable<TicketItem> allTicketItems, IEnumerable<ReturnProductInfo> returnProducts, out string message)
        {
            message = "";
            // Conditions run in list order, and the first false result returns at once with that
            // condition's message; a null entry is skipped.
            foreach (var condition in this.GetReturnPartialProductConditions())
            {
                if (condition != null)
                {
                    if (!condition.Check(allTicketItems, returnProducts, out message))
                    {
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// 获取部分退货商品条件
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IReturnPartialProductCondition> GetReturnPartialProductConditions()
        {
            // A new list is built on every call, so no condition instance is shared between
            // checks.
            return new List<IReturnPartialProductCondition>()
            {
                new DefaultReturnPartialProductCondition(),
            };
        }


        /// <summary>
        /// 产生退货上下文
        /// </summary>
        /// <param name="context">退货上下文</param>
        /// <param name="message">退货失败失败消息</param>
        /// <returns>产生成功与否</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool GeneratePendingRefundPayment(TicketPartialRefundContext context, out string message)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            message = "";
            // Reset runs before the precheck, so the context is reset even when the precheck
            // fails.
            context.Reset();

            if (this.PrecheckRefund(context.Request, out message) == false)
            {
                return false;
            }

            // Every accepting channel runs, not only the first, so several channels can add
            // pending payments to the same context.
            foreach (var channel in this.GetRefundChannels())
            {
                if (channel.CanExecute(context))
                {
                    channel.GeneratePendingRefundPayment(context);
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the channels like GeneratePendingRefundPayment but with no reset and no precheck,
        /// so the context keeps whatever it already holds.
        /// </summary>
        public void GeneratePendingRefundPaymentInfo(TicketPartialRefundContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            foreach (var channel in this.GetRefundChannels())
            {
                if (channel.CanExecute(context))
                {
                    channel.GeneratePendingRefundPayment(context);
                }
            }
        }

        /// <summary>
        /// 本地退货
        /// </summary>
        /// <param name="context">退货上下文</param>
        /// <param name="message">退货失败失败消息</param>
        /// <returns>本地退货成功与否</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public bool LocalRefund(TicketPartialRefundContext context, out string message)
        {
            message = "";
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Channels run in GetRefundChannels order; when one fails, the channels after it never
            // execute and its message is returned.
            foreach (var channel in this.GetRefundChannels())
            {
                if (channel.CanExecute(context) && channel.Execute(context, out message) == false)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 获取部分退货渠道
        /// </summary>
        /// <returns>部分退货渠道</returns>
        private IEnumerable<ITicketPartialRefundChannel> GetRefundChannels()
        {
            // This order is the order of generation and execution, so moving a channel changes
            // which one acts first on the same context.
            return new List<ITicketPartialRefundChannel>()
            {
                new ZeroYuanPartialRefundChannelcs(),
                new PassPaymentPartialRefundChannel(),
                new OnlinePartialRefundChannel(),
                new PosDevicePaymentPartialRefundChannel(),
                new LocalPaymentPartialRefundChannel(),
                new CouponPartialRefundChannel()
            };
        }


        /// <summary>
        /// 校验单据基本信息是否完整
        /// </summary>
        /// <param name="data">要退的单据</param>
        /// <param name="message">单据基本信息问题提示</param>
        /// <returns>单据基本信息是否完整</returns>
        private bool CheckTicketSource(TicketRefundServiceRequestModel data, out string message)
        {
            message = "";
            // Fails when there is no request, or when there is neither a source ticket nor a
            // non-zero source UId to load one by.
            if (data == null || (data.TicketSource == null && data.TicketSourceUid == 0))
            {
                message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                return false;
            }

            if (data.TicketSource == null)
            {
                var ticketRep = ObjectsContainer.GetObject<ITicketRepository>();
                // 仅用于兼容云端下发退货请求时未将完整单据源信息下发的情况
                data.TicketSource = ticketRep.GetByTicketUid(data.TicketSourceUid);
                if (data.TicketSource == null)
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据数据不正常！");
                    return false;
                }
            }

            // The UId is copied back from the ticket so the item and payment lookups below use the
            // loaded ticket's key.
            data.TicketSourceUid = data.TicketSource.UId;

            // Items and payments are loaded only when null. A supplied empty list is kept as it
            // is, while an empty list from the repository fails.
            if (data.TicketSourceItems == null)
            {
                var ticketRep = ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSourceItems = ticketRep.GetTicketItemByTicketId(data.TicketSourceUid);
                if (data.TicketSourceItems == null || !data.TicketSourceItems.Any())
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据明细信息缺失！");
                    return false;
                }
            }

            if (data.TicketSourcePayments == null)
            {
                var ticketRep = ObjectsContainer.GetObject<ITicketRepository>();
                data.TicketSourcePayments = ticketRep.GetTicketPaymentByTicketId(data.TicketSourceUid);
                if (data.TicketSourcePayments == null || !data.TicketSourcePayments.Any())
                {
                    message = "Key_Refund_Ticket_Source_Error".Localize("Full", "退货源单据支付信息缺失！");
                    return false;
                }
            }

            return true;
        }
    }
}
