using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>The restaurant areas as the table screens read them (over the till's restaurantArea).</summary>
    public static class RestaurantAreaManager
    {
        /// <summary>The area of the uid; null when there is none.</summary>
        public static RestaurantArea GetRestaurantAreaByUId(long uId)
        {
            return RestaurantAreaService.GetRestaurantAreaByUId(uId);
        }
    }
}
