using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 顾客表
    /// </summary>
    public interface ICutsomerRepository
    {
        /// <summary>
        ///获取客户
        /// </summary>
        /// <returns></returns>
        Customer GetLastCustomer();

        /// <summary>
        /// 添加客户
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        bool AddLastCustomer(Customer c);

        /// <summary>
        /// Removes the stored last customer, so GetLastCustomer then has nothing to return.
        /// </summary>
        bool ClearLastCustomer();
    }
}
