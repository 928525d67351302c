/*
 * Stores lorroDorConfig rows keyed by user and markNo, using a del flag for soft deletion and
 * update timestamps that drive incremental sync. Methods that take a connection run one statement
 * on the caller's connection or transaction. The overloads that take only a userId open and
 * dispose their own host connection. AddOrUpdate tries Update first and inserts only when nothing
 * matched. The bulk entry points AddRange and syncCluster run it inside a transaction that rolls
 * back on the first failure or exception, and DeleteByDel later purges soft-deleted rows.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension.DataServices
{
    public class LorroDorConfigService : BaseDataService
    {
        public DbParameter[] CreateParameters(LorroDorConfig data, String suff = "")
        {
            return new DbParameter[]{
                CreateHostDbParameter("@userId" + suff, data.UserId, false),
                CreateHostDbParameter("@markNo" + suff, data.MarkNo),
                CreateHostDbParameter("@title" + suff, data.Title),
                 CreateHostDbParameter("@cashierUid" + suff, data.CashierUid, false),
                  CreateHostDbParameter("@customerUid" + suff, data.CustomerUid, false),
                CreateHostDbParameter("@deposit" + suff, data.Deposit, false),
                CreateHostDbParameter("@remark" + suff, data.Remark),
                CreateHostDbParameter("@createDateTime" + suff, data.CreateDateTime, false),
                CreateHostDbParameter("@updateDateTime" + suff, data.UpdateDateTime, false),
                CreateHostDbParameter("@del" + suff, data.Del, false)
                };
        }

        public bool Add(ISQLExecutor conn, LorroDorConfig data, bool updateDateTime = true)
        {
            // When updateDateTime is true, both timestamps are overwritten on the passed object
            // itself, so the caller sees the stored values. The sync paths pass false to keep the
            // incoming timestamps.
            if (updateDateTime)
            {
                DateTime now = DateTime.Now;
                data.CreateDateTime = now;
                data.UpdateDateTime = now;
            }
            string sqlSentence = @"INSERT INTO lorroDorConfig (userId,markNo,title,cashierUid,customerUid,deposit,remark,createDateTime,updateDateTime,del)
                                  VALUES (@userId,@markNo,@title,@cashierUid,@customerUid,@deposit,@remark,@createDateTime,@updateDateTime,@del);";

            int ret = conn.ExecuteNonQuery(sqlSentence, this.CreateParameters(data));

            return ret > 0;
        }

        public bool Update(ISQLExecutor conn, LorroDorConfig data, bool updateDateTime = true)
        {
            if (updateDateTime)
            {
                data.UpdateDateTime = DateTime.Now;
            }
            // Matches on userId and markNo without checking del, so a soft-deleted row is
            // overwritten, including its del value taken from data. When no row matches it returns
            // false, and AddOrUpdate then falls back to an insert.
            string sqlUpdate = @"UPDATE lorroDorConfig SET title=@title,cashierUid=@cashierUid,customerUid=@customerUid,deposit=@deposit,remark=@remark,
                   updateDateTime=@updateDateTime,del=@del WHERE userId=@userId AND markNo=@markNo ";
            int ret = conn.ExecuteNonQuery(sqlUpdate, this.CreateParameters(data));

            return ret > 0;
        }

        public bool Remove(ISQLExecutor conn, int userId, string markNo)
        {
            // The del=0 condition makes a repeated removal return false and leaves the
            // updateDateTime of already-removed rows unchanged.
            string sqlUpdate = @"UPDATE lorroDorConfig SET del=1,updateDateTime=@updateDateTime WHERE userId=@userId AND markNo=@markNo AND del=0 ";

            int ret = conn.ExecuteNonQuery(sqlUpdate, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNo", markNo),
                CreateHostDbParameter("@updateDateTime", DateTime.Now, false)
                });
            return ret > 0;
        }
        public bool Remove(ISQLExecutor conn, int userId, IEnumerable<String> markNos)
        {
            // The same soft delete applied to several markNos, all bound through the single
            // @markNos parameter.
            string sqlUpdate = @"UPDATE lorroDorConfig SET del=1,updateDateTime=@updateDateTime WHERE userId=@userId AND markNo in (@markNos) AND del=0 ";

            int ret = conn.ExecuteNonQuery(sqlUpdate, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNos", markNos),
                CreateHostDbParameter("@updateDateTime", DateTime.Now, false)
                });
            return ret > 0;
        }

         public bool DeleteByDel(ISQLExecutor conn, DateTime updateDateTime)
         {
             // Physically removes soft-deleted rows last changed at or before the cutoff, for all
             // users; rows with del=0 are never touched.
             string sqlUpdate = @"DELETE FROM lorroDorConfig WHERE del=1 and updateDateTime<=@updateDateTime ";

             int ret = conn.ExecuteNonQuery(sqlUpdate, new DbParameter[] {
                CreateHostDbParameter("@updateDateTime", updateDateTime, false)
                });
             return ret > 0;
         }

        public LorroDorConfig Get(ISQLExecutor conn, int userId, string markNo)
        {
            // Soft-deleted rows are excluded, so a removed markNo reads as absent.
            string sqlSelect = "SELECT * FROM lorroDorConfig WHERE userId=@userId AND markNo=@markNo AND del=0 ";
            DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNo", markNo)
            });

            return dt.FirstOrDefault(o => LorroDorConfig.Create(o));
        }

      
        /// <summary>
        /// Runs the same query as the connection-taking Get, on a host connection opened for userId
        /// and disposed afterwards.
        /// </summary>
        public LorroDorConfig Get(int userId, string markNo)
        {
            using (ConnectionWrapper conn = this.CreateHostConn(userId))
            {
                string sqlSelect = "SELECT * FROM lorroDorConfig WHERE userId=@userId AND markNo=@markNo AND del=0 ";
                DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNo", markNo)
            });

                return dt.FirstOrDefault(o => LorroDorConfig.Create(o));
            }
        }
        public List<LorroDorConfig> GetWithDel(int userId, IEnumerable<string> markNos)
        {
            // Null or empty input returns an empty list without opening a connection.
            if (markNos == null || markNos.Count() == 0)
                return new List<LorroDorConfig>();
            using (ConnectionWrapper conn = this.CreateHostConn(userId))
            {
                // Unlike Get, there is no del filter, so soft-deleted rows are returned too.
                string sqlSelect = "SELECT * FROM lorroDorConfig WHERE userId=@userId AND markNo in (@markNos) ";
                DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNos", markNos)
            });

                return dt.ToObjects(o => LorroDorConfig.Create(o));
            }
        }

        public string GetTitle(int userId, String markNo)
        {
            // Falls back to a fixed default title when there is no live row or its title is empty;
            // otherwise the stored title is returned with a one-character prefix.
            string title = "联台";
            using (ConnectionWrapper conn = this.CreateHostConn(userId))
            {
                string sqlSelect = "SELECT * FROM lorroDorConfig WHERE userId=@userId AND markNo=@markNo AND del=0 ";
                DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false),
                CreateHostDbParameter("@markNo", markNo)
                });

                LorroDorConfig t = dt.FirstOrDefault(o => LorroDorConfig.Create(o));
                if (t != null && !String.IsNullOrEmpty(t.Title))
                    title = "联" + t.Title;
            }

            return title;
        }

        public bool RemoveByMarkNos(ISQLExecutor conn, IEnumerable<String> markNos)
        {
            // A hard delete by markNo with no userId or del condition.
            string sql = "delete from lorroDorConfig where markNo in (@markNos)";
            int res = conn.ExecuteNonQuery(sql, new DbParameter[] {
                CreateHostDbParameter("@markNos", markNos),
            });
            return res > 0;
        }

        public bool AddOrUpdate(ISQLExecutor conn, LorroDorConfig config, bool updateDateTime = true)
        {
            // When Update affected no row, the insert's result becomes the return value.
            if (!this.Update(conn, config, updateDateTime))
                return this.Add(conn, config, updateDateTime);
            return true;
        }

        public List<LorroDorConfig> GetListBySyncDateTime(ISQLExecutor conn, int userId, DateTime? syncDateTime, DateTime? endDateTime = null)
        {
            String sqlSelect;
            // Null or MinValue means a first sync, so only live rows are returned. Otherwise every
            // row changed after syncDateTime is returned whatever its del flag, so soft deletions
            // reach the caller as rows with del=1.
            if (syncDateTime == null || syncDateTime == DateTime.MinValue)
            {
                sqlSelect = "select * from lorroDorConfig where userId=@userId and del=0";
            }
            else
            {
                sqlSelect = "select * from lorroDorConfig where userId=@userId and updateDateTime > @syncDateTime";
            }
            // The optional upper bound is inclusive. All three parameters are always bound, even
            // when the SQL text does not use them.
            if (endDateTime != null)
            {
                sqlSelect += " and updateDateTime <= @endDateTime";
            }
             DataTable dt = conn.GetDataTable(sqlSelect, new DbParameter[]{
                this.CreateHostDbParameter("@userId", userId, false),
                this.CreateHostDbParameter("@syncDateTime", syncDateTime, false),
                 this.CreateHostDbParameter("@endDateTime", endDateTime, false),
             });

             return dt.ToObjects(o => LorroDorConfig.Create(o));
        }

        /// <summary>
        /// The next title is one more than the largest title that parses as an integer; non-numeric
        /// titles are ignored. Live titles "3", "A" and "7" give "8". No live rows, or no numeric
        /// titles, give "1".
        /// </summary>
        public string GetNextLorroDorTitle(int userId) {
            string title = "";
            using (ConnectionWrapper conn = this.CreateHostConn(userId))
            {
                string sqlSelect = "select * from lorroDorConfig where userId=@userId and del=0";
                List<LorroDorConfig> m = conn.GetDataTable(sqlSelect, new DbParameter[] {
                CreateHostDbParameter("@userId", userId, false)
                    }).ToObjects(o => LorroDorConfig.Create(o));

                if (m == null || m.Count == 0)
                    title = "1";
                else {
                    int max = 0;
                    foreach (var t in m)
                    {
                        // TryParse overwrites tit, so its initial value has no effect. A failed
                        // parse short-circuits the comparison.
                        int tit = max;
                        if (int.TryParse(t.Title, out tit) && tit > max)
                            max = tit;
                    }
                    title = (max + 1).ToString();
                }
            }
            return title;
        }

        /// <summary>
        /// Applies a client batch in one transaction on CreateHostConn(0). In a full sync, the
        /// table is emptied and the given configs are batch-inserted, with null treated as empty.
        /// Otherwise, the listed markNos are hard-deleted and each config is upserted with its own
        /// timestamps kept. Any failed step or exception rolls back and returns false.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<LorroDorConfig> lorroDorConfigs, IEnumerable<string> DeleteMarkNos)
        {
            using (ConnectionWrapper conn = this.CreateHostConn(0))
            {
                using (TransactionWrapper conn2 = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端lorroDorConfig数据"));
                            if (lorroDorConfigs == null)
                            {
                                lorroDorConfigs = new List<LorroDorConfig>();
                            }
                            // There is no userId condition, so this clears the rows of all users
                            // before the re-insert.
                            string strSql = "delete from lorroDorConfig";
                            conn2.ExecuteNonQuery(strSql);

                            // CreateParameters is passed as the per-record parameter builder for
                            // the batch insert.
                            if (!BatchAdd(conn2, "lorroDorConfig", lorroDorConfigs, CreateParameters))
                            {
                                conn2.Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            if (DeleteMarkNos != null && DeleteMarkNos.Any())
                            {
                                String strSqlDel = "delete from lorroDorConfig where markNo in (@markNos)";
                                conn2.ExecuteNonQuery(strSqlDel, this.CreateHostDbParameter("@markNos", DeleteMarkNos));
                            }
                            if (lorroDorConfigs != null && lorroDorConfigs.Any())
                            {
                                foreach (var config in lorroDorConfigs)
                                {
                                    // Passing false keeps the incoming create and update
                                    // timestamps.
                                    if (!AddOrUpdate(conn2, config, false))
                                    {
                                        conn2.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }

                        // The commit is reached only after every step has succeeded.
                        conn2.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        conn2.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Upserts configs on the user's host connection in one transaction, keeping their
        /// timestamps. Null or empty input succeeds without opening a connection. The first failed
        /// upsert or exception rolls everything back and returns false.
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<LorroDorConfig> configs)
        {
            if (configs == null || !configs.Any())
            {
                return true;
            }
            using (ConnectionWrapper conn = this.CreateHostConn(userId))
            {
                using (TransactionWrapper conn2 = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (var config in configs)
                        {
                            if (!AddOrUpdate(conn2, config, false))
                            {
                                conn2.Rollback();
                                return false;
                            }
                        }
                        conn2.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        conn2.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
