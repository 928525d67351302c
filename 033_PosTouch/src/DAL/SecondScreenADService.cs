/*
 * Loads the second-screen advertisements in effect now from the secondScreenAD SQLite table, split
 * by rangeType into a main list and a small-ad list. Both queries keep only rows whose enabled is
 * NULL or 1 and whose start and end times, where set, bracket the current time, sorted by
 * orderIndex. Each row is mapped through dbReader. Unlike the static DAL classes, these are
 * instance methods, so callers first create a SecondScreenADService.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
    internal class SecondScreenADService
    {
        public List<SecondScreenAD> GetSecondScreenAD()
        {
            List<SecondScreenAD> SmallSecondScreenADList = new List<SecondScreenAD>();

            //rangetype 大广告是空和0 小广告是2
            string TSQL = "SELECT * FROM secondScreenAD WHERE (enabled IS NULL OR enabled == 1) AND (rangeType IS NULL OR (rangeType != 2 AND rangeType != 1)) AND (startDateTime IS NULL OR startDateTime <= @now) AND (endDateTime IS NULL OR endDateTime >= @now) ORDER BY orderIndex";
            // A NULL rangeType or any value other than 1 and 2 lands in this list, so 0 and
            // unknown values appear here, while 1 appears in neither list.
            try
            {
                // DateTime.Now is read once and bound to @now, so both window checks use the same
                // instant; a NULL start or end leaves that side of the window open.
                using (DBThreadDataReader reader = DBHelper.GetReader(TSQL, new SQLiteParameter("@now", DateTime.Now)))
                {
                    while (reader.Read())
                    {
                        SmallSecondScreenADList.Add(dbReader(reader));
                    }

                }
            }
            catch (SQLiteException ex)
            {
                // A SQLite error is logged and the list is returned as built so far, possibly
                // empty or partial; other exceptions, including conversion failures from dbReader,
                // are logged and rethrown.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取广告信息时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取广告信息时失败（Ex）：" + ex.ToString());
                throw ex;
            }
            

            return SmallSecondScreenADList;
        }

        public List<SecondScreenAD> GetSmallSecondScreenAD()
        {
            List<SecondScreenAD> SmallSecondScreenADList = new List<SecondScreenAD>();

            //rangetype 大广告是空和0 小广告是2
            string TSQL = "SELECT * FROM secondScreenAD WHERE (enabled IS NULL OR enabled == 1) AND  rangeType == 2 AND (startDateTime IS NULL OR startDateTime <= @now) AND (endDateTime IS NULL OR endDateTime >= @now) ORDER BY orderIndex";
            // Only rangeType exactly 2 matches; a NULL rangeType never satisfies ==, so such rows
            // go to GetSecondScreenAD instead.
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(TSQL, new SQLiteParameter("@now", DateTime.Now)))
                {
                    while (reader.Read())
                    {
                        SmallSecondScreenADList.Add(dbReader(reader));
                    }

                }
            }
            catch (SQLiteException ex)
            {
                // Same handling as GetSecondScreenAD: a SQLite error yields the partial list,
                // anything else is rethrown.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取广告信息时失败：" + ex.ToString());
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("获取广告信息时失败（Ex）：" + ex.ToString());
                throw ex;
            }


            return SmallSecondScreenADList;
        }


        /// <summary>
        /// Maps one row, setting a property only for non-NULL columns; the Convert calls accept any
        /// compatible storage type, and since this method has no handler, a conversion error goes
        /// to the calling method's catch.
        /// </summary>
        public SecondScreenAD dbReader(DBThreadDataReader reader)
        {
            SecondScreenAD secondScreenAD = new SecondScreenAD();
            if (DBNull.Value != reader["uid"])
            {
                secondScreenAD.Uid = Convert.ToInt64(reader["uid"]);
            }
            if (DBNull.Value != reader["adType"])
            {
                secondScreenAD.AdType =  Convert.ToInt32(reader["adType"]);
            }
            if (DBNull.Value != reader["createdDateTime"])
            {
                secondScreenAD.CreatedDateTime = Convert.ToDateTime(reader["createdDateTime"]);
            }
            if (DBNull.Value != reader["enabled"])
            {
                secondScreenAD.Enabled = Convert.ToInt32(reader["enabled"]);
            }
            if (DBNull.Value != reader["fileUrl"])
            {
                secondScreenAD.FileUrl = Convert.ToString(reader["fileUrl"]);
            }
            if (DBNull.Value != reader["orderIndex"])
            {
                secondScreenAD.OrderIndex = Convert.ToInt32(reader["orderIndex"]);
            }
            if (DBNull.Value != reader["title"])
            {
                secondScreenAD.Title = Convert.ToString(reader["title"]);
            }

            if (DBNull.Value != reader["userId"])
            {
                secondScreenAD.UserId = Convert.ToInt32(reader["userId"]);
            }
            if (DBNull.Value != reader["startDateTime"])
            {
                secondScreenAD.StartDateTime = Convert.ToDateTime(reader["startDateTime"]);
            }
            if (DBNull.Value != reader["endDateTime"])
            {
                secondScreenAD.EndDateTime = Convert.ToDateTime(reader["endDateTime"]);
            }
            return secondScreenAD;
        }

    }
}
