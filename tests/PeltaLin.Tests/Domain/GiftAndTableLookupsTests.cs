using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Domain
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// Names looked up through the repositories ObjectInitializer maps, over a till posDB: a charge
    /// rule's gift text (shopping card rule, pass product, coupon) and the tables of the deposit module's table picker and the receipts.
    /// </summary>
    [Collection("Domain database")]
    public class GiftAndTableLookupsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "gift-table-" + Guid.NewGuid().ToString("N"));

        public GiftAndTableLookupsTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO shoppingCardRule(uid, name, enable) VALUES(6, 'Fruit card', 1), (7, 'Old card', 0)");
                connection.ExecuteNonQuery("INSERT INTO Passproduct(uid, enable, description, price) VALUES(9, 1, '10 washes', 99)");
                connection.ExecuteNonQuery("INSERT INTO promotionCoupon(uid, name, enable) VALUES(5, '5 off', 0)");
                connection.ExecuteNonQuery("INSERT INTO restaurantArea(uId, name, areaType, sortNo) VALUES(1, 'Hall', 0, 1)");
                connection.ExecuteNonQuery("INSERT INTO restaurantTable(uId, restaurantAreaUId, name, enable, tableType) VALUES(11, 1, 'A1', 1, NULL), (12, 1, 'A2', 0, 0), (13, 1, 'Q1', 1, 1), (14, 1, 'A3', 1, 0)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Charge_gift_text_names_the_gifted_card_rule_pass_and_coupon()
        {
            Assert.StartsWith("Fruit card(", new ChargeRuleGiftItem { GiftType = 1, GiftShoppingCardRuleUid = 6, GiftAmount = 50 }.ToName());
            Assert.StartsWith("(", new ChargeRuleGiftItem { GiftType = 1, GiftShoppingCardRuleUid = 7, GiftAmount = 50 }.ToName()); // disabled rule: no name
            Assert.StartsWith("10 washes(99", new ChargeRuleGiftItem { GiftType = 5, GiftPassProductUid = 9 }.ToName());
            Assert.Equal("", new ChargeRuleGiftItem { GiftType = 5, GiftPassProductUid = 10 }.ToName());
            Assert.Equal("优惠券[5 off]", new ChargeRuleGiftItem { GiftType = 3, GiftCouponUid = 5 }.ToName()); // a disabled coupon still named
            Assert.Equal("优惠券", new ChargeRuleGiftItem { GiftType = 3, GiftCouponUid = 6 }.ToName());
        }

        [Fact]
        public void Table_lookups_give_the_picker_the_enabled_ordinary_tables_and_the_receipt_any_table()
        {
            // as the deposit module's TableSelectViewModel and the print templates' BaseTemp call it
            // (the picker itself is a WPF view model)
            var tables = ObjectsContainer.GetObject<IRestaurantTableRepository>();
            Assert.Equal(new[] { "A1", "A3" }, tables.GetRanges(0, new long[] { }).Select(o => o.Name).OrderBy(o => o));
            Assert.Empty(tables.GetRanges(0, 2));
            Assert.Equal(1, tables.GetRestaurantTableByUId(12).RestaurantAreaUId); // disabled, still named on its tickets
            Assert.Null(tables.GetRestaurantTableByUId(15));
        }
    }
}
