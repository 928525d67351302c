/*
 * Plain data for a top-level category: its uid, a separate display uid, its name and its child
 * uids.
 */
using System.Collections.Generic;

namespace PeltaLin.StockTakingModule
{
    public class CategoryTopLevelItem
    {
        public long Uid { get; set; }
        public long ShowUid { get; set; }
        public string Name { get; set; }
        public List<long> ChildrenList { get; set; }
    }
}
