/*
 * Checks that SchemaEnsurer.Ensure creates a unique index over two columns when one column name
 * contains a space. It builds an in-memory table definition, ensures it on an open connection,
 * then looks the index up in sqlite_master under the name the test expects.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using PeltaLin.DataKit.Sqlite;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class SchemaEnsurerTests
    {
        [Fact]
        public void IndexOverAColumnWithASpaceIsCreated()
        {
            // An in-memory database exists only while this connection is open, so every step uses
            // this one connection.
            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                var table = new TableDefinition
                {
                    Name = "Sales",
                    Columns = new List<ColumnDefinition> { new ColumnDefinition { Name = "store id", Type = "INTEGER" }, new ColumnDefinition { Name = "Code", Type = "TEXT" } },
                    Indexes = new List<IndexDefinition> { new IndexDefinition { Unique = true, Columns = new List<string> { "store id", "Code" } } }
                };

                Assert.True(SchemaEnsurer.Ensure(conn, new[] { table }));

                using (var cmd = conn.CreateCommand())
                {
                    // The expected name is idxu, the table and both columns joined by underscores,
                    // with the space in "store id" turned into an underscore.
                    cmd.CommandText = "SELECT count(*) FROM sqlite_master WHERE type='index' AND name='idxu_Sales_store_id_Code';";
                    Assert.Equal(1L, cmd.ExecuteScalar());
                }
            }
        }
    }
}
