/*
 * These tests check a package group built from package 300's options in posDB and the weight of
 * each option given in the unit passed in. The constructor seeds three products, their options and
 * their weights, one of which is 0. The test also checks that choosing an option hands that option
 * to the callback given to the group.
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
    using global::PosTouch.ViewModels.TicketViewModels;

    /// <summary>
    /// A package group of the till (ProductPackageGroupViewModel) reads its options from posDB through the package
    /// repository the till's start maps, and gives each option's weight in the package product's base unit.
    /// </summary>
    [Collection("Domain database")]
    public class ProductPackageGroupTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ptt-package-" + Guid.NewGuid().ToString("N"));

        public ProductPackageGroupTests()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            Program.InitializeDomain(Path.Combine(dir, "PosDB", "posDB.db"));
            using (var connection = DBConnectionFactory.CreateByPath(dir, Databases.PosDb))
            {
                // The three option products are stored in uid order, and the group keeps that
                // order.
                Execute(connection, "INSERT INTO product (uId, name, enable) VALUES (21, '纸盒', 1), (22, '麻袋', 1), (23, '标签', 1)");
                Execute(connection, "INSERT INTO productPackageOption (uid, packageUid, optionProductUid, optionProductName, quantity) VALUES (1, 300, 21, '纸盒', 1), (2, 300, 22, '麻袋', 1), (3, 300, 23, '标签', 1)");
                // All three weights use weightUnit 1. The 0 weight tests that an option without a
                // weight stays at 0 after conversion.
                Execute(connection, "INSERT INTO productCommonAttribute (productUid, weight, weightUnit) VALUES (21, 0.5, 1), (22, 2, 1), (23, 0, 1)");
            }
        }

        public void Dispose()
        {
            DBConnectionFactory.CloseConnections(Databases.PosDb);
            SQLiteConnection.ClearAllPools();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void The_options_weights_are_given_in_the_package_products_base_unit()
        {
            ProductPackageItemViewModel chosen = null;
            // "克" is the base unit the weights are given in. The callback is how the group reports
            // the option the user chooses, and here it just records that option.
            var group = new ProductPackageGroupViewModel(new ProductPackage { uid = 300, name = "包装" }, "克", o => chosen = o);

            Assert.Equal("包装", group.Name);
            var options = group.ProductPackageItemViewModels;
            Assert.Equal(new[] { "纸盒", "麻袋", "标签" }, options.Select(o => o.Name).ToArray());
            // Trace: the stored 0.5 is multiplied by 1000 into the base unit, which gives 500.
            // Option 2's 2 gives 2000 the same way.
            Assert.Equal(500m, options[0].Weight);   // 0.5 kg
            Assert.Equal(2000m, options[1].Weight);  // 2 kg
            Assert.Equal(0m, options[2].Weight);     // no weight: nothing converted

            // Running the select command passes the option object itself to the callback, not a
            // copy.
            options[1].SelectCommand.Execute(null);
            Assert.Same(options[1], chosen);
        }
    }
}
