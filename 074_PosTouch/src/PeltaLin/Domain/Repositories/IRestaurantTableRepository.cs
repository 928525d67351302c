/*
 * Declares restaurant table reads: one table by uid, or a list filtered by an integer table type.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IRestaurantTableRepository
    {
        RestaurantTable GetRestaurantTableByUId(long uId);

        IEnumerable<RestaurantTable> GetRestaurantTableList(int tableType);
    }
}
