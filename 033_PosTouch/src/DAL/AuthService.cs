/*
 * Stores and loads Auth records in the SQLite auth table through DBHelper. Every update, delete
 * and single lookup matches rows on uId. Single writes use ExecuteCommand, while the list writes
 * build statement and parameter dictionaries keyed by UId and hand them to DBHelper.ExecTSQL. A
 * single lookup maps its row with the null-tolerant Reader, and lists are built from a DataTable
 * returned by GetDataSet. Every method logs an exception and then rethrows it, so failures reach
 * the caller instead of becoming false or empty results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
	/// <summary>
	/// Auth相关服务类。
	/// </summary>
	internal static class AuthService
	{
		#region 增删改

        /// <summary>
        /// 新增Auth表数据。
        /// </summary>
        /// <param name="auth">Auth对象数据。</param>
        /// <returns></returns>
        internal static bool AddAuth(Auth auth)
        {
            bool result = false;
			string safeSql = @"INSERT INTO auth (uId, userId, name)
VALUES (@uId, @userId, @name)";
			try
			{
				SQLiteParameter[] parameters = new SQLiteParameter[] { 
					new SQLiteParameter("@uId", auth.UId) ,
					new SQLiteParameter("@userId", auth.UserId) ,
					new SQLiteParameter("@name", auth.Name) 
				};
				result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
			}
			catch (Exception ex)
			{
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
            return result;
        }

		/// <summary>
		/// 批量新增Auth表数据。
		/// </summary>
		/// <param name="authList">Auth对象数据集合。</param>
		/// <returns></returns>
		internal static bool AddAuthList(List<Auth> authList)
		{
			bool result = false;
			string sql = @"INSERT INTO auth (uId, userId, name)
VALUES (@uId, @userId, @name)";
			// Both dictionaries are keyed by UId, and only the first entity for each UId is kept.
			// For example, UIds 3, 3 and 8 yield two inserts, using the first entry for 3 and the
			// entry for 8; the second 3 is dropped silently.
			Dictionary<long, string> dictPsql = new Dictionary<long, string>();
			Dictionary<long, SQLiteParameter[]> dictPpar = new Dictionary<long, SQLiteParameter[]>();
			try
			{
				long i = 0;
				foreach (var entity in authList)
				{
					i = entity.UId;
					if (!dictPsql.ContainsKey(i))
					{
						dictPsql.Add(i, sql);
					}
					SQLiteParameter[] parameters = new SQLiteParameter[] { 
						new SQLiteParameter("@uId", entity.UId) ,
						new SQLiteParameter("@userId", entity.UserId) ,
						new SQLiteParameter("@name", entity.Name) 
                    };
					if (!dictPpar.ContainsKey(i))
					{
						dictPpar.Add(i, parameters);
					}
				}
				// ExecTSQL receives the statements and parameter sets paired by the same key, and
				// its boolean becomes the result. An empty list passes two empty dictionaries.
				result = DBHelper.ExecTSQL(dictPsql, dictPpar);
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
			return result;
		}

        /// <summary>
        /// 删除Auth表数据。
        /// </summary>
        /// <param name="auth">Auth对象数据。</param>
        /// <returns></returns>
        internal static bool DeleteAuth(Auth auth)
        {
            // Only the object's UId is used, so its other fields play no part in the delete.
            return DeleteAuthByUId(auth.UId);
        }
        /// <summary>
        /// 根据UId删除Auth表数据。
        /// </summary>
		/// <param name="uId">Auth的uId编号。</param>
        /// <returns></returns>
		internal static bool DeleteAuthByUId(long uId)
        {
            bool result = false;
            string safeSql = "DELETE from auth WHERE UId = @UId";
            try
            {
                SQLiteParameter[] parameters = new SQLiteParameter[] { 
					new SQLiteParameter("@uId", uId) 
                };
                // True once a row is removed. A missing uId gives false, while a database error is
                // logged and rethrown.
                result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 修改Auth表数据。
        /// </summary>
        /// <param name="auth">Auth对象数据。</param>
        /// <returns></returns>
		internal static bool ModifyAuth(Auth auth)
        {
            bool result = false;
			// Only userId and name change; uId is the match key and is never rewritten. An unknown
			// uId updates nothing and returns false.
			string safeSql = @"UPDATE auth SET userId = @userId, name = @name
WHERE uId = @uId";
			try
			{
				SQLiteParameter[] parameters = new SQLiteParameter[] {
                    new SQLiteParameter("@uId", auth.UId),
					new SQLiteParameter("@userId", auth.UserId),
					new SQLiteParameter("@name", auth.Name)
                };
				result = DBHelper.ExecuteCommand(safeSql, parameters) > 0;
            }
			catch (Exception ex)
			{
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
            }
            return result;
        }

		/// <summary>
		/// 批量修改Auth表数据。
		/// </summary>
		/// <param name="authList">Auth对象数据集合。</param>
		/// <returns></returns>
		internal static bool ModifyAuths(List<Auth> authList)
		{
			bool result = false;
			string sql = @"UPDATE auth SET userId = @userId, name = @name
WHERE uId = @uId";
			Dictionary<long, string> dictPsql = new Dictionary<long, string>();
			Dictionary<long, SQLiteParameter[]> dictPpar = new Dictionary<long, SQLiteParameter[]>();
			try
			{
				long i = 0;
				// Uses the same per-UId de-duplication as AddAuthList, so for a repeated UId only
				// the first entity's values are applied.
				foreach (var entity in authList)
				{
					i = entity.UId;
					if (!dictPsql.ContainsKey(i))
					{
						dictPsql.Add(i, sql);
					}
					SQLiteParameter[] parameters = new SQLiteParameter[] { 
						new SQLiteParameter("@uId", entity.UId) ,
						new SQLiteParameter("@userId", entity.UserId) ,
						new SQLiteParameter("@name", entity.Name) 
                    };
					if (!dictPpar.ContainsKey(i))
					{
						dictPpar.Add(i, parameters);
					}
				}
				result = DBHelper.ExecTSQL(dictPsql, dictPpar);
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
			return result;
		}
        #endregion

		#region 获取对象

        /// <summary>
        /// 获取Auth列表。
        /// </summary>
        /// <returns>Auth对象集合。</returns>
        internal static IList<Auth> GetAllAuthes()
        {
            // Passes an unfiltered query to the parameterless GetAuthesBySql overload.
            return GetAuthesBySql("SELECT * FROM auth");
        }

		/// <summary>
		/// 根据UId获取Auth。
		/// </summary>
		/// <param name="uId">Auth的uId编号。</param>
		/// <returns>Auth对象。</returns>
		internal static Auth GetAuthByUId(long uId)
		{
			string sql = "SELECT * FROM auth WHERE UId = @UId";
			try
			{
				using (DBThreadDataReader reader = DBHelper.GetReader(sql, new SQLiteParameter("@UId", uId)))
				{
					// Reads at most the first row and returns null when nothing matches.
					return reader.Read() ? Reader(reader) : null;
				}
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

		/// <summary>
		/// The direct (long) and (string) casts require uId and userId stored as 64-bit integers
		/// and name stored as text. DBNull columns are skipped and keep the Auth defaults.
		/// </summary>
		private static Auth Reader(DBThreadDataReader reader)
		{
			Auth auth = new Auth();
			if (DBNull.Value != reader["uId"])
			{
				auth.UId = (long)reader["uId"];
			}
			if (DBNull.Value != reader["userId"])
			{
				auth.UserId = (long)reader["userId"];
			}
			if (DBNull.Value != reader["name"])
			{
				auth.Name = (string)reader["name"];
			}
			return auth;
		}

		/// <summary>
		/// Unlike Reader, this maps every column without a DBNull check. A null in any column
		/// raises InvalidCastException, which is logged and rethrown, and the whole list is
		/// discarded.
		/// </summary>
		private static IList<Auth> GetAuthesBySql(string safeSql)
		{
			List<Auth> list = new List<Auth>();
			try
			{
				using (DataTable table = DBHelper.GetDataSet(safeSql))
				{
					foreach (DataRow row in table.Rows)
					{
						Auth auth = new Auth();
						auth.UId = (long)row["uId"];
						auth.UserId = (long)row["userId"];
						auth.Name = (string)row["name"];
						list.Add(auth);
					}
				}
				return list;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
		}

		/// <summary>
		/// Same row mapping as the parameterless overload, with the parameters passed on to
		/// GetDataSet so the query can bind values.
		/// </summary>
		private static IList<Auth> GetAuthesBySql(string sql, params SQLiteParameter[] paramValues)
		{
			List<Auth> list = new List<Auth>();
			try
			{
				using (DataTable table = DBHelper.GetDataSet(sql, paramValues))
				{
					foreach (DataRow row in table.Rows)
					{
						Auth auth = new Auth();
						auth.UId = (long)row["uId"];
						auth.UserId = (long)row["userId"];
						auth.Name = (string)row["name"];
						list.Add(auth);
					}
				}
				return list;
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
		}
        #endregion
    }
}
