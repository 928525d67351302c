/*
 * Keeps one last customer that can be read, added and cleared. It also reads customer categories,
 * their discounts, user customer attributes and the deposit rule, and it takes part in ICacheable.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ICutsomerRepository : ICacheable
    {
        Customer GetLastCustomer();

        /// <summary>
        /// 添加会员
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        bool AddLastCustomer(Customer c);

        /// <summary>
        /// 清除之前的会员
        /// </summary>
        /// <returns></returns>
        bool ClearLastCustomer();

        List<CustomerCategory> GetCustomerCategorys();

        IEnumerable<decimal> GetCustomerCategoryDiscounts();

        UserCustomerAttribute GetUserCustomerAttributeByAttributeKey(string attributeKey);

        List<UserCustomerAttribute> GetAllUserCustomerAttributes();

        /// <summary>
        /// The return is nullable, so callers must handle getting no deposit rule value.
        /// </summary>
        decimal? GetCustomerDepositRule();
    }
}
