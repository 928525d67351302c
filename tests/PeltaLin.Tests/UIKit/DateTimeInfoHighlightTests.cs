/*
 * Checks DateTimeInfo.Highlight, which sets IsHighlighted for items whose date is in the given
 * set. It also marks where each highlighted run starts and ends, using the passed rule to decide
 * whether two list neighbours belong to the same run.
 */
using System;
using System.Collections.Generic;
using PeltaLin.UIKit.Controls;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    public class DateTimeInfoHighlightTests
    {
        [Fact]
        public void AdjacentHighlightedDaysFormOneBandAndAGapStartsANewOne()
        {
            var items = new List<DateTimeInfo>();
            for (var day = 1; day <= 6; day++)
            {
                items.Add(new DateTimeInfo { DateTime = new DateTime(2024, 5, day) });
            }
            var marked = new HashSet<DateTime> { new DateTime(2024, 5, 2), new DateTime(2024, 5, 3), new DateTime(2024, 5, 5) };

            // Traced: days 2 and 3 are one day apart, so item 1 starts a band and item 2 ends it.
            // Day 5 stands alone, so item 4 both starts and ends its own band.
            DateTimeInfo.Highlight(items, marked, (a, b) => Math.Abs((a - b).TotalDays) == 1);

            Assert.Equal(new[] { false, true, true, false, true, false }, items.ConvertAll(o => o.IsHighlighted));
            Assert.True(items[1].IsHighlightStart && !items[1].IsHighlightEnd);
            Assert.True(!items[2].IsHighlightStart && items[2].IsHighlightEnd);
            Assert.True(items[4].IsHighlightStart && items[4].IsHighlightEnd);
            Assert.False(items[0].IsHighlightStart || items[5].IsHighlightEnd);
        }

        [Fact]
        public void NeighboursTheRuleCallsNotAdjacentAreSeparateBands()
        {
            var items = new List<DateTimeInfo>
            {
                new DateTimeInfo { DateTime = new DateTime(2024, 5, 31) },
                new DateTimeInfo { DateTime = new DateTime(2024, 7, 1) }
            };

            // Both items are highlighted and sit next to each other in the list, but the rule sees
            // 31 days between them, so each is its own band.
            DateTimeInfo.Highlight(items, new HashSet<DateTime>(items.ConvertAll(o => o.DateTime)),
                (a, b) => Math.Abs((a - b).TotalDays) == 1);

            Assert.True(items[0].IsHighlightEnd);
            Assert.True(items[1].IsHighlightStart);
        }
    }
}
