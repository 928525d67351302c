/*
 * Base for partial-refund channels, which split each refund into a planning step and an execution
 * step. CanExecute validates the context and request, requires PartialRefund mode, and returns
 * false when there are no refundable payments, before deferring to CanExecuteCore.
 * GeneratePendingRefundPayment and Execute each rerun CanExecute and throw if it fails, then call
 * the subclass's core method; Execute also makes sure request.Payments exists. Pending records
 * written during planning are stored on the context, where the device channel's execution reads
 * them.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 部分退款渠道的基类
    /// </summary>
    internal abstract class TicketPartialRefundChannelBase : ITicketPartialRefundChannel
    {
        #region private method

        /// <summary>
        /// 当前渠道是否可以退款
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected abstract bool CanExecuteCore(TicketPartialRefundContext context);

        /// <summary>
        /// 生成临时记录（target：context.MakeAsPendingRefundPayment）
        /// </summary>
        /// <param name="context"></param>
        protected abstract void GeneratePendingRefundPaymentCore(TicketPartialRefundContext context);

        /// <summary>
        /// 执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected abstract bool ExecuteCore(TicketPartialRefundContext context, out string message);
        #endregion

        #region ITicketPartialRefundChannel members

        /// <summary>
        /// 退款渠道是否能够执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool CanExecute(TicketPartialRefundContext context)
        {
            #region check

            // Structural problems throw ArgumentException; only an empty refundable-payment list
            // makes this method return false.
            if (context == null)
            {
                throw new ArgumentException();
            }

            var request = context.Request;

            if (request == null)
            {
                throw new ArgumentException();
            }

            if (request.TicketSource == null)
            {
                throw new ArgumentException();
            }

            if (request.TicketSourceItems == null)
            {
                throw new ArgumentException();
            }

            if (request.TicketSourcePayments == null || !request.TicketSourcePayments.Any())
            {
                throw new ArgumentException();
            }

            #region check: TicketRefundServiceMode = TicketRefundServiceMode.PartialRefund时：context.RefundablePayments 不能为空

            // PartialRefund is the only accepted mode; any other mode throws
            // InvalidOperationException rather than returning false.
            if (request.Mode == TicketRefundServiceMode.PartialRefund)
            {
                // With no refundable payments no channel can claim money, so every subclass
                // reports false here without needing its own check.
                if (context.RefundablePayments == null || !context.RefundablePayments.Any())
                {
                    return false;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
            #endregion
            #endregion

            return CanExecuteCore(context);
        }

        /// <summary>
        /// 生成临时记录
        /// </summary>
        /// <param name="context"></param>
        public void GeneratePendingRefundPayment(TicketPartialRefundContext context)
        {
            #region check

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Throws rather than skipping, so callers should test CanExecute first when a channel
            // may not apply.
            if (!CanExecute(context))
            {
                throw new InvalidOperationException();
            }

            if (context.Request == null)
            {
                throw new ArgumentException("context");
            }

            #endregion

            // Core implementations add records through context.MakeAsPendingRefundPayment, which
            // lowers NeedRefundAmount, so channels planned on the same context see what earlier
            // ones left owing.
            GeneratePendingRefundPaymentCore(context);
        }

        /// <summary>
        /// 执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Execute(TicketPartialRefundContext context, out string message)
        {
            #region check

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (!CanExecute(context))
            {
                throw new InvalidOperationException();
            }
            
            var request = context.Request;

            if (request == null)
            {
                throw new ArgumentException("context");
            }

            //  初始化TicketPayments
            request.Payments = request.Payments ?? new System.Collections.Generic.List<TicketPayment>();

            #endregion

            // Payments was replaced with a new list if it was null, so ExecuteCore can add to it.
            return ExecuteCore(context, out message);
        }
        #endregion
    }
}
