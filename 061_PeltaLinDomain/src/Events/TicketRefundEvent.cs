/*
 * Declares the refund event for web orders and arguments that wrap a refund request model. The
 * event is created on the first read of Current and cached in a static field. The arguments take
 * their data only through the constructor, because the setter is private.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 网单退款事件
    /// </summary>
    public class TicketRefundEvent : BaseEvent<TicketRefundEventArgs>
    {
        /// <summary>
        /// 当前实例
        /// </summary>
        private static TicketRefundEvent _current;

        /// <summary>
        /// 当前实例
        /// </summary>
        public static TicketRefundEvent Current
        {
            get

            {
                if (_current == null)
                {
                    _current = new TicketRefundEvent();
                }
                return _current;
            }
        }
    }

    /// <summary>
    /// 网单退款事件参数
    /// </summary>
    public class TicketRefundEventArgs
    {
        /// <summary>
        /// 构建网单退款事件参数
        /// </summary>
        /// <param name="data"></param>
        public TicketRefundEventArgs(TicketRefundServiceRequestModel data)
        {
            // A null model is rejected here with an ArgumentException. Data is assigned only in
            // this constructor, so it is never null on an instance that was built.
            if (data == null)
            {
                throw new ArgumentException("data");
            }
            this.Data = data;
        }

        /// <summary>
        /// 订单数据
        /// </summary>
        public TicketRefundServiceRequestModel Data { get; private set; }
    }
}
