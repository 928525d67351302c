using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>The restaurant tables as the take-order screens read them (over the till's restaurantTable).</summary>
    public static class RestaurantTableManager
    {
        /// <summary>The dining tables (type 0) of the area in their order; a key keeps only the table of that name.</summary>
        public static List<RestaurantTable> GetRestaurantTableByAreaUId(long areaUId, string key)
        {
            return RestaurantTableService.GetRestaurantTableByAreaUId(areaUId, key, 0);
        }

        /// <summary>The tables of the uids given.</summary>
        public static List<RestaurantTable> GetRestaurantTableByTableUIds(IEnumerable<long> tableUids)
        {
            return RestaurantTableService.GetRestaurantTableByTableUIds(tableUids);
        }

        /// <summary>The table of the uid (null when there is none).</summary>
        public static RestaurantTable GetRestaurantTableByUId(long uId)
        {
            return RestaurantTableService.GetRestaurantTableByUId(uId);
        }
    }
}
