/*
 * Serializable area record with a uid, a name and a nested list of table records, together with
 * the table record type itself.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    /// <summary>
    /// 餐厅区域及桌台信息
    /// </summary>
    [Serializable]
    public class RestaurantAreaWithTablesSync
    {
        public long uid { get; set; }
        public string name { get; set; }
        public List<RestaurantTablesSync> tables { get; set; }
    }

    [Serializable]
    public class RestaurantTablesSync
    {
        public long uid { get; set; }
        /// <summary>
        /// Each table also holds an area uid, separate from its nesting under
        /// RestaurantAreaWithTablesSync, and nothing here keeps the two consistent.
        /// </summary>
        public long restaurantAreaUid { get; set; }
        public string number { get; set; }
        public string name { get; set; }
        public int enable { get; set; }
        public DateTime createdDatetime { get; set; }
        public DateTime updatedDatetime { get; set; }
    }
}
