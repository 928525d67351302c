/*
 * Loads every product tag group row and turns each one into a ProductTagGroup through its Create
 * factory. Mapping happens after the connection is disposed and works from the in-memory
 * DataTable.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductTagGroupRepository : IProductTagGroupRepository
    {
        public IEnumerable<ProductTagGroup> GetAllProductTagGroup()
        {
            string sql = @" SELECT * FROM productTagGroup";
            try
            {
                DataTable data;
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    data = conn.GetDataTable(sql);
                }
                return data.ToObjects(row => ProductTagGroup.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有productTagGroup时出错：" + ex.ToString());
                // On failure callers get null rather than an empty sequence, so they must check
                // for null before iterating.
                return null;
            }

        }
        }
    }
