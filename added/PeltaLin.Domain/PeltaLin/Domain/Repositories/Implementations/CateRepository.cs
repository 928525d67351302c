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
    /// checkout for the rows of several products. The remaining interface members are called by no
    /// built file.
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

        public string GetLabelPrinterUids(long productUid)
        {
            throw new NotSupportedException("called by no built file");
        }

        public string[] GetPrinterByProductUId(long productUid)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool UpdateSellOffInfo(IEnumerable<Cate> items)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool UpdateEstimateStock(TransactionWrapper tran, Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            throw new NotSupportedException("called by no built file");
        }

        public bool UpdateEstimateStock(Ticket ticket, IEnumerable<TicketItem> ticketItems)
        {
            throw new NotSupportedException("called by no built file");
        }

        public List<Cate> GetAllCate()
        {
            throw new NotSupportedException("called by no built file");
        }
    }
}
