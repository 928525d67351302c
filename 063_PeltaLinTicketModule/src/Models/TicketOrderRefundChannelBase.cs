/*
 * Base for whole-order refund channels. CanExecute validates the context and request and then
 * defers to the subclass's CanExecuteCore. Execute runs the same check again, makes sure
 * request.Payments is a list, and then calls ExecuteCore. Subclasses supply only the two core
 * methods, and callers go through the public pair.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    /// <summary>
    /// 整单退款渠道的基类
    /// </summary>
    internal abstract class TicketOrderRefundChannelBase : ITicketOrderRefundChannel
    {
        #region private method

        /// <summary>
        /// 当前渠道是否可以退款
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected abstract bool CanExecuteCore(TicketOrderRefundContext context);

        /// <summary>
        /// 执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected abstract bool ExecuteCore(TicketOrderRefundContext context, out string message);
        #endregion

        #region ITicketOrderRefundChannel members

        /// <summary>
        /// 退款渠道是否能够执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool CanExecute(TicketOrderRefundContext context)
        {
            #region check

            if (context == null)
            {
                // A missing context, request, ticket source or item list, or a null or empty
                // payment list, raises ArgumentException rather than returning false, so these
                // count as caller errors and not as "channel not applicable".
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

            // Any mode other than RefundOrder is rejected, so partial-refund requests cannot reach
            // an order channel.
            if (request.Mode != TicketRefundServiceMode.RefundOrder)
            {
                throw new InvalidOperationException();
            }
            #endregion

            return CanExecuteCore(context);
        }

        /// <summary>
        /// 执行退款操作
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Execute(TicketOrderRefundContext context, out string message)
        {
            #region check

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Repeats the CanExecute validation, so calling Execute for a channel that does not
            // apply throws instead of returning false with a message.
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

            // Payments was created above if it was null, so ExecuteCore can add to it without a
            // null check.
            return ExecuteCore(context, out message);
        }
        #endregion
    }
}
