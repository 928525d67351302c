/*
 * Declares the batch recharge event, whose shared instance is created on the first read of
 * Current, and an argument type that adds no members to BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 批量充值
    /// </summary>

    public class BatchRechargeEvent : BaseEvent<BatchRechargeArgs>
    {
        private static BatchRechargeEvent current;

        public static BatchRechargeEvent Current
        {
            get
            {
                if (current == null)
                    current = new BatchRechargeEvent();

                return current;
            }
        }
    }

    public class BatchRechargeArgs : BaseWindowOwner
    {

    }

}
