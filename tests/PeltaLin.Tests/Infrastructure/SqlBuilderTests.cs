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
            string sql = SqlStatements.Update("customer")
                .Set("name", "@name")
                .Where("id=@id")
                .WhereIn("lastName", new[] { "O'Neil", "Li" }, true)
                .ToSql();

            Assert.Equal("UPDATE customer SET name=@name WHERE id=@id OR lastName IN ('O''Neil','Li')", sql);
        }

        [Fact]
        public void UpsertUpdatesTheConflictingRow()
        {
            string sql = SqlStatements.InsertOrUpdate("info")
                .Columns("orderNo, flag")
                .Values("@orderNo, @flag")
                .Conflict("orderNo")
                .ToSql();
            Assert.Equal("INSERT INTO info (orderNo,flag) VALUES (@orderNo,@flag) ON CONFLICT(orderNo) DO UPDATE SET flag=excluded.flag", sql);

            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                conn.ExecuteNonQuery("create table info (orderNo text primary key, flag int)");
                conn.ExecuteNonQuery(sql, new SQLiteParameter("@orderNo", "A1"), new SQLiteParameter("@flag", 1));
                conn.ExecuteNonQuery(sql, new SQLiteParameter("@orderNo", "A1"), new SQLiteParameter("@flag", 2));

                var table = conn.GetDataTable("select flag from info");
                Assert.Equal(1, table.Rows.Count);
                Assert.Equal(2, Convert.ToInt32(table.Rows[0][0]));
            }
        }
    }
}
