using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// The per-product print, weighing and sell-off settings (table cate, one row per productUid),
    /// read as Cate.Create reads a row. Written from its callers: the weighing-barcode parsers ask
    /// for one product's row, the product lists (ProductRepository.SetEstimateStock) and the
    /// checkout for the rows of several products; the sell-off screens save the sell-off state
    /// (UpdateSellOffInfo); label printing asks for a product's label printers, the category
    /// selector for the products whose best-before is tracked. The remaining interface members are
    /// called by no built file.
    /// </summary>
    public class CateRepository : ICateRepository
    {
        public Cate GetCateByProductUId(long productUid)
        {
            return GetCateByProductUIds(productUid)?.FirstOrDefault();
        }

        public IEnumerable<Cate> GetCateByProductUIds(params long[] productUids)
        {
            var result = new List<Cate>();
            if (productUids == null || productUids.Length == 0)
            {
                return result;
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    var parameters = productUids.Distinct().Select((uid, i) => (DbParameter)new SQLiteParameter("@ProductUid" + i, uid));
                    result.AddRange(conn.GetDataTable("SELECT * FROM cate WHERE productUid IN (@uids)", new ArrayDbParameter("@uids", parameters)).ToObjects(Cate.Create));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"根据商品编号获取商品分类信息失败：{ex}");
            }
            return result;
        }

        /// <summary>
        /// The label printers set for the product (column labelPrinterUids of its cate row, as stored),
        /// or "" when none are set.
        /// </summary>
        public string GetLabelPrinterUids(long productUid)
        {
            return GetCateByProductUId(productUid)?.LabelPrinterUids ?? "";
        }

        public string[] GetPrinterByProductUId(long productUid)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// Saves the sell-off (沽清) state of each product, as the sell-off screens set it after the
        /// store server took it (053 ProductSellOffViewModel, SellOffHistoryViewModel, the restore of
        /// SellOffItemDetailViewModel): sellState 1 with the estimated stock left, or 0 (selling
        /// normally again); a product without a cate row gets one.
        /// </summary>
        public bool UpdateSellOffInfo(IEnumerable<Cate> items)
        {
            if (items == null)
            {
                return false;
            }
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    foreach (var item in items)
                    {
                        object estimateStock = item.EstimateStock.HasValue ? (object)item.EstimateStock.Value : DBNull.Value;
                        int changed = conn.ExecuteNonQuery("UPDATE cate SET sellState = @sellState, estimateStock = @estimateStock WHERE productUid = @productUid",
                            new SQLiteParameter("@sellState", item.SellSate), new SQLiteParameter("@estimateStock", estimateStock), new SQLiteParameter("@productUid", item.ProductUId));
                        if (changed == 0)
                        {
                            conn.ExecuteNonQuery("INSERT INTO cate (productUid, sellState, estimateStock) VALUES (@productUid, @sellState, @estimateStock)",
                                new SQLiteParameter("@productUid", item.ProductUId), new SQLiteParameter("@sellState", item.SellSate), new SQLiteParameter("@estimateStock", estimateStock));
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"保存商品沽清状态失败：{ex}");
                return false;
            }
        }

        public bool UpdateEstimateStock(TransactionWrapper tran, Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool UpdateEstimateStock(Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            throw new NotSupportedException("called by no built file");
        }

        /// <summary>
        /// Every product's settings row (the till's best-before nodes pick the products tracked).
        /// </summary>
        public List<Cate> GetAllCate()
        {
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.PosDb))
                {
                    return conn.GetDataTable("SELECT * FROM cate").ToObjects(Cate.Create);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"获取商品分类信息失败：{ex}");
            }
            return new List<Cate>();
        }
    }
}
