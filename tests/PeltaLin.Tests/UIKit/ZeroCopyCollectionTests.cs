/*
 * Checks that ZeroCopyCollection shows a window of an observable source, starting at an offset and
 * spanning a given size. It raises a Reset for each change to the window or the source.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using PeltaLin.UIKit.Collections;
using Xunit;

namespace PeltaLin.Tests.UIKit
{
    public class ZeroCopyCollectionTests
    {
        [Fact]
        public void ShowsAWindowOfTheSourceAndReportsResets()
        {
            var source = new ObservableCollection<int> { 1, 2, 3, 4, 5 };
            var view = new ZeroCopyCollection(source, 1, 2);
            var resets = 0;
            view.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) resets++; };

            Assert.Equal(new object[] { 2, 3 }, view.Cast<object>().ToArray());

            // A size of -1 takes everything from the offset to the end, giving items 2 to 5.
            view.ViewSize = -1;
            Assert.Equal(new object[] { 2, 3, 4, 5 }, view.Cast<object>().ToArray());

            view.Offset = 4;
            // A size past the end is clipped, so offset 4 leaves only the value 5.
            view.ViewSize = 10;
            Assert.Equal(5, Assert.Single(view.Cast<object>()));

            // Removing one item leaves four in the source, so offset 4 is past the end and the
            // view is empty.
            source.RemoveAt(0);
            Assert.Empty(view);
            Assert.Equal(4, view.SourceCount);
            // The four resets are two ViewSize changes, one Offset change and the source removal.
            Assert.Equal(4, resets);
        }
    }
}
