/*
 * Reads the attributecustom table from the SQLite database and maps its first row to an
 * AttributeCustom. Failures are logged instead of thrown, so callers get null.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    [Serializable]
    public class AttributeCustomRepository : IAttributeCustomRepository
    {
        /// <summary>
        /// The method takes no uid and the query has no WHERE clause, so with several rows only the
        /// first mapped row is returned. model stays null if the query or the mapping throws.
        /// </summary>
        public AttributeCustom GetAttributeByUid()
        {
            AttributeCustom model = null;
            string sql = @"SELECT * FROM attributecustom";
            try
            {
                DataTable dataTable;
                // The connection is disposed before mapping, so the mapping step reads only the
                // DataTable.
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(sql);
                }
                model = dataTable.FirstOrDefault<AttributeCustom>();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取AttributeCustom出错：" + ex.ToString());
            }
            return model;
        }
    }
}
