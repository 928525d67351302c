/*
 * Runs an order's workflow steps by action name through IProductOrderService and persists each
 * step's result. AutoPerform keeps asking for the order's next step and performs it until none
 * remains or one fails, while ManualPerformStep runs one given step and marks its result as
 * manual. Both remember the order number, and GetProcessingOrderNo reports it to the processor,
 * which refuses to queue that number again.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;

namespace PeltaLin.Domain.Objects
{

    public partial class ProductOrderExecutor : IProductOrderExecutor
    {
        protected readonly IProductOrderService orderService;
        private string orderNo;

        public ProductOrderExecutor()
        {
            this.orderService = InstanceFactory.Current.GetInstance<IProductOrderService>();
        }

        /// <summary>
        /// 自动执行一轮订单流程
        /// </summary>
        /// <param name="webOrderNo"></param>
        /// <returns></returns>
        public ProductOrderStepResult AutoPerform(string webOrderNo)
        {
            this.orderNo = webOrderNo;

            ProductOrderStepResult result = null;
            ProductOrderStep step;
            // The loop ends when GetStep returns null or after the first failed result; the method
            // returns the last result, or null if the order had no step.
            while ((step = this.GetStep(webOrderNo)) != null)
            {
                result = this.PerformStep(step);

                // Every result, failed or not, is stored before the success check.
                this.AddStepResult(result);

                if (!result.IsSuccess)
                {
                    break;
                }
            }
            return result;
        }

        private void AddStepResult(ProductOrderStepResult result)
        {
            var orderStepRepo = InstanceFactory.Current
                .GetInstance<IProductOrderStepResultRepository>();
            orderStepRepo.Add(result);
        }

        /// <summary>
        /// 获取正在处理的订单号
        /// </summary>
        /// <returns></returns>
        public string GetProcessingOrderNo()
        {
            return orderNo;
        }

        public virtual ProductOrderStepResult ManualPerformStep(ProductOrderStep productOrderStep)
        {
            this.orderNo = productOrderStep.WebOrderNo;

            var result = this.PerformStep(productOrderStep);

            // Set before storing, so the saved row shows the step was client-initiated.
            result.ManualExecute = true;

            this.AddStepResult(result);

            return result;
        }

        protected virtual ProductOrderStepResult PerformStep(ProductOrderStep step)
        {
            switch (step.StepAction)
            {
                case "OnReceivedOrder":
                    return this.orderService.OnReceivedOrder(step);
                case "OnWaitingForProduction":
                    return this.orderService.OnWaitingForProduction(step);
                case "OnProduction":
                    return this.orderService.OnProduction(step);
                case "OnProduced":
                    return this.orderService.OnProduced(step);
                case "OnWaitingForDispatch":
                    return this.orderService.OnWaitingForDispatch(step);
                case "OnDispatch":
                    return this.orderService.OnDispatch(step);
                case "OnDispatched":
                    return this.orderService.OnDispatched(step);
                case "OnComplete":
                    return this.orderService.OnComplete(step);
                default:
                    // An unrecognized or null StepAction is treated as OnReceivedOrder.
                    return this.orderService.OnReceivedOrder(step);
            }
        }
    }
}
