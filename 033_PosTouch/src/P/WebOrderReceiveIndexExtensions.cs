/*
 * Numbers web order rows from a list of package uids, one per row, where 0 marks a standalone
 * item. A first pass collects the row positions of each package. A second pass walks the rows in
 * order and gives a running display number to each standalone row and to each package's first
 * appearance, emitting all rows of that package together at that point. Package rows that were
 * interleaved in the input therefore come out adjacent. The two Format methods turn the resulting
 * indexes into printed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.P
{
    static class WebOrderReceiveIndexCalculator
    {
        internal static IList<WebOrderReceiveIndex> Calculate(IList<long> packageUids)
        {
            IList<WebOrderReceiveIndex> items = new List<WebOrderReceiveIndex>();

            if (null == packageUids
                || packageUids.Count == 0)
            {
                return items;
            }

            // Maps each nonzero uid to its row positions in input order.
            IDictionary<long, IList<int>> groupItemIndexies = new Dictionary<long, IList<int>>();

            for (int j = 0; j < packageUids.Count; j++ )
            {
                long pu = packageUids[j];

                if (pu != 0L)
                {
                    IList<int> indexies;

                    if (!groupItemIndexies.TryGetValue(pu, out indexies))
                    {
                        indexies = new List<int>();
                        groupItemIndexies.Add(pu, indexies);
                    }

                    indexies.Add(j);
                }
            }

            {
                int index = 0;
                ISet<long> groupUids = new HashSet<long>();

                // Input [0, 7, 0, 7] gives (source 0, display 1, item 1), (1, 2, 1), (3, null, 2),
                // (2, 3, 3). The second 7 is skipped because its row was already emitted.
                for (int i = 0; i < packageUids.Count; i++)
                {
                    long pu = packageUids[i];

                    if (pu == 0L)
                    {
                        // A standalone row uses the running number as both its display index and
                        // its item index.
                        index++;

                        items.Add(new WebOrderReceiveIndex
                        {
                            SourceIndex = i,
                            DisplayIndex = index,
                            ItemIndex = index
                        });
                    }
                    else if (!groupUids.Contains(pu))
                    {
                        groupUids.Add(pu);

                        index++;

                        // Package rows share one display number on the first row and get item
                        // indexes 1..n by position.
                        IList<int> peerRowIndexies = groupItemIndexies[pu];

                        for (int j = 0; j < peerRowIndexies.Count; j++)
                        {
                            items.Add(new WebOrderReceiveIndex
                            {
                                SourceIndex = peerRowIndexies[j],
                                DisplayIndex = j == 0 ? index : (int?)null,
                                ItemIndex = j + 1
                            });
                        }
                    }
                }
            }

            return items;
        }

        internal static string FormatPackageTitle(int? displayIndex, string packageTitle)
        {
            // For example, display index 2 and title "T" give "2  T" with two spaces. A missing
            // index or an empty title returns the title unchanged.
            return displayIndex != null && !string.IsNullOrEmpty(packageTitle) ? string.Format("{0}  {1}", displayIndex.Value, packageTitle) : packageTitle;
        }

        internal static object FormatItemIndex(bool isGroupedPackageItem, int? itemIndex)
        {
            // Returns null for a null index, the boxed int for a standalone row, and "(n)" for a
            // row inside a package.
            return null == itemIndex ? null : (!isGroupedPackageItem ? (object)itemIndex.Value : string.Format("({0})", itemIndex.Value));
        }
    }

    /// <summary>
    /// SourceIndex is the row's position in the input list, and DisplayIndex is null for package
    /// rows after the first.
    /// </summary>
    class WebOrderReceiveIndex
    {
        internal int SourceIndex { get; set; }

        internal int? DisplayIndex { get; set; }

        internal int ItemIndex { get; set; }
    }
}
