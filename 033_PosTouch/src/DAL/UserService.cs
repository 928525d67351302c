/*
 * Stores one geographic location in the local SQLite table userLoc and reads it back by account,
 * through DBHelper. AddUserLocation replaces the stored location with the given one.
 * GetUserLocation fills a UserLocation from the first row that matches the account. SQLite errors
 * are logged rather than thrown, so callers get false or an object with default values instead of
 * an exception.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.DAL
{
    internal static class UserService
    {
        /// <summary>
        /// 添加用户当前店铺的地理坐标
        /// </summary>
        public static bool AddUserLocation(UserLocation usrLoc)
        {
            bool isSuccess = false;
            //由于本地表中只有一笔资料，所以要先清空原有记录
            string sqlStr = "DELETE FROM userLoc;" + "INSERT INTO userLoc (account, latitude, longitude, precise, confidence) VALUES (@account, @latitude, @longitude, @precise, @confidence)";
            try
            {
                var parms = new System.Data.SQLite.SQLiteParameter[] {
                    new System.Data.SQLite.SQLiteParameter("@account", usrLoc.Account),
                    new System.Data.SQLite.SQLiteParameter("@latitude", usrLoc.Latitude),
                    new System.Data.SQLite.SQLiteParameter("@longitude", usrLoc.Longitude),
                    new System.Data.SQLite.SQLiteParameter("@precise", usrLoc.Precise),
                    new System.Data.SQLite.SQLiteParameter("@confidence", usrLoc.Confidence)
                };

                int effectRow = DBHelper.ExecuteCommand(sqlStr, parms);
                // Success means a positive count from ExecuteCommand; if a SQLiteException is
                // caught, isSuccess stays false.
                isSuccess = effectRow > 0;
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("添加用户店铺地理位置时失败：" + ex.ToString());
            }

            return isSuccess;
        }

        /// <summary>
        /// 获取用户的地理位置
        /// </summary>
        public static UserLocation GetUserLocation(string account)
        {
            // Starting from a new UserLocation means the caller gets a non-null object with
            // default values even when no row matches or the query fails.
            UserLocation usrLoc = new UserLocation();
            string sqlStr = "SELECT * FROM userLoc WHERE account = @account";
            try
            {
                using (var reader = DBHelper.GetReader(sqlStr, new System.Data.SQLite.SQLiteParameter[] { new System.Data.SQLite.SQLiteParameter("@account", account) }))
                {
                    if (reader.Read())
                    { 
                        if (DBNull.Value != reader["account"])
                        {
                            usrLoc.Account = Convert.ToString(reader["account"]);
                        }
                        if (DBNull.Value != reader["confidence"])
                        {
                            usrLoc.Confidence = Convert.ToInt32(reader["confidence"]);
                        }
                        if (DBNull.Value != reader["latitude"])
                        {
                            usrLoc.Latitude = Convert.ToDouble(reader["latitude"]);
                        }
                        if (DBNull.Value != reader["longitude"])
                        {
                            usrLoc.Longitude = Convert.ToDouble(reader["longitude"]);
                        }
                        if (DBNull.Value != reader["precise"])
                        {
                            usrLoc.Precise = Convert.ToInt32(reader["precise"]);
                        }
                    }
                }
            }
            catch (System.Data.SQLite.SQLiteException ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据UserId获取店铺地理位置时出错：" + ex.ToString());
            }
            catch (Exception e)
            {
                // Any other exception, such as a column value that cannot be converted, is also
                // logged. The usrLoc already partly filled before the failure is still returned.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("根据UserId获取店铺地理位置时出错(Exception)：" + e.ToString());
            }

            return usrLoc;
        }
    }
}
