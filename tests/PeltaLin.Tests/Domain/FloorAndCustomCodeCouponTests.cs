using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using global::PosTouch.ViewModels.ChineseFoodPage;

    /// <summary>
    /// The table and coupon reads the till's screens make over its posDB, with the repositories the till's start
    /// maps: the restaurant floor's tiles of an area (the floor's TableRepositories; the floor's window and view
    /// model are WPF), the payment's custom-code coupon pickers by category (074 CustomCodeCouponSelectViewModel,
    /// PaymentModule's CouponSelectViewModel; their coupon items are WPF-bound), and the open-table rules of a table.
    /// </summary>
    [Collection("Domain database")]
    public class FloorAndCustomCodeCouponTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "floor-coupons-" + Guid.NewGuid().ToString("N"));

        public FloorAndCustomCodeCouponTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // the terrace (uid 1) is listed after the hall (uid 2) by its sort number
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name, areaType, sortNo) VALUES(1, '露台', 0, 2), (2, '大厅', 0, 1)");
                // hall: A2 before A1 by table order, A3 switched off, Q1 a queue-type table; terrace: T1
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType, tableOrder) VALUES(11, 2, 'A1', 1, 0, 2), (12, 2, 'A2', 1, NULL, 1), (13, 2, 'A3', 0, 0, 3), (14, 2, 'Q1', 1, 1, 4), (21, 1, 'T1', 1, 0, 1)");
                connection.ExecuteNonQuery("INSERT INTO promotionCouponCustomCodeCategory(uid, name, orderIndex) VALUES(7, '团购', 2), (8, '抖音', 1)");
                // category 7: two coupons with a code, one switched off, one without a code; category 8 holds none
                connection.ExecuteNonQuery("INSERT INTO promotionCoupon(uid, name, enable, customCode, customCodeCategoryUid) VALUES(101, '双人套餐券', 1, 'TG2', 7), (102, '代金券50', NULL, 'TG50', 7), (103, '旧券', 0, 'OLD', 7), (104, '满减券', 1, NULL, 7), (105, '新客券', 1, 'NEW', 0)");
                connection.ExecuteNonQuery("INSERT INTO restaurantOpenTableRule(uid, openTableType, ruleType, enable) VALUES(31, 2, 2, 1), (32, 2, 2, 1)");
                connection.ExecuteNonQuery("INSERT INTO restaurantOpenTableArea(ruleUid, tableUid) VALUES(31, 11), (31, 21)");
                connection.ExecuteNonQuery("INSERT INTO restaurantOpenTableProduct(ruleUid, productUid, promotionRuleUid) VALUES(31, 9001, 0), (32, 9002, 0)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void The_floor_lists_an_areas_switched_on_tables_in_table_order_and_the_whole_shop_by_area_order()
        {
            var tables = TableRepositories.Create().RestaurantTableRepository;

            Assert.Equal(new[] { "A2", "A1" }, tables.GetRangesByAreaSort(0, 2).Select(o => o.Name));
            Assert.Equal(new[] { "A2", "A1", "T1" }, tables.GetRangesByAreaSort(0).Select(o => o.Name));
            Assert.Equal(new[] { "Q1" }, tables.GetRangesByAreaSort(1).Select(o => o.Name));
        }

        [Fact]
        public void The_custom_code_coupon_pickers_list_a_categorys_enabled_coded_coupons_and_an_empty_category_none()
        {
            // what the pickers read (their coupon items are WPF-bound): the categories, then the coupons of each
            // (PaymentModule's CouponSelectViewModel), or all coded coupons split by category (074's picker)
            var coupons = ObjectsContainer.GetObject<ICouponRepository>();

            Assert.Equal(new long[] { 8, 7 }, coupons.GetPromotionCouponCustomCodeCategories().Select(o => o.Uid));
            Assert.Equal(new[] { "TG2", "TG50" }, coupons.GetCouponsByCustomCodeCategoryUid(7).Select(o => o.customCode).OrderBy(o => o));
            Assert.Empty(coupons.GetCouponsByCustomCodeCategoryUid(8));
            Assert.Equal(new[] { "NEW" }, coupons.GetCouponsWithCustomCode().Where(o => o.CustomCodeCategoryUid == 0).Select(o => o.customCode));
            Assert.Equal(new long[] { 102 }, coupons.GetCustomCodeCouponsWithCustomCodes("TG50", "OLD").Select(o => o.Uid));
        }

        [Fact]
        public void A_tables_open_table_rules_are_those_bound_to_it_and_table_zero_takes_the_unbound_ones()
        {
            var tables = ObjectsContainer.GetObject<IRestaurantTableRepository>();

            var rule = Assert.Single(tables.GetRestaurantOpenTableRulesByTableUid(21));
            Assert.Equal(31, rule.Rule.Uid);
            Assert.Equal(new long[] { 9001 }, rule.Products.Select(o => o.ProductUid));
            Assert.Equal(new long[] { 11, 21 }, rule.Tables.Select(o => o.TableUid).OrderBy(o => o));
            Assert.Equal(new long[] { 32 }, tables.GetRestaurantOpenTableRulesByTableUid(0).Select(o => o.Rule.Uid));
            Assert.Empty(tables.GetRestaurantOpenTableRulesByTableUid(12));
        }

        [Fact]
        public void The_floor_shows_each_parked_order_under_its_own_table()
        {
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO hangOrder(uId, areaUId, tableUId, markNo, datetime, totalAmount) VALUES(501, '2;', '11;', 1, '2024-05-01 12:00:00', 30), (502, '2;', '12;', 2, '2024-05-01 12:05:00', 18)");
            }

            // the held orders the Chinese-food floor (ucChineseFoodTakeOrderTable) puts on its tables
            var held = global::PosTouch.HangManager.GetHangOrderByAreaUIdForChineseFood(2);

            Assert.Equal(new long[] { 11, 12 }, held.Keys.OrderBy(o => o));
            Assert.Equal(502, Assert.Single(held[12]).UId);
        }
    }
}
