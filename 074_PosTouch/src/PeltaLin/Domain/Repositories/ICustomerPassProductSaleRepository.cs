/*
 * Declares storage for customer pass product sale records: adding one, and listing those for a
 * cashier uid within a time range and a pay method string.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 会员卡项销售明细
    /// </summary>
    public interface ICustomerPassProductSaleRepository
    {
        bool AddCustomerPassProductSale(CustomerPassProductSale model);

        List<CustomerPassProductSale> GetCustomerPassProductSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime,
            string payMethod);

    }
}
