/*
 * Carries one workflow step: the web order number, its order, and the action name the executor
 * maps to a service call.
 */
namespace PeltaLin.Domain.Objects
{
    public class ProductOrderStep
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string WebOrderNo
        {
            get;
            set;
        }

        public SocketOrder Order
        {
            get;
            set;
        }

        /// <summary>
        /// 步骤行为
        /// </summary>
        public string StepAction
        {
            get;
            set;
        }
    }
}
