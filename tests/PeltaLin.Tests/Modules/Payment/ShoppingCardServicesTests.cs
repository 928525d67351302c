/*
 * Checks that the shopping-card service, taken from the object container, turns a member's
 * ShoppingCard records into DTOs that carry the rule name, the category basis, the owner and a
 * validity flag. The constructor builds a fresh posDB in a temp folder for each test. It then
 * seeds two rules: 6 is enabled and 7 is disabled. Two basis rows tie rule 6 to categories 31 and
 * 32. Dispose closes the connections and pools before it deletes the folder. The Card helper
 * builds cards for rule user 88.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;

    /// <summary>
    /// IShoppingCardServices as ObjectInitializer maps it and ShoppingCardRuleManager calls it on a member's
    /// cards, over a till posDB holding the card rules and their category basis.
    /// </summary>
    [Collection("Domain database")]
    public class ShoppingCardServicesTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "shopping-card-" + Guid.NewGuid().ToString("N"));

        public ShoppingCardServicesTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb); // the connections earlier tests left
            global::PosTouch.Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                connection.ExecuteNonQuery("INSERT INTO shoppingCardRule(uid, name, enable) VALUES(6, 'Fruit card', 1), (7, 'Old card', 0)");
                connection.ExecuteNonQuery("INSERT INTO shoppingCardBasis(uid, shoppingCardRuleUserId, shoppingCardRuleUid, categoryUid) VALUES(1, 0, 6, 31), (2, 0, 6, 32)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// startDays and expireDays are day offsets from now. The default start of -1 makes the
        /// card already started, and a null expireDays leaves ExpireDateTime unset.
        /// </summary>
        private static ShoppingCard Card(long uid, long rule, decimal balance, int startDays = -1, int? expireDays = null) => new ShoppingCard
        {
            UId = uid, ShoppingCardRuleUid = rule, ShoppingCardRuleUserId = 88, Balance = balance, createUserCompany = "HQ",
            StartUseDateTime = DateTime.Now.AddDays(startDays), ExpireDateTime = expireDays.HasValue ? DateTime.Now.AddDays(expireDays.Value) : (DateTime?)null
        };

        [Fact]
        public void MembersCards_GetTheirRuleNameCategoriesAndOwner()
        {
            var dto = ObjectsContainer.GetObject<IShoppingCardServices>(false).BuildToShoppingCardDtos(new List<ShoppingCard> { Card(1, 6, 50m) }).Single();

            // The owner 88 and the company HQ come straight from the Card helper. The name and the
            // categories come from the seeded rule 6.
            Assert.Equal(("Fruit card", 0, 50m, 88L, "HQ"), (dto.Name, dto.Flag, dto.Balance, dto.ShoppingCardRuleUserUid, dto.createUserCompany));
            Assert.Equal(new long[] { 31, 32 }, dto.Basis.Select(b => b.CategoryUid).ToArray());
        }

        [Fact]
        public void Flags_MarkExpiredNotYetValidAndEmptyCards_AndAnUnknownRuleIsNamedSo()
        {
            var dtos = ObjectsContainer.GetObject<IShoppingCardServices>(false).BuildToShoppingCardDtos(new List<ShoppingCard>
            {
                Card(1, 6, 50m, expireDays: -1), Card(2, 6, 50m, startDays: 2), Card(3, 6, 0m), Card(4, 7, 10m)
            });

            // Sorted by uid, cards 1 to 4 give these flags: -1 because it expired yesterday, 2
            // because it starts in two days, 1 because its balance is zero, and 0 because it is
            // funded and in date on rule 7.
            Assert.Equal(new[] { -1, 2, 1, 0 }, dtos.OrderBy(d => d.UId).Select(d => d.Flag).ToArray());
            Assert.StartsWith("未知", dtos.Single(d => d.UId == 4).Name);   // disabled rule 7 reads as no rule
            Assert.Equal(2L, dtos.Last().UId);   // ordered by start time last, so the not-yet-valid card ends the list
        }
    }
}
