using PeltaLin.Core;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The step order of an automatic run (AutoPerform): receipt, waiting for production, production,
    /// produced, waiting for dispatch, dispatch, dispatched, complete. Each call gives the next stage
    /// of the order after the one this executor last gave for it (the order read from the till's
    /// web orders), and null once it is complete or the till does not hold the order.
    /// </summary>
    public partial class ProductOrderExecutor
    {
        private static readonly string[] StepActions =
        {
            "OnReceivedOrder", "OnWaitingForProduction", "OnProduction", "OnProduced",
            "OnWaitingForDispatch", "OnDispatch", "OnDispatched", "OnComplete"
        };

        private string stepOrderNo;
        private int nextStepIndex;

        protected virtual ProductOrderStep GetStep(string webOrderNo)
        {
            if (stepOrderNo != webOrderNo)
            {
                stepOrderNo = webOrderNo;
                nextStepIndex = 0;
            }
            if (nextStepIndex >= StepActions.Length)
            {
                return null;
            }
            var order = InstanceFactory.Current.GetInstance<IProductOrderRepository>().GetSocketOrderByWebOrderNo(webOrderNo);
            if (order == null)
            {
                return null;
            }
            return new ProductOrderStep { WebOrderNo = webOrderNo, Order = order, StepAction = StepActions[nextStepIndex++] };
        }
    }
}
