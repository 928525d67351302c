/*
 * Stores and reads offline unpack records in the local SQLite table unPackCaseProductForOffline
 * through DBHelper. Insert writes one record, Delete removes rows by unPackUid,
 * ExistsUnpackByCaseItemProductUId counts rows for a component product, and SelectAll maps every
 * row back into an object. Insert, Delete and SelectAll log SQLite errors and return false or
 * whatever they have read so far. They log and rethrow any other exception. The existence check
 * has no handler, so its errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    class UnPackCaseProductForOfflineService
    {
        #region 基本操作

        /// <summary>
        /// 增加离线拆包记录
        /// </summary>
        /// <param name="unPackCaseProductForOffline">离线拆包记录</param>
        /// <returns></returns>
        public Boolean Insert(UnPackCaseProductForOffline unPackCaseProductForOffline)
        {
            // Stays false unless the command runs and reports at least one affected row.
            Boolean res = false;

            string sql = "INSERT INTO unPackCaseProductForOffline(unPackUid, caseProductItemRuleUId, caseItemProductUid, atLeastNeedCaseItemProductStock, createTime, operateType) VALUES(@unPackUid, @caseProductItemRuleUId, @caseItemProductUid, @atLeastNeedCaseItemProductStock, @createTime, @operateType)";
            try
            {
                // createTime comes from the local clock at insert time, so any CreateTime already
                // set on the passed object is not stored.
                SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@unPackUid",unPackCaseProductForOffline.UnPackUid),
                new SQLiteParameter("@caseProductItemRuleUId", unPackCaseProductForOffline.CaseProductItemRuleUId),
                new SQLiteParameter("@caseItemProductUid", unPackCaseProductForOffline.CaseItemProductUid),
                new SQLiteParameter("@atLeastNeedCaseItemProductStock", unPackCaseProductForOffline.AtLeastNeedCaseItemProductStock),
                new SQLiteParameter("@createTime", DateTime.Now),
                new SQLiteParameter("@operateType", unPackCaseProductForOffline.OperateType)
            };

                res = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (SQLiteException sqlEx)
            {
                // A SQLite failure is only logged, and the method then returns false, the same
                // result as an insert that affected no rows.
                LoggerFactory.GetLogger().ErrorAsync("增加离线拆包记录异常：" + sqlEx.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("增加离线拆包记录异常：" + ex.ToString());
                // Any other exception is logged and then passed on to the caller.
                throw ex;
            }

            return res;
        }

        /// <summary>
        /// 删除离线拆包记录
        /// </summary>
        /// <param name="unPackUid"></param>
        /// <returns></returns>
        public bool Delete(long unPackUid)
        {
            Boolean res = false;

            string sql = "DELETE FROM unPackCaseProductForOffline WHERE unPackUid = @unPackUid";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@unPackUid", unPackUid)
                    };
                // True when one or more rows carried this unPackUid. No match gives false, as a
                // SQLite error does.
                res = DBHelper.ExecuteCommand(sql, parameters) > 0;
            }
            catch (SQLiteException sqlEx)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除离线拆包记录异常：" + sqlEx.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除离线拆包记录异常：" + ex.ToString());
                throw ex;
            }

            return res;
        }

        /// <summary>
        /// 根据依据組件商品iD查询是否已存在该拆包信息
        /// </summary>
        /// <param name="caseItemProductUId"></param>
        /// <returns></returns>
        public bool ExistsUnpackByCaseItemProductUId(long caseItemProductUId)
        {
            string sql = "SELECT COUNT(*) FROM unPackCaseProductForOffline WHERE caseItemProductUid = @caseItemProductUid";

            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@caseItemProductUid", caseItemProductUId)
            };
            // There is no try block here, so a database exception reaches the caller. Any count of
            // one or more gives true, so duplicate rows for the same component product still read
            // as existing.
            return DBHelper.GetScalar(sql, parameters) > 0;
        }

        /// <summary>
        /// 查询离线拆包记录列表
        /// </summary>
        /// <returns></returns>
        public List<UnPackCaseProductForOffline> SelectAll()
        {
            List<UnPackCaseProductForOffline> list = new List<UnPackCaseProductForOffline>();

            string sql = "SELECT * FROM unPackCaseProductForOffline";
            try
            {
                // Columns are read by name, so the table must keep these column names for the
                // mapping below to work.
                using (DBThreadDataReader reader = DBHelper.GetReader(sql))
                {
                    UnPackCaseProductForOffline unPackCaseProductForOffline = null;
                    while (reader.Read())
                    {
                        unPackCaseProductForOffline = new UnPackCaseProductForOffline();
                        unPackCaseProductForOffline.AtLeastNeedCaseItemProductStock = Convert.ToDecimal(reader["atLeastNeedCaseItemProductStock"]);
                        unPackCaseProductForOffline.CaseItemProductUid = Convert.ToInt64(reader["caseItemProductUid"]);
                        unPackCaseProductForOffline.CaseProductItemRuleUId = Convert.ToInt64(reader["caseProductItemRuleUId"]);
                        unPackCaseProductForOffline.CreateTime = Convert.ToDateTime(reader["createTime"]);
                        unPackCaseProductForOffline.UnPackUid = Convert.ToInt64(reader["unPackUid"]);
                        // Convert.ToString turns a null operateType into an empty string. A null
                        // in a numeric or time column makes its conversion throw, which goes to
                        // the general handler and is rethrown.
                        unPackCaseProductForOffline.OperateType = Convert.ToString(reader["operateType"]);

                        list.Add(unPackCaseProductForOffline);
                    }
                }
            }
            catch (SQLiteException sqlEx)
            {
                // Rows are added as they are read, so a SQLite error partway through returns the
                // rows read before it, or an empty list.
                LoggerFactory.GetLogger().ErrorAsync("查询离线拆包记录异常：" + sqlEx.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询离线拆包记录异常：" + ex.ToString());
                throw ex;
            }

            return list;
        }
        #endregion
    }
}
