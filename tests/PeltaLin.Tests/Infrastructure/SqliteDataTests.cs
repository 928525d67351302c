/*
 * Checks that GetPageDatas returns one page of a select's rows along with the total count of all
 * rows the select matches.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using Xunit;

namespace PeltaLin.Tests.Infrastructure
{
    public class SqliteDataTests
    {
        [Fact]
        public void PageReadsItsRowsAndTheTotal()
        {
            using (var conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
                // not a program table: the SQLite data extensions' own test table for their paging
                conn.ExecuteNonQuery("create table item (id int)");
                for (int i = 1; i <= 5; i++)
                {
                    conn.ExecuteNonQuery("insert into item values (@id)", new SQLiteParameter("@id", i));
                }

                var select = SqlStatements.Select("id").From("item").Where("id > 1");
                // Ids 2 to 5 match, so the total is 4. Page 2 at three rows a page skips 2, 3 and
                // 4 and leaves only 5.
                var page = conn.GetPageDatas(select, 2, 3, out int total);

                Assert.Equal(4, total);
                Assert.Equal(1, page.Rows.Count);
                Assert.Equal(5, Convert.ToInt32(page.Rows[0][0]));
            }
        }
    }
}
