/*
 * LorroDorTableInfo pairs a restaurant area, a table and a table status for display, and copies
 * the people count from the status when it is built.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class LorroDorTableInfo
    {
        public LorroDorTableInfo(RestaurantArea restaurantArea, RestaurantTable restaurantTable, TableStatus tableStatus)
        {
            this.Area = restaurantArea;
            this.Table = restaurantTable;
            this.TableStatus = tableStatus;
            // Copied once: a null status gives 0, and later changes to TableStatus do not update
            // PeopleCount.
            this.PeopleCount = tableStatus?.PeopleCount ?? 0;
        }

        /// <summary>
        /// Joins the area and table names with no separator, and a null part becomes empty text.
        /// Quantity is never set here, so it stays 0 until assigned.
        /// </summary>
        public string TableInfo => $"{Area?.Name ?? ""}{Table?.Name ?? ""}";

        public string PeopleCountInfo => $"{PeopleCount}人";

        public RestaurantArea Area { get; set; }

        public RestaurantTable Table { get; set; }

        public TableStatus TableStatus { get; set; }

        /// <summary>
        /// 人数
        /// </summary>
        public int PeopleCount { get; set; }

        /// <summary>
        /// 点菜数量
        /// </summary>
        public decimal Quantity { get; set; }
    }
}
