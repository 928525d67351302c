/*
 * These tests check the package product picker with one fixed product and two option products that
 * share an option group of three. The constructor builds a fresh posDB in a folder of its own, and
 * Dispose removes that folder. The test raises the two options one after the other and checks that
 * the group total never goes over its limit.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Xunit;

namespace PeltaLin.Tests.PosTouch.Tickets
{
    using PeltaLin.Domain.Objects;
    using global::PosTouch;
    using global::PosTouch.ViewModels.PackageProduct;

    /// <summary>
    /// The package product picker keeps an option group within its number of items: raising one
    /// item past the group's optionQuantity takes the excess from the item picked first.
    /// </summary>
    [Collection("Domain database")]
    public class PackageProductGroupTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, so a database left behind by one test never
        /// feeds into another.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-packageproduct-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Connections an earlier test left open on posDB are closed first. Then the till's start
        /// builds the database under this folder, and the connection factory is pointed at the same
        /// folder so later connections open that file.
        /// </summary>
        public PackageProductGroupTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            DBConnectionFactory.UseBaseDirectory(dir);
        }

        /// <summary>
        /// Pools are cleared before the folder is deleted. An IOException from a file still in use
        /// is ignored, so cleanup never fails the test.
        /// </summary>
        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        [Fact]
        public void Raising_an_option_past_the_group_limit_takes_the_excess_from_the_first_picked()
        {
            var page = new PackageProductPageViewModel(
                new Product { uId = 1, name = "双人套餐" },
                new[]
                {
                    new Product { uId = 10, name = "米饭" },
                    new Product { uId = 11, name = "可乐", optionQuantity = 3 },
                    new Product { uId = 12, name = "雪碧", optionQuantity = 3 },
                });

            // The product without an optionQuantity forms a group that is not an option group, and
            // its single item is already selected.
            var fixedGroup = page.PackageGroups[0];
            Assert.False(fixedGroup.IsProductOption);
            Assert.True(fixedGroup.PackageProductItemViewModels.Single().IsSelect);

            // Cola and sprite both carry optionQuantity 3, so they share one option group whose
            // limit is 3.
            var options = page.PackageGroups[1];
            Assert.Equal(3, options.OptionQuantity);
            var cola = options.PackageProductItemViewModels[0];
            var sprite = options.PackageProductItemViewModels[1];
            // Trace: cola goes to 1, then 2. Sprite goes to 1, which makes the total 3. Sprite's
            // next press would make the total 4, one over the limit, so that one is taken from
            // cola as the first item picked. The result is cola 1 and sprite 2.
            cola.AddNumberCommand.Execute(null);
            cola.AddNumberCommand.Execute(null);
            sprite.AddNumberCommand.Execute(null);
            sprite.AddNumberCommand.Execute(null);

            // The total stays at the limit of 3, so the group check passes.
            Assert.Equal(1m, cola.Quantity);
            Assert.Equal(2m, sprite.Quantity);
            Assert.True(page.ValidateOptionGroups());
        }
    }
}
