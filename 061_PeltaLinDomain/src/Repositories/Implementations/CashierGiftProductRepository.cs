/*
 * Decides whether a product may be given as a gift by reading the cashierGiftProduct table of the
 * main database. An empty table means every product qualifies; otherwise only the listed product
 * UIDs do.
 */
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CashierGiftProductRepository : ICashierGiftProductRepository
    {
        /// <summary>
        /// 检查商品是否为赠送商品
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public bool CheckGiftProduct(long productUId)
        {
            using (var connection = DBConnectionFactory.Create(Databases.Main))
            {
                // 先检查表是否为空
                var isEmptyCheck = connection.ExecuteScalar("select 1 from cashierGiftProduct limit 1");
                if (isEmptyCheck == null)
                {
                    // 表为空，表示此功能未配置，直接返回true
                    return true;
                }

                // 表不为空，检查商品是否在表中
                string sql = "select 1 from cashierGiftProduct where productUid = @productUId";
                var result = connection.ExecuteScalar(sql, new SQLiteParameter("@productUId", productUId));
                // ExecuteScalar yields null when no row matches, so a product UID that is not in a
                // non-empty table returns false.
                return result != null;
            }
        }
    }
}
