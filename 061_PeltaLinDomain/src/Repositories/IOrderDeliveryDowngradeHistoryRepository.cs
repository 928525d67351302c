/*
 * Adds, replaces, updates, deletes and prunes order delivery downgrade history items, and reads
 * one by order number.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IOrderDeliveryDowngradeHistoryRepository
    {
        bool Add(OrderDeliveryDowngradeHistoryItem item);

        /// <summary>
        /// 不能使用Replace, 会重置自增主键的值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        bool Replce(OrderDeliveryDowngradeHistoryItem item);
        bool Update(OrderDeliveryDowngradeHistoryItem item);

        /// <summary>
        /// 删除过期数据
        /// </summary>
        bool DeleteExpiredAndInvalidData(int day = 15);
        bool Delete(long uid);

        /// <summary>
        /// Looks an item up by its order number string, while Delete works on the numeric uid.
        /// </summary>
        OrderDeliveryDowngradeHistoryItem Get(string orderNo);
    }
}
