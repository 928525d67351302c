/*
 * Resolves a traceability code to its product in the local SQLite database. Products whose common
 * attribute has enableTraceabilityCode set to 1 are the only ones returned. The first matching row
 * becomes a Product that carries only uId, barcode and fullBarcode.
 */
using models = PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;

using System;
using System.Data;
using System.Linq;
using System.Data.SQLite;
using System.Data.Common;

namespace PeltaLin.Domain.Repositories
{
    public class ProductTraceabilityCodeRepository : IProductTraceabilityCodeRepository
    {
        #region 实现IProductTraceabilityCodeRepository

        /// <summary>
        /// Returns null for a null or empty code without querying. When no enabled product matches,
        /// the FirstOrDefault result is returned. Any exception is logged and then rethrown to the
        /// caller.
        /// </summary>
        public models.Product GetProductFromTraceCode(string code)
        {
            if (String.IsNullOrEmpty(code))
                return null;

            #region 仅查询启用商品溯源码时可用的商品

            string commandText = "SELECT p.uId,p.barcode,p.fullBarcode FROM productTraceabilityCode c left join product p On p.Uid=c.productUid left join productCommonAttribute pc on pc.productUid=p.uId WHERE pc.enableTraceabilityCode=1 And code=@code";

            try
            {
                DataTable listInfo;
                using (var dbConnection = models.DBConnectionFactory.Create())
                {
                    listInfo = dbConnection.GetDataTable(commandText,
                        new SQLiteParameter("@code", code));
                }

                return listInfo.FirstOrDefault(row => new models.Product()
                {
                    uId = row.GetValue<long>("uId", 0),
                    barcode = row.GetValue<string>("barcode", null),
                    fullBarcode = row.GetValue<string>("fullBarcode", null)
                }, true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取溯源码商品列表时出错：" + ex.ToString());
                throw ex;
            }

            #endregion
        }

        #endregion
    }
}
