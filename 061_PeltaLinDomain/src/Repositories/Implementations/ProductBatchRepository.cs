/*
 * Reads and writes product batch rows in the ProductBatch table of the default SQLite database.
 * AddOrUpdateRange sends one REPLACE statement per batch through a single unit of work and returns
 * what SaveChanges reports. The two readers open a connection, load a DataTable, dispose the
 * connection, and then map the rows to ProductBatch objects. Get lists the batches that still have
 * stock. GetByProductUid narrows this to one product and adds the shelf life, supplier name and
 * batch price through left joins. Each method logs any exception and returns false or an empty
 * array instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    //批色批号(库存批次)
    public class ProductBatchRepository:IProductBatchRepository
    {
        /// <summary>
        /// Returns the SaveChanges result, or false if building or running any command throws. An
        /// empty sequence runs no commands but still reaches SaveChanges.
        /// </summary>
        public bool AddOrUpdateRange(IEnumerable<ProductBatch> productBatchs)
        {
            try
            {
                // SQLite REPLACE deletes any existing row that collides on a primary or unique key
                // and then inserts the new row. That lets one call both add new batches and
                // overwrite stored ones, and every listed column is supplied on each write.
                string sql = @"Replace INTO ProductBatch (uid,id,productUid,supplierUid,stock,batchNO,productionDate,remarks,datetime,currentStock,addType,enabled,expiryDate)
                         VALUES(@uid,@id,@productUid,@supplierUid,@stock,@batchNO,@productionDate,@remarks,@datetime,@currentStock,@addType,@enabled,@expiryDate);";
                // Every command for the range goes through this one unit of work, and its
                // SaveChanges result decides the return value.
                using (ISqliteUnitOfWork uint_of_work = DBConnectionFactory.CreateUintOfWork(Databases.Default))
                {
                    foreach (ProductBatch batch in productBatchs)
                    {
                        // The same SQL text is reused for each batch; only the parameter values
                        // change.
                        uint_of_work.ExecuteCommand
                        (
                            sql,
                            new SQLiteParameter("@uid", batch.uid),
                            new SQLiteParameter("@id",batch.id),
                            new SQLiteParameter("@productUid",batch.productUid),
                            new SQLiteParameter("@supplierUid",batch.supplierUid),
                            new SQLiteParameter("@stock",batch.stock),
                            new SQLiteParameter("@batchNO",batch.batchNO),
                            new SQLiteParameter("@productionDate",batch.productionDate),
                            new SQLiteParameter("@remarks",batch.remarks),
                            new SQLiteParameter("@datetime",batch.datetime),
                            new SQLiteParameter("@currentStock",batch.currentStock),
                            new SQLiteParameter("@addType",batch.addType),
                            new SQLiteParameter("@enabled",batch.enabled),
                            new SQLiteParameter("@expiryDate",batch.expiryDate)

                        );
                    }
                    return uint_of_work.SaveChanges();

                }
            }
            catch (Exception ex)
            {
                // The logging call is not awaited, so the method returns false straight away.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;

            }
        }

        /// <summary>
        /// Returns batches whose currentStock is above zero, ordered by datetime. Passing true adds
        /// the enabled=1 condition. Unlike GetByProductUid, this mapping leaves id and expiryDate
        /// unset.
        /// </summary>
        public IEnumerable<ProductBatch> Get(bool includeEnable = false)
        {
            SelectStatement sql = SqlStatements.Select("*")
                  .From("ProductBatch")
                  .Where("currentStock > 0", false)
                  .OrderBy("datetime",true);

            if (includeEnable) sql = sql.Where("enabled=1",false);

            try
            {
                DataTable dt;
                // The DataTable is filled before the connection is disposed, so the mapping below
                // works on in-memory rows with no open connection.
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = conn.GetDataTable(sql);
                }
                return dt.ToObjects<ProductBatch>(o => new ProductBatch()
                {
                    addType = o.GetValue<int>("addType", default(int)),
                    batchNO = o.GetValue<string>("batchNO"),
                    currentStock = o.GetValue<decimal>("currentStock",default(decimal)),
                    datetime = o.GetValue<DateTime>("datetime"),
                    enabled = o.GetValue<int>("enabled", default(int)),
                    productionDate = o.GetNullableValue<DateTime>("productionDate"),
                    productUid = o.GetValue<long>("productUid", default(long)),
                    remarks = o.GetValue<string>("remarks"),
                    stock = o.GetValue<decimal>("stock"),
                    supplierUid = o.GetNullableValue<long>("supplierUid"),
                    uid = o.GetValue<long>("uid",default(long))

                
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // A failed query yields an empty array, so callers cannot tell an error from
                // having no stocked batches.
                return new ProductBatch[] { };
            }
        }

        public IEnumerable<ProductBatch> GetByProductUid(long productUid)
        {
            // The left joins keep every matching batch even when its product, supplier or price
            // row is missing, and the joined columns are then NULL. The price join matches on both
            // productUid and batchNO, so each batch gets its own price, and a batch with several
            // matching price rows appears once per match. Rows come earliest datetime first.
            string sql = @"select a.*,b.shelfLife,c.name as supplierName,p.batchPrice
                from ProductBatch a
                left join product b on a.productUid=b.uId 
                left join supplier c on a.supplierUid=c.uId
                left join productbatchprice p on p.productUid= a.productUid And p.batchNO = a.batchNO
                where a.productUid=@productUid and a.enabled = 1 and a.currentStock>0 order by a.datetime ";
            try
            {
                DataTable dt;
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Default))
                {
                    // productUid is bound as a parameter rather than placed into the SQL text.
                    dt = conn.GetDataTable(sql,new SQLiteParameter("@productUid",productUid));
                }
                // Besides the ProductBatch columns, this mapping fills supplierName, shelfLife and
                // batchPrice from the joined tables, plus expiryDate, which Get does not read.
                return dt.ToObjects<ProductBatch>(o => new ProductBatch()
                {
                    addType = o.GetValue<int>("addType", default(int)),
                    batchNO = o.GetValue<string>("batchNO"),
                    currentStock = o.GetValue<decimal>("currentStock",default(decimal)),
                    datetime = o.GetValue<DateTime>("datetime"),
                    enabled = o.GetValue<int>("enabled", default(int)),
                    productionDate = o.GetNullableValue<DateTime>("productionDate"),
                    expiryDate = o.GetNullableValue<DateTime>("expiryDate"),
                    productUid = o.GetValue<long>("productUid", default(long)),
                    remarks = o.GetValue<string>("remarks"),
                    stock = o.GetValue<decimal>("stock"),
                    supplierUid = o.GetNullableValue<long>("supplierUid"),
                    uid = o.GetValue<long>("uid",default(long)),
                    supplierName = o.GetValue<string>("supplierName"),
                    shelfLife = o.GetNullableValue<int>("shelfLife"),
                    batchPrice = o.GetValue<decimal?>("batchPrice")
                
                });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // As in Get, errors are logged and reported as an empty result.
                return new ProductBatch[] { };
            }
        }
    }
}
