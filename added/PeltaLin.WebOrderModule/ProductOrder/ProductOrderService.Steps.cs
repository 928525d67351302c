using PeltaLin.Domain.Objects;

namespace PeltaLin.WebOrderModule.ProductOrder
{
    /// <summary>
    /// The stages after receipt. A self-run web order has nothing to do at the till in these stages
    /// (like the default stages of the till's own product-order service): each checks the step as
    /// OnReceivedOrder does and succeeds, and a step that fails the check is not retried.
    /// </summary>
    public partial class ProductOrderService
    {
        public ProductOrderStepResult OnWaitingForProduction(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnProduction(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnProduced(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnWaitingForDispatch(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnDispatch(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnDispatched(ProductOrderStep step)
        {
            return PassStep(step);
        }

        public ProductOrderStepResult OnComplete(ProductOrderStep step)
        {
            return PassStep(step);
        }

        private ProductOrderStepResult PassStep(ProductOrderStep step)
        {
            ProductOrderStepResult result;
            if (!CheckProductOrderStep(step, out result))
            {
                return result;
            }
            result.IsSuccess = true;
            return result;
        }
    }
}
