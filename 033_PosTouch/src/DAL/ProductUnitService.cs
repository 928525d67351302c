/*
 * Reads product units and their links to products from the local SQLite tables productUnit and
 * productUnitExchange, and turns rows into ProductUnit, ProductUnit4Request or a lookup
 * dictionary. Every query that uses the exchange table skips rows whose enable is -1 on either
 * side, and treats NULL as 0, so NULL still counts as enabled. The list methods order rows and
 * then filter them in the loop, so the SQL ordering and the C# loop must change together. Each
 * reader is opened through DBHelper.GetReader and disposed by a using block before the method
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
    internal static class ProductUnitService
    {
        /// <summary>
        /// 通过uid获取商品关系单位的实体
        /// </summary>
        /// <param name="productUnitUId">商品单位Uid</param>
        /// <returns>商品单位实体</returns>
        public static ProductUnit GetProductUnitByUId(long productUnitUId)
        {
            // Starts as an empty entity, so an unknown uid gives a ProductUnit with default fields
            // rather than null, unlike the lookups below, which return null.
            ProductUnit unit = new ProductUnit();
            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT * FROM productUnit WHERE uid = @UId", new SQLiteParameter("@UId", productUnitUId)))
            {
                if (reader.Read())
                {
                    unit = dbReader(reader);
                }
            }

            return unit;
        }

        /// <summary>
        /// 通过商品Id获取绑定的商品单位列表
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <returns>商品单位列表</returns>
        public static List<ProductUnit> GetProductUnitByProductUId(long productUId, bool isRequest)
        {
            List<ProductUnit> units = new List<ProductUnit>();
            // Base units sort first because isBase is ordered descending, so without the request
            // filter the base unit heads the list.
            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT u.*, e.[isRequest] FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] WHERE e.[productUid] = @productUid AND ifnull(u.enable, 0) <> -1 AND ifnull(e.enable, 0) <> -1 ORDER BY e.[isBase] DESC", new SQLiteParameter("@productUid", productUId)))
            {
                while (reader.Read())
                {
                    // With isRequest set, the first row flagged isRequest = 1 replaces everything
                    // gathered so far and ends the loop. For rows [piece (base), box (request)]
                    // this returns [box], while isRequest false returns [piece, box]. If no row is
                    // flagged, all units come back as with false.
                    if (isRequest && DBNull.Value != reader["isRequest"] && Convert.ToInt32(reader["isRequest"]) == 1)
                    {
                        units.Clear();
                        units.Add(dbReader(reader));
                        break;
                    }
                    else
                    {
                        units.Add(dbReader(reader));
                    }
                }
            }

            return units;
        }

        public static List<ProductUnit> GetStockTakingProductUnitByProductUId(long productUId)
        {
            List<ProductUnit> units = new List<ProductUnit>();
            // Stock-taking units sort ahead of all others, with base units next within each group,
            // which is what lets the loop below decide on the first row.
            using (DBThreadDataReader reader = DBHelper.GetReader(@"SELECT u.*, e.[isStockTaking]
FROM productUnit u
INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid]
WHERE e.[productUid] = @productUid
AND ifnull(u.enable, 0) <> -1
AND ifnull(e.enable, 0) <> -1
ORDER BY CASE WHEN ifnull(e.[isStockTaking], 0) = 1 THEN 0 ELSE 1 END, e.[isBase] DESC", new SQLiteParameter("@productUid", productUId)))
            {
                // Becomes true once a stock-taking row has been seen; after that, rows not flagged
                // for stock-taking are ignored.
                bool needClear = false;
                while (reader.Read())
                {
                    // Because flagged rows come first, the result is either every stock-taking
                    // unit or, if none is flagged, every enabled unit. For rows [box (stock),
                    // piece (base)] the result is [box]; with no flags it is [piece, box].
                    if (DBNull.Value != reader["isStockTaking"] && Convert.ToInt32(reader["isStockTaking"]) == 1)
                    {
                        if (!needClear)
                        {
                            units.Clear();
                            needClear = true;
                        }
                        units.Add(dbReader(reader));
                    }
                    else if (!needClear)
                    {
                        units.Add(dbReader(reader));
                    }
                }
            }

            return units;
        }

        /// <summary>
        /// 获取某商品绑定的基本单位
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <returns>商品单位实体</returns>
        public static ProductUnit GetBaseProductUnitByProductUId(long productUId)
        {
            // Stays null when the product has no enabled base unit.
            ProductUnit unit = null;

            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT u.* FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] " +
                "WHERE e.[productUid] = @productUid AND isBase = 1 AND ifnull(u.enable, 0) <> -1 AND ifnull(e.enable, 0) <> -1", new SQLiteParameter("@productUid", productUId)))
            {
                // Only the first matching row is read, so if several base links exist only one is
                // returned.
                if (reader.Read())
                {
                    unit = dbReader(reader);
                }
            }

            return unit;
        }

        /// <summary>
        /// 获取某商品绑定的请求单位
        /// </summary>
        /// <param name="productUId">商品Uid</param>
        /// <returns>商品单位实体</returns>
        public static ProductUnit GetRequestProductUnitByProductUId(long productUId)
        {
            // Null when no enabled unit is marked as the request unit.
            ProductUnit unit = null;

            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT u.* FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] " +
                "WHERE e.[productUid] = @productUid AND IFNULL(u.enable, 0) <> -1 AND IFNULL(e.enable, 0) <> -1 AND isRequest = 1", new SQLiteParameter("@productUid", productUId)))
            {
                if (reader.Read())
                {
                    unit = dbReader(reader);
                }
            }

            return unit;
        }
        /// <summary>
        /// 获取所有绑定了请求单位的商品
        /// </summary>
        /// <returns>请求单位列表</returns>
        public static IList<ProductUnit4Request> GetAllRequestProductUnit()
        {
            // Holds one entry per enabled exchange row, so a unit linked to several products
            // appears once for each product.
            IList<ProductUnit4Request> units = new List<ProductUnit4Request>();

            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT u.*,e.productUid,e.exchangeQuantity FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] " +
                "WHERE IFNULL(u.enable, 0) <> -1 AND IFNULL(e.enable, 0) <> -1 AND isRequest = 1"))
            {
                while (reader.Read())
                {
                    // Mapped inline rather than through dbReader because the productUid and
                    // exchangeQuantity columns from the exchange table are needed as well.
                    ProductUnit4Request unit = new ProductUnit4Request();
                    if (DBNull.Value != reader["uid"])
                    {
                        unit.UId = Convert.ToInt64(reader["uid"]);
                    }
                    if (DBNull.Value != reader["name"])
                    {
                        unit.Name = Convert.ToString(reader["name"]);
                    }
                    if (DBNull.Value != reader["userId"])
                    {
                        unit.UserId = Convert.ToInt64(reader["userId"]);
                    }
                    if (DBNull.Value != reader["productUid"])
                    {
                        unit.ProductUId = Convert.ToInt64(reader["productUid"]);
                    }
                    if (DBNull.Value != reader["exchangeQuantity"])
                    {
                        unit.ExchangeQuantity = Convert.ToDecimal(reader["exchangeQuantity"]);
                    }

                    units.Add(unit);
                }
            }

            return units;
        }

        public static Dictionary<string, decimal> GetProductUnitExchange(out bool isExistsProductUnit)
        {
            isExistsProductUnit = false;
            Dictionary<string, decimal> dic = new Dictionary<string, decimal>();
            // Keys join the two ids with a dash, so product 12 with unit 34 gives "12-34".
            using (DBThreadDataReader reader = DBHelper.GetReader("SELECT productUid||'-'||productUnitUid AS unitKey, exchangeQuantity, isBase FROM productUnitExchange WHERE ifnull(enable, 0) <> -1"))
            {
                string unitKey = "";
                decimal exchangeQuantity = default(decimal);
                int isBase = 0;
                while (reader.Read())
                {
                    // Set as soon as any enabled exchange row exists, even if every row is a base
                    // unit and the dictionary stays empty.
                    isExistsProductUnit = true;
                    if (DBNull.Value != reader["unitKey"])
                    {
                        unitKey = Convert.ToString(reader["unitKey"]);
                    }
                    if (DBNull.Value != reader["exchangeQuantity"])
                    {
                        exchangeQuantity = Convert.ToDecimal(reader["exchangeQuantity"]);
                    }
                    if (DBNull.Value != reader["isBase"])
                    {
                        isBase = Convert.ToInt32(reader["isBase"]);
                    }
                    // Base-unit links are left out. For a duplicate key the first row read is kept
                    // and later ones are ignored.
                    if (!dic.ContainsKey(unitKey) && isBase != 1)
                    {
                        dic.Add(unitKey, exchangeQuantity);
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// 数据访问层，根据DbDataReader获取ProductUnit
        /// </summary>
        /// <param name="reader">DbDataReader</param>
        /// <returns>ProductUnit</returns>
        private static ProductUnit dbReader(DBThreadDataReader reader)
        {
            // Columns that are NULL leave the entity's default values in place.
            ProductUnit itemInfo = new ProductUnit();

            if (DBNull.Value != reader["uid"])
            {
                itemInfo.UId = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["name"])
            {
                itemInfo.Name = Convert.ToString(reader["name"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                itemInfo.UserId = Convert.ToInt64(reader["userId"]);
            }

            return itemInfo;
        }
    }
}
