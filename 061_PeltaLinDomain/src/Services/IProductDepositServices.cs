using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// CountDepositQuantity maps each product uid to its quantity held on deposit.
    /// </summary>
    public interface IProductDepositServices : IBaseServices
    {
        /// <summary>
        /// 统计商品押金数量
        /// </summary>
        /// <returns></returns>
        Dictionary<long, decimal> CountDepositQuantity();
        /// <summary>
        /// 查询会员的商品押金
        /// </summary>
        /// <param name="customerProductDepositRequest"></param>
        /// <returns></returns>
        List<CustomerProductDepositItem> QueryCustomerDeposit(QueryCustomerProductDepositRequest customerProductDepositRequest);

        /// <summary>
        /// 查询会员的商品押金
        /// </summary>
        /// <param name="queryCustomerDepositByTicketCustomerUidRequest"></param>
        /// <returns></returns>
        List<CustomerProductDepositItem> QueryCustomerDeposit(QueryCustomerDepositByTicketCustomerUidRequest queryCustomerDepositByTicketCustomerUidRequest);

        /// <summary>
        /// 新增增会员商品押金
        /// </summary>
        /// <returns></returns>
        bool AddDeposit(AddDepositRequest addDepositRequest);

        /// <summary>
        /// 取出商品押金支持总部
        /// </summary>
        /// <param name="takeDepositRequest"></param>
        /// <returns></returns>
        bool TakeDepositSupportFromChainStore(TakeDepositRequest takeDepositRequest,out string msg);

        /// <summary>
        /// 兑换商品押金
        /// </summary>
        /// <param name="exchangeDepositRequest"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ExchangeDeposit(ExchangeDepositRequest exchangeDepositRequest, out string msg);
    }
}
