/*
 * Reads restaurant areas from the PeltaLinMobile SQLite database by area type, by uid or by a uid
 * list, and looks up an area's seating fee name. Each method runs its query on a connection opened
 * in a using block and maps rows with RestaurantArea.Create, or reads a single column. Query
 * errors are caught and logged. The caller then gets an empty array, the default fee name or the
 * initial object instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Select;
using PeltaLin.Infrastructure.Extensions;


namespace PeltaLin.Domain.Repositories.Implementations
{
    public class RestaurantAreaRepsoitory : IRestaurantAreaRepsoitory
    {
        /// <summary>
        /// 根据区域类型获取区域列表
        /// </summary>
        public IEnumerable<RestaurantArea> GetRanges(int areaType)
        {
            // ifnull turns a NULL areaType into 0, so a request for type 0 also returns areas with
            // no type set.
            var sqlText = "SELECT a.* FROM restaurantArea a " +
                "where ifnull(a.areaType,0)= @areaType";
            try
            {
                DataTable dt;
                using (DBThreadConnection dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbThreadConnection.GetDataTable(sqlText, new SQLiteParameter("@areaType", areaType));
                }
                var rs = dt.ToObjects(row => RestaurantArea.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new RestaurantArea[0];
            }
        }

        public IEnumerable<RestaurantArea> GetRangesBySortNo(int areaType)
        {
            // Rows are ordered by sortNo and fall back to uid where sortNo is NULL. Areas with
            // sortNo 5, with NULL and uid 3, and with sortNo 1 come out as 1, 3, 5.
            var sqlText = "SELECT a.* FROM restaurantArea a " +
                "where ifnull(a.areaType,0)= @areaType order by ifnull(a.sortNo, a.uid)";
            try
            {
                DataTable dt;
                using (DBThreadConnection dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbThreadConnection.GetDataTable(sqlText, new SQLiteParameter("@areaType", areaType));
                }
                var rs = dt.ToObjects(row => RestaurantArea.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new RestaurantArea[0];
            }
        }

        public string GetSeatingFeeNameByUId(long uId)
        {
            var sqlText = "SELECT seatingFeeName FROM restaurantArea WHERE UId = @UId";
            // This default is returned when the query fails, finds no row, or yields a null or
            // empty name.
            string result = "餐位费";
            try
            {
                DataTable dt;
                using (DBThreadConnection dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbThreadConnection.GetDataTable(sqlText, new SQLiteParameter("@UId", uId));
                }
                // The null-conditional leaves getResult null when dt is null, so the default is
                // kept.
                var getResult = dt?.FirstOrDefault(row => row.GetValue<string>("seatingFeeName"));

                if (!string.IsNullOrEmpty(getResult))
                    result = getResult;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }


        /// <summary>
        /// With a null or empty array no WHERE clause is added, so every area is returned.
        /// </summary>
        public IEnumerable<RestaurantArea> GetRangesByUids(string[] uids)
        {
            var sqlText = "SELECT a.* FROM restaurantArea a ";
            var parameters = new List<DbParameter>();
            if (uids?.Any() == true)
            {
                // Each uid gets its own numbered parameter. For example, {'4','9'} gives 'where
                // uId in (@uid0,@uid1)' bound to '4' and '9'.
                var parameterNames = uids.Select((uid, index) => "@uid" + index).ToArray();
                sqlText += " where uId in (" + string.Join(",", parameterNames) + ")";
                parameters.AddRange(uids.Select((uid, index) => (DbParameter)new SQLiteParameter("@uid" + index, uid)));
            }

            try
            {
                DataTable dt;
                using (DBThreadConnection dbThreadConnection = DBConnectionFactory.Create(Databases.PeltaLinMobile))
                {
                    dt = dbThreadConnection.GetDataTable(sqlText, parameters.ToArray());
                }
                var rs = dt.ToObjects(row => RestaurantArea.Create(row));
                return rs;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                return new RestaurantArea[0];
            }
        }

        /// <summary>
        /// The result starts as a new, empty RestaurantArea, which is what a failed query returns.
        /// When the query succeeds but no row matches, FirstOrDefault yields the type's default
        /// instead.
        /// </summary>
        public RestaurantArea GetByUid(long uid)
        {
            RestaurantArea restaurantArea = new RestaurantArea();

            var querySql = SqlStatements.Select("*").From("restaurantArea").Where("uid = @uid").ToSql();

            try
            {
                DataTable dt;
                using (DBThreadConnection dbThreadConnection = DBThreadConnection.GetThreadConnection(Databases.PeltaLinMobile))
                {
                    dt = dbThreadConnection.GetDataTable(querySql, new SQLiteParameter("@uid", uid));
                }

                restaurantArea = dt.ToObjects(row => RestaurantArea.Create(row)).FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据uid获取RestaurantArea异常！", ex);
            }

            return restaurantArea;
        }
    }
}
