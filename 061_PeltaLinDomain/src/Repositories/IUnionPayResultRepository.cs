/*
 * Records payment device results, either as UnionPay results or as generic device results. Reads
 * them back by order id and deletes overdue entries.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IUnionPayResultRepository
    {
        bool Add(UnionPayResult unionPayResult);

        bool Add(PayDeviceResult payDeviceResult);

        IEnumerable<PayDeviceResult> GetPayDeviceResults(long orderUId);

        bool DeleteOverdue();

        /// <summary>
        /// Returns a single success result, while the next method returns every success result for
        /// the order id.
        /// </summary>
        UnionPayResult GetUnionPaySuccessResultByOrderId(string orderUId);

        IEnumerable<UnionPayResult> GetUnionPaySuccessResultsByOrderId(string orderUId);
    }
}
