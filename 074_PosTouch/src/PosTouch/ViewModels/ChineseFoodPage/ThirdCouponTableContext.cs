/*
 * Bundles a table status with its table and area for coupon scanning, after checking that the
 * three agree. The constructor is private, so Create is the only way in. It rejects mismatched
 * ids, so the stored Uids and objects describe the same table.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public sealed class ThirdCouponTableContext
    {
        private ThirdCouponTableContext(TableStatus status, RestaurantTable table, RestaurantArea area)
        {
            // Ids come from status, and Create has already checked that they equal table.UId and
            // area.UId.
            TableStatusUid = status.Uid;
            TableUid = status.TableUid;
            RegionUid = status.RegionUid;
            Table = table;
            Area = area;
            // Example: area "Hall" and table "A1" give "Hall A1".
            TableInfo = string.Format("{0} {1}", area.Name, table.Name);
        }

        public long TableStatusUid { get; private set; }

        public long TableUid { get; private set; }

        public long RegionUid { get; private set; }

        public RestaurantTable Table { get; private set; }

        public RestaurantArea Area { get; private set; }

        public string TableInfo { get; private set; }

        public static ThirdCouponTableContext Create(TableStatus status, RestaurantTable table, RestaurantArea area)
        {
            // A null status gives ArgumentNullException. A missing table or area, or any id
            // mismatch, gives InvalidOperationException.
            if (status == null)
            {
                throw new ArgumentNullException("status");
            }
            if (table == null)
            {
                throw new InvalidOperationException("券扫码桌台数据不存在。");
            }
            if (area == null)
            {
                throw new InvalidOperationException("券扫码区域数据不存在。");
            }
            if (table.UId != status.TableUid)
            {
                throw new InvalidOperationException("券扫码桌台不一致。");
            }
            // Also requires the table to belong to this area, not only that each object matches
            // the status.
            if (area.UId != status.RegionUid || table.RestaurantAreaUId != area.UId)
            {
                throw new InvalidOperationException("券扫码区域不一致。");
            }

            return new ThirdCouponTableContext(status, table, area);
        }
    }
}
