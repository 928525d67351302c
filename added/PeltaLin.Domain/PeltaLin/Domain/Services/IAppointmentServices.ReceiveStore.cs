using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public partial interface IAppointmentServices
    {
        /// <summary>
        /// The receiving stores (production departments) configured for a store's cake orders;
        /// null with errMsg when the call fails (ProductOrderProductionDepartmentHelper).
        /// </summary>
        ProductionReceiveStoreConfigDTO GetReceiveStoreConfig(int storeId, out string errMsg);
    }
}
