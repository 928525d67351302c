/*
 * Requests a restaurant table picker filtered by integer area and table types. The picked table
 * and area, both null at first, come back together with HasSelected.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestRestaurantTableEvent : BaseEvent<RequestRestaurantTableArgs> { }

    public class RequestRestaurantTableArgs : BaseWindowOwner
    {
        public int AreaType { get; set; }

        public int TableType { get; set; }

        public bool HasSelected { get; set; }

        public RestaurantTable SelectedTable { get; set; } = null;

        public RestaurantArea SelectedArea { get; set; } = null;
    }
}
