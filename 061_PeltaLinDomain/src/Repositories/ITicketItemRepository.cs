using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Ticket item updates. Both update methods take dictionaries keyed by uid, so one call covers
    /// many items.
    /// </summary>
    public interface ITicketItemRepository
    {
        /// <summary>
        /// 更新已点份数（商品uid作为key, 已点数量作为value)
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        bool UpdateTicketItemDepositQuantity(Dictionary<long, decimal> dic);

        /// <summary>
        /// 退款 barcode是否被购买过
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="day">前几天</param>
        /// <returns></returns>
        bool ExistTicketItem(string barcode, int day);

        /// <summary>
        /// 更新收银单菜品制作状态
        /// </summary>
        /// <param name="dic">子项菜品uid作为key, 收银保存菜品制作状态作为value</param>
        /// <returns></returns>
        bool UpdateTicketItemDishesStatus(Dictionary<long, DishesStatus> dic);
    }
}
