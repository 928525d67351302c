/*
 * Keeps packing records for socket orders: adding one record or a set of them inside a caller's
 * SQLite unit of work, deleting by product order or by id, updating refund quantity, and listing
 * by order number.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface ISocketOrderPackageRepository
    {
        bool AddSocketOrderPackage(SocketOrderPackage socketOrderPackage);

        /// <summary>
        /// The product order id is passed apart from the packages, so the whole batch is written
        /// against that one order.
        /// </summary>
        void AddSocketOrderPackages(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderPackage> socketOrderPackages, long productOrderId);

        bool DelSocketOrderPackages(long productOrderId);

        bool DelSocketOrderPackageById(long id);

        /// <summary>
        /// 根据id更新退款数量
        /// </summary>
        /// <param name="id"></param>
        /// <param name="refundQuantity"></param>
        /// <returns></returns>
        bool UpdateSocketOrderPackageRefundQuantity(long id, decimal refundQuantity);

        /// <summary>
        /// 根据 订单号 查询打包列表
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        IEnumerable<SocketOrderPackage> GetSocketOrderPackageList(string orderNo);
    }
}
