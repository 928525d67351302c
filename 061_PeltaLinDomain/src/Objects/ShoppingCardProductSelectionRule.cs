/*
 * Holds the product selection rule of a shopping card rule and builds it from a DataRow.
 * IsIncludeAll is an integer flag. Create fills only the scalar columns and leaves
 * ShoppingCardProductSelectionRuleItems null, so code that loads the items must assign the list
 * before anything reads it.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class ShoppingCardProductSelectionRule
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public long ShoppingCardRuleUid { get; set; }
        public int IsIncludeAll { get; set; }
        /// <summary>
        /// 有效产品方案详情
        /// </summary>
        public List<ShoppingCardProductSelectionRuleItem> ShoppingCardProductSelectionRuleItems { get; set; }

        public static ShoppingCardProductSelectionRule Create(DataRow row)
        {
            return new ShoppingCardProductSelectionRule
            { 
                Uid = row.GetValue<long>("uid", 0L),
                UserId = row.GetValue<long>("userId", 0L),
                ShoppingCardRuleUid = row.GetValue<long>("shoppingCardRuleUid", 0L),
                IsIncludeAll = row.GetValue<int>("isIncludeAll", 0),
            };
        }
    }
}
