/*
 * Holds one display setting for a cart bar button: its key, whether it is shown and its sort
 * position, filled from a database row.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ShoppingcartBarItemConfig
    {
        public string Key { get; set; }
        public int IsDisplay { get; set; }

        public int SortNum { get; set; }

        /// <summary>
        /// Reads "isDisplay" and "sortNum" as int and "key" as string. Because IsDisplay is an int,
        /// callers compare it against a number rather than testing it as a bool.
        /// </summary>
        public static ShoppingcartBarItemConfig Create(DataRow dataRow)
        {
            ShoppingcartBarItemConfig item = new ShoppingcartBarItemConfig()
            {
                IsDisplay = dataRow.GetValue<int>("isDisplay"),
                SortNum = dataRow.GetValue<int>("sortNum"),
                Key = dataRow.GetValue<string>("key"),
            };

            return item;
        }
    }
}
