using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>The restaurant areas as the table screens read them (over the till's restaurantArea).</summary>
    public static class RestaurantAreaManager
    {
        /// <summary>The areas of the type given (0: the dining areas).</summary>
        public static IList<RestaurantArea> GetAllRestaurantAreas(int areaType)
        {
            return RestaurantAreaService.GetAllRestaurantAreas(areaType);
        }

        /// <summary>The area of the uid; null when there is none.</summary>
        public static RestaurantArea GetRestaurantAreaByUId(long uId)
        {
            return RestaurantAreaService.GetRestaurantAreaByUId(uId);
        }
    }
}
