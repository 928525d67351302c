/*
 * Saves gift package sales and lists them for a cashier over a time range.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IGiftPackageSaleRepository
    {
        /// <summary>
        /// 保存礼包销售
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool AddGiftPackageSale(GiftPackageSale model);

        List<GiftPackageSale> GetGiftPackageSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime);

        /// <summary>
        /// Runs the same range query as GetGiftPackageSaleList, further narrowed by a payment
        /// method string.
        /// </summary>
        List<GiftPackageSale> GetGiftPackageSaleListByPayMethod(long cashierUId, DateTime begingDateTime, DateTime endDateTime,string paymethod);

    }
}
