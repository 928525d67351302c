/*
 * Checks the SQL text that SqlStatements builds for UPDATE, INSERT, upsert and SELECT. This covers
 * quoting of string values, splitting of column and value lists, culture-independent decimals, and
 * the layout of joins, ordering and paging. The upsert and the select are also run on an in-memory
 * SQLite database, which shows the text is accepted and returns the expected rows.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class SqlBuilderTests
    {
        [Fact]
        public void UpdateRendersSetAndConditions()
        {
            // The true argument makes the IN condition join with OR, and the apostrophe in O'Neil
            // is doubled inside the quoted value.
            string sql = SqlStatements.Update("customer")
                .Set("name", "@name")
                .Where("id=@id")
                .WhereIn("lastName", new[] { "O'Neil", "Li" }, true)
                .ToSql();

            Assert.Equal("UPDATE customer SET name=@name WHERE id=@id OR lastName IN ('O''Neil','Li')", sql);
        }

        [Fact]
        public void InsertKeepsAQuotedValueWithACommaWhole()
        {
            // Both lists are split at commas and trimmed, but the comma inside the quoted 'a, b'
            // does not split that value.
            string sql = SqlStatements.Insert("note").Columns("id, text").Values("@id, 'a, b'").ToSql();
            Assert.Equal("INSERT INTO note (id,text) VALUES (@id,'a, b')", sql);
        }

        [Fact]
        public void WhereInDecimalsIgnoreACommaDecimalCulture()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // German formatting writes 1.5 as 1,5, which would break the IN list, and the expected
            // text keeps the point.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                string sql = SqlStatements.Update("product").Set("enable", "0").WhereIn("price", new[] { 1.5m, 2m }).ToSql();
                Assert.Equal("UPDATE product SET enable=0 WHERE price IN (1.5,2)", sql);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UpsertUpdatesTheConflictingRow()
        {
            string sql = SqlStatements.InsertOrUpdate("info")
                .Columns("orderNo, flag")
                .Values("@orderNo, @flag")
                .Conflict("orderNo")
                .ToSql();
            // flag, the only column besides the conflict key, is set from excluded, the row whose
            // insert conflicted.
            Assert.Equal("INSERT INTO info (orderNo,flag) VALUES (@orderNo,@flag) ON CONFLICT(orderNo) DO UPDATE SET flag=excluded.flag", sql);

            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                // not a program table: the SQL builder's own test table for its upsert
                conn.ExecuteNonQuery("create table info (orderNo text primary key, flag int)");
                conn.ExecuteNonQuery(sql, new SQLiteParameter("@orderNo", "A1"), new SQLiteParameter("@flag", 1));
                // The second insert with the same key updates the existing row, so one row remains
                // and its flag is 2.
                conn.ExecuteNonQuery(sql, new SQLiteParameter("@orderNo", "A1"), new SQLiteParameter("@flag", 2));

                var table = conn.GetDataTable("select flag from info");
                Assert.Equal(1, table.Rows.Count);
                Assert.Equal(2, Convert.ToInt32(table.Rows[0][0]));
            }
        }

        [Fact]
        public void SelectWithJoinOrderAndPagingRunsOnSqlite()
        {
            var select = SqlStatements.Select("p.name", "c.name AS category")
                .From("product p")
                .LeftOuterJoin(new TableClause("category c"), "c.uid = p.categoryUid")
                .Where("p.price > @min")
                .OrderBy("p.price", desc: true)
                .Limit(2)
                .Offset(1);
            Assert.Equal("SELECT p.name,c.name AS category FROM product p LEFT OUTER JOIN category c ON c.uid = p.categoryUid WHERE p.price > @min ORDER BY p.price DESC LIMIT 2 OFFSET 1", select.ToSql());

            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                // not a program table: the SQL builder's own test tables (in memory) for its join, order and paging
                conn.ExecuteNonQuery("create table product (name text, price int, categoryUid int); create table category (uid int, name text);"
                    + "insert into category values (1, 'tea'); insert into product values ('a', 1, 1), ('b', 2, 1), ('c', 3, null), ('d', 4, 1);");
                var min = new SQLiteParameter("@min", 1);
                var rows = conn.GetDataTable(select.ToSql(), min);
                // Prices above 1 are b, c and d. Descending order gives d, c, b, and offset 1 with
                // limit 2 leaves c then b.
                Assert.Equal(new[] { "c", "b" }, new[] { rows.Rows[0][0], rows.Rows[1][0] });
                // c has no categoryUid, so the left join yields null for its category.
                Assert.Equal(DBNull.Value, rows.Rows[0][1]);

                var cheap = SqlStatements.Select("name").From("product").Where("price < 3");
                var next = SqlStatements.Select("name").From("product").Where("price > 1").OrderBy("price").Limit(1);
                // cheap gives a and b, and next gives b. The union drops the duplicate, so the
                // count is 2.
                var count = SqlStatements.Select("name").From(cheap.Union(next)).ToCount();
                // SQLite returns counts as 64-bit integers, hence 2L.
                Assert.Equal(2L, conn.ExecuteScalar(count.ToSql()));
            }
        }
    }
}
