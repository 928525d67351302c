using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Product data as used by printing and stock. Printer lookups return Uids as a string or a
    /// string array, not as objects.
    /// </summary>
    public interface ICateRepository
    {
        string GetLabelPrinterUids(long productUid);

        string[] GetPrinterByProductUId(long productUid);

        /// <summary>
        /// 获取商品信息
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        Cate GetCateByProductUId(long productUid);
        /// <summary>
        /// 获取商品信息
        /// </summary>
        /// <param name="productUids"></param>
        /// <returns></returns>
        IEnumerable<Cate> GetCateByProductUIds(params long[] productUids);

        /// <summary>
        /// Writes the sell-off fields for several products at once.
        /// </summary>
        bool UpdateSellOffInfo(IEnumerable<Cate> items);

        /// <summary>
        /// 更新估算库存
        /// </summary>
        /// <param name="tran"></param>
        /// <param name="ticket"></param>
        /// <param name="ticketItems"></param>
        /// <returns></returns>
        bool UpdateEstimateStock(TransactionWrapper tran, Ticket ticket, IEnumerable<TicketItem> ticketItems);

        /// <summary>
        /// 更新估算库存
        /// </summary>
        /// <param name="ticket"></param>
        /// <param name="ticketItems"></param>
        /// <returns></returns>
        bool UpdateEstimateStock(Ticket ticket, IEnumerable<TicketItem> ticketItems);

        /// <summary>
        /// 获取所有商品信息
        /// </summary>
        /// <returns></returns>
        List<Cate> GetAllCate();
    }
}
