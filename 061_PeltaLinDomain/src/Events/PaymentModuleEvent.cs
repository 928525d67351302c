/*
 * Asks the payment module to perform an action through a lazily created shared event; the args
 * carry that action.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class PaymentModuleEvent : BaseEvent<PaymentModuleArgs>
    {
        private static PaymentModuleEvent current;
        public static PaymentModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new PaymentModuleEvent();
                return current;
            }
        }
    }

    public class PaymentModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        /// <summary>
        /// The action must be supplied at construction, but its public setter still allows it to be
        /// replaced later.
        /// </summary>
        public PaymentModuleArgs(PaymentModuleEventAction eventAction)
        {
            EventAction = eventAction;
        }
        #endregion - Constructor -
        /// <summary>
        /// 行为参数
        /// </summary>
        public PaymentModuleEventAction EventAction { get; set; }
    }
}
