using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public partial interface IProduceServices
    {
        /// <summary>
        /// Submits one production (finished product and the materials used) to the store server.
        /// </summary>
        bool SubmitProductionProduct(ProductionProductProduceRequestModel request, out string msg);
    }
}
