/*
 * Describes a restaurant area: its id, name, owning user id, sort order, type, swap-table print
 * switch and table count. It also builds one from a DataRow, and -9999 is reserved as the
 * joined-table area id.
 */
using System;
using System.Data;

using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class RestaurantArea
    {
        /// <summary>
        /// 联台区域ID
        /// </summary>
        public const long LORRODOR_UID = -9999L;
        /// <summary>
        /// [Serializable] serializes fields, so renaming these backing fields changes the
        /// serialized form.
        /// </summary>
        private long uId;
        private string name;
        private long userId;

        public long UId
        {
            get { return uId; }
            set { uId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public long UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public int? sortNo { get; set; }

        public int? areaType { get; set; }

        /// <summary>
        /// 换桌是否启用（换桌打印开关,若开启区域将强制打印，不区分打印机端口，0不启用，1启用）
        /// </summary>
        public int? swapTableEnablePrinter { get; set; }

        /// <summary>
        /// 此区域桌子数
        /// </summary>
        public int TableCount { get; set; }

        /// <summary>
        /// 根据数据构建
        /// </summary>
        /// <param name="row">数据串</param>
        /// <returns>餐厅区域</returns>
        internal static RestaurantArea Create(DataRow row)
        {
            // TableCount is not read from the row and stays 0. areaType and sortNo use
            // non-nullable reads, so they always get a value and never null even though the
            // properties are nullable, while swapTableEnablePrinter keeps a nullable read.
            return new RestaurantArea
            {
                Name = row.GetValue<string>("Name"),
                UId = row.GetValue<long>("UId"),
                UserId = row.GetValue<long>("UserId"),
                areaType = row.GetValue<int>("areaType"),
                sortNo = row.GetValue<int>("sortNo"),
                swapTableEnablePrinter = row.GetNullableValue<int>("swapTableEnablePrinter")
            };
        }
    }
}
