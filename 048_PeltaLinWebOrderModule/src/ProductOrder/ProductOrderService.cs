/*
 * Handles a received product order step: the step is validated first, then the server is told the
 * web order arrived, and the outcome is returned as a step result. A failed notification is marked
 * retryable, while a failed validation is not.
 */
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderModule.ProductOrder
{
    public partial class ProductOrderService : IProductOrderService
    {

        public ProductOrderStepResult OnReceivedOrder(ProductOrderStep step)
        {
            ProductOrderStepResult res = null;
            // A validation failure returns the checker's own result, with IsSuccess false and
            // EnableRetry never set.
            if (!CheckProductOrderStep(step, out res))
            {
                return res;
            }
            ProductOrderStepResult result = new ProductOrderStepResult();
            IProductOrderServices productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            // 通知服务端，收到了自营网单
            string productOrderNo = string.Empty;
            string message = string.Empty;
            // The returned order number is not used; only the success flag and the message shape
            // the result.
            if (productOrderServices.OrderReceived(step.WebOrderNo, out productOrderNo,out message))
            {
                result.IsSuccess = true;
            }
            else
            {
                result.EnableRetry = true;
                result.IsSuccess = false;
                result.Message = message;
            }
            return result;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: missing step, empty StepAction,
        /// missing Order or WebOrderNo, then missing or empty orderItems. Each failure sets its own
        /// localized message.
        /// </summary>
        private bool CheckProductOrderStep(ProductOrderStep step, out ProductOrderStepResult result)
        {
            result = new ProductOrderStepResult();
            if (step == null)
            {
                result.IsSuccess = false;
                result.Message = "网单请求数据异常，请确认！".Localize();
                return false;
            }
            if (string.IsNullOrEmpty(step.StepAction))
            {
                result.IsSuccess = false;
                result.Message = "网单执行请求类型异常，请确认！".Localize();
                return false;
            }
            if (step.Order == null || string.IsNullOrEmpty(step.WebOrderNo))
            {
                result.IsSuccess = false;
                result.Message = "网单数据异常，请确认！".Localize();
                return false;
            }
            if (step.Order.orderItems == null || step.Order.orderItems.Count == 0)
            {
                result.IsSuccess = false;
                result.Message = "网单商品数据异常，请确认！".Localize();
                return false;
            }
            return true;
        }
    }
}
