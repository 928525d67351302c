/*
 * Declares storage for gift package sale records: adding one, and listing those for a cashier uid
 * within a time range.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 礼包销售明细
    /// </summary>
    public interface IGiftPackageSaleRepository
    {
        bool AddGiftPackageSale(GiftPackageSale model);

        List<GiftPackageSale> GetGiftPackageSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime);

        /// <summary>
        /// Runs the same range query as the method above, narrowed further by a pay method string.
        /// </summary>
        List<GiftPackageSale> GetGiftPackageSaleListByPayMethod(long cashierUId, DateTime begingDateTime, DateTime endDateTime,string paymethod);
    }
}
