/*
 * Adds, deletes and updates rows of the SQLite SyncImage table. Adding runs inside a unit of work
 * that the caller supplies, with one insert per image, so the caller decides when to commit.
 * Deleting and updating the fail count each open their own SystemDB connection, log any exception
 * and return a success flag.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Domain.Repositories.Implementations
{
	public class SyncImageRepository : ISyncImageRepository
	{
		/// <summary>
		/// 批量添加同步图片记录
		/// </summary>
		/// <param name="images"></param>
		public void AddInUnitOfWork(ISqliteUnitOfWork unitOfWork, params SyncImage[] images)
		{
			// A null or empty image array, or a missing unit of work, writes nothing.
			if (images == null || images.Length == 0 || unitOfWork == null)
				return;
			const string strSql = @"INSERT INTO SyncImage (uid,Path,actionType,absoluteUri,miniPath,Width)
VALUES (@uid,@Path,@actionType,@absoluteUri,@miniPath,@Width);";
			foreach (var image in images)
			{
				unitOfWork.ExecuteCommand(strSql,
					new SQLiteParameter("@uid", image.uid),
					new SQLiteParameter("@Path", image.Path),
					new SQLiteParameter("@actionType", image.ActionType),
					new SQLiteParameter("@absoluteUri", image.AbsoluteUri),
					new SQLiteParameter("@miniPath", image.MiniPath),
					new SQLiteParameter("@Width", image.Width)
					);
			}

		}

		/// <summary>
		/// 批量删除添加指定同步图片记录
		/// </summary>
		/// <param name="uids"></param>
		/// <returns></returns>
		public bool DeleteSyncImage(IEnumerable<long> uids)
		{
			bool success = false;
			if (uids == null || uids.Count() == 0)
				return success;


			// The uids are joined into the IN list; for example, {3, 7} becomes "IN(3,7)".
			string strSql = string.Format("DELETE FROM SyncImage WHERE uid In({0})",
				string.Join(",", uids));
			try
			{
				// Returns true if at least one row was deleted, so uids that all match no row give
				// false.
				using (var conn = DBConnectionFactory.Create(Databases.SystemDB))
					success = conn.ExecuteNonQuery(strSql) > 0;
			}
			catch (Exception ex)
			{
				Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(
					"批量删除指定同步图片记录时失败（Exception）：", ex);
			}
			return success;
		}

		/// <summary>
		/// 更新同步图片下载失败次数
		/// </summary>
		/// <param name="syncImages"></param>
		/// <returns></returns>
		public bool UpdateDownloadFaliCount(IEnumerable<SyncImage> syncImages)
		{
			bool success = false;
			const string strSql = @"UPDATE SyncImage SET FailCount = @FailCount WHERE uid = @uid";
			try
			{
				using (var conn = DBConnectionFactory.Create(Databases.SystemDB))
				{
					using (var tr = conn.BeginTransaction())
					{
						int count = 0;
						// A null syncImages throws here; the catch logs it and the method returns
						// false.
						foreach (var syncImage in syncImages)
						{
							count += conn.ExecuteNonQuery(strSql,
							 new SQLiteParameter("@uid", syncImage.uid),
							 new SQLiteParameter("@FailCount", syncImage.FailCount)
							 );
						}
						tr.Commit();
						// Committed before the check: three images where one uid matches no row
						// give a count of 2, not 3, so the method returns false while the other
						// two updates stay.
						success = count == syncImages.Count();
					}
				}
			}
			catch (Exception ex)
			{
				Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(
					"批量更新图片记录失败此时失败（Exception）：", ex);
			}
			return success;
		}
	}
}
