/*
 * Maps category uids to their names with one parameterised query, keeping the caller's order and
 * duplicates and dropping uids that have no category row.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 商品分类名称: the names of the given categories (table category), in the order of the uids given.
    /// </summary>
    public class ProductCategoriesRepository : IProductCategoriesRepository
    {
        public IEnumerable<string> GetCategoriesName(IEnumerable<long> categories)
        {
            // A null argument is treated as an empty list and answered without touching the
            // database.
            var uids = (categories ?? Enumerable.Empty<long>()).ToList();
            if (uids.Count == 0)
            {
                return new List<string>();
            }
            var parameters = new List<SQLiteParameter>();
            // Only distinct uids become parameters; PosDbRows.InList fills parameters and returns
            // their placeholders for the IN clause.
            string sql = "SELECT uid, name FROM category WHERE uid IN (" + PosDbRows.InList(uids.Distinct(), parameters) + ")";
            // Grouping by uid keeps ToDictionary from throwing if two rows share a uid, and the
            // first name wins.
            var names = PosDbRows.Query<CategoryName>(sql, parameters.ToArray()).GroupBy(c => c.uid).ToDictionary(g => g.Key, g => g.First().name);
            // Example: input [4, 2, 4] with no row for 2 yields the name of 4 twice.
            return uids.Where(names.ContainsKey).Select(u => names[u]).ToList();
        }

        private class CategoryName
        {
            public long uid { get; set; }
            public string name { get; set; }
        }
    }
}
