/*
 * Saves customer pass product sale records and lists them back per cashier.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICustomerPassProductSaleRepository
    {
        /// <summary>
        /// 保存会员计次卡的销售记录
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool AddCustomerPassProductSale(CustomerPassProductSale model);

        /// <summary>
        /// Returns one cashier's sales between the two times, narrowed by a payment method string.
        /// </summary>
        List<CustomerPassProductSale> GetCustomerPassProductSaleList(long cashierUId, DateTime begingDateTime, DateTime endDateTime,string payMethod);

    }
}
