/*
 * Declares lookups of related stores as BrotherUser collections: transfer stores by order type,
 * chain stores, all brothers, parents with brothers and children, and transfer warehouses, plus
 * the user ids that share customers.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IBrotherUserServices : IBaseServices
    {
        IEnumerable<BrotherUser> QueryTransferStore(int transferOrderType);
        List<BrotherUser> GetChainStore();
        IEnumerable<BrotherUser> QueryAllBrotherUsers();
        IEnumerable<BrotherUser> QueryParentAndBrothersAndChildrenUsers();
        IEnumerable<string> QueryCustomerShareUserIds();

        /// <summary>
        /// 查询可调拨仓库列表 
        /// </summary>
        IEnumerable<BrotherUser> QueryTransferWarehourse();
    }
}
