/*
 * Reads order-note quick phrases of one content type from the PELTALIN SQLite database and returns
 * them as a materialized list; a failed query is logged with the full exception text and rethrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class OrderNoteQuickPhrasesRepository : IOrderNoteQuickPhrasesRepository
    {
        /// <summary>
        /// 根据类型获取数据
        /// </summary>
        /// <param name="contentType"></param>
        public List<OrderNoteQuickPhrases> GetOrderNoteQuickPhrasesByContentType(int contentType)
        {
            // Selects every column; contentType is bound as a SQLite parameter rather than
            // concatenated into the text.
            const string sqlText = @"SELECT * FROM orderNoteQuickPhrases WHERE contentType = @contentType";
            try
            {
                using (DBThreadConnection dbConnection = DBConnectionFactory.Create(Databases.PELTALIN))
                {
                    var table = dbConnection.GetDataTable(sqlText, new SQLiteParameter("@contentType", contentType));
                    // The table is converted and listed before the using block ends and disposes
                    // the connection.
                    return table.ToObjects<OrderNoteQuickPhrases>(true).ToList();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取orderNoteQuickPhrases失败，ex：" + ex.ToString());
                throw ex;
            }
        }
    }
}
