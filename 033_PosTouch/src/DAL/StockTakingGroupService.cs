/*
 * Keeps stock-taking groups in the stockTakingGroup table. A row is inserted when a group starts,
 * a row with NULL endTime marks the group currently in progress, and rows can be removed by uid.
 * Unlike the static services beside it, this class uses instance methods, and getParam and
 * dbReader translate between StockTakingGroup fields and the uid, startTime and endTime columns.
 * SQLite errors are logged and turned into a false or empty result, while any other exception is
 * logged and rethrown to the caller.
 */
using System;

namespace PosTouch.DAL
{
    class StockTakingGroupService
    {
        #region 新增盘点组
        /// <summary>
        /// 新增盘点组
        /// </summary>
        /// <param name="stockTakingGroup">盘点组信息</param>
        /// <returns>新增是否成功</returns>
        public bool Insert(StockTakingGroup stockTakingGroup)
        {
            bool retValue = false;
            // uid comes from the caller and is not generated here. All three values are bound
            // through getParam, so endTime is written exactly as the object holds it.
            var sql = @"INSERT INTO stockTakingGroup(uid, startTime, endTime) VALUES(@uid, @startTime, @endTime)";

            try
            {
                System.Data.SQLite.SQLiteParameter[] param = getParam(stockTakingGroup);
                // Success means at least one row was inserted.
                retValue = DBHelper.ExecuteCommand(sql, param) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"新增盘点组时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                // SQLite failures above fall through to return false, but this general catch logs
                // and then rethrows.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"新增盘点组时失败（Exception）：" + ex.ToString());
                throw ex;
            }

            return retValue;
        }
        #endregion

        #region 删除指定盘点组
        /// <summary>
        /// 删除指定盘点组
        /// </summary>
        /// <param name="uid">盘点组编号</param>
        /// <returns>是否返回成功</returns>
        public bool Delete(long uid)
        {
            bool retValue = false;
            // Deleting a uid that has no row affects zero rows and returns false without an error.
            var sql = @"DELETE FROM stockTakingGroup WHERE uid = @UId";

            try
            {
                retValue = DBHelper.ExecuteCommand(sql, new System.Data.SQLite.SQLiteParameter[] {  new System.Data.SQLite.SQLiteParameter("@UId", uid) }) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"删除指定盘点组时失败：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"删除指定盘点组时失败（Exception）：" + ex.ToString());
                throw ex;
            }

            return retValue;
        }
        #endregion

        #region 获取本期正在盘点的组
        /// <summary>
        /// 获取本期正在盘点的组
        /// </summary>
        /// <returns></returns>
        public StockTakingGroup GetLatelyStockTakingGroup()
        {
            // When no group is open, the caller receives this empty object instead of null.
            StockTakingGroup retValue = new StockTakingGroup();
            // An open group is one whose endTime is still NULL; LIMIT 1 returns only one row even
            // if several are open.
            var sql = @"SELECT * FROM stockTakingGroup WHERE endTime IS NULL LIMIT 1";
            try
            {
                using (var reader = DBHelper.GetReader(sql))
                {
                    if (reader.Read())
                    {
                        retValue = dbReader(reader);
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"获取本期正在盘点的组出错：" + exSqlite.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(@"获取本期正在盘点的组出错(Exception)：" + ex.ToString());
                throw ex;
            }

            return retValue;
        }
        #endregion

        #region 传入参数
        /// <summary>
        /// 传入参数
        /// </summary>
        /// <param name="stockTakingGroup"></param>
        /// <returns></returns>
        private System.Data.SQLite.SQLiteParameter[] getParam(StockTakingGroup stockTakingGroup)
        {
            System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
            { 
                new System.Data.SQLite.SQLiteParameter("@uid", stockTakingGroup.uid),
                new System.Data.SQLite.SQLiteParameter("@startTime", stockTakingGroup.startTime),  
                new System.Data.SQLite.SQLiteParameter("@endTime", stockTakingGroup.endTime)
            };

            return param;
        }
        #endregion

        #region 读取数据
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="reader">缓冲区</param>
        /// <returns>盘点组实体</returns>
        private StockTakingGroup dbReader(PeltaLin.Domain.Objects.DBThreadDataReader reader)
        {
            // startTime and endTime go through Convert.ToDateTime only when not NULL, so an open
            // group's endTime keeps its default value.
            StockTakingGroup retValue = new StockTakingGroup();

            if (DBNull.Value != reader["uid"])
            {
                retValue.uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["startTime"])
            {
                retValue.startTime = Convert.ToDateTime(reader["startTime"]);
            }
            if (DBNull.Value != reader["endTime"])
            {
                retValue.endTime = Convert.ToDateTime(reader["endTime"]);
            }

            return retValue;
        }
        #endregion
    }
}
