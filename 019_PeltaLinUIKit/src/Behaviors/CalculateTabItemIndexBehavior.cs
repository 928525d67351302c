/*
 * Keeps the position flags of the tab items in a TabControl up to date. In its loaded and unloaded
 * hooks, Refresh walks the control's loaded TabItems in order and writes into the TabItemOptions
 * read-only properties each item's index and whether it is the first, a middle or the last item.
 * The TabControl found on load is kept in _tabControl so the unload path can renumber the
 * remaining items, then reset the leaving item to index 0 with all three flags false. Create
 * returns a new instance, so items never share that field.
 */
using System.Linq;
using System.Windows.Interactivity;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    internal class CalculateTabItemIndexBehavior : FrameworkElementBehavior<TabItem>, IBehaviorCreator
    {
        /// <summary>
        /// Set on load and cleared on unload. It is null when the item has no TabControl ancestor,
        /// and Refresh then does nothing.
        /// </summary>
        private TabControl _tabControl;

        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();
            _tabControl = AssociatedObject.FindParent<TabControl>();
            Refresh(_tabControl);
        }

        protected override void OnFrameworkElementUnloaded()
        {
            base.OnFrameworkElementUnloaded();
            Refresh(_tabControl);
            AssociatedObject.SetValue(TabItemOptions.IndexPropertyKey, 0);
            AssociatedObject.SetValue(TabItemOptions.IsFirstItemPropertyKey, false);
            AssociatedObject.SetValue(TabItemOptions.IsMiddleItemPropertyKey, false);
            AssociatedObject.SetValue(TabItemOptions.IsLastItemPropertyKey, false);
            _tabControl = null;
        }

        private void Refresh(TabControl tabControl)
        {
            if (tabControl == null) return;
            int index = 0;
            // Only loaded items count, so positions follow what is on screen. Entries in Items
            // that are not TabItems are skipped.
            var tabItems = tabControl.Items.OfType<TabItem>().Where(o => o.IsLoaded).ToList();
            foreach (var tabItem in tabItems)
            {
                tabItem.SetValue(TabItemOptions.IndexPropertyKey, index);
                // A lone item is both first and last, never middle.
                if (tabItems.Count == 1)
                {
                    tabItem.SetValue(TabItemOptions.IndexPropertyKey, index);
                    tabItem.SetValue(TabItemOptions.IsFirstItemPropertyKey, true);
                    tabItem.SetValue(TabItemOptions.IsMiddleItemPropertyKey, false);
                    tabItem.SetValue(TabItemOptions.IsLastItemPropertyKey, true);
                }
                else
                {
                    tabItem.SetValue(TabItemOptions.IndexPropertyKey, index);
                    // With three loaded items, index 0 is first, index 1 is middle and index 2 is
                    // last. With two items, the second reaches the Count - 1 branch and is last.
                    if (index == 0)
                    {
                        tabItem.SetValue(TabItemOptions.IsFirstItemPropertyKey, true);
                        tabItem.SetValue(TabItemOptions.IsMiddleItemPropertyKey, false);
                        tabItem.SetValue(TabItemOptions.IsLastItemPropertyKey, false);
                    }
                    else if (index == tabItems.Count - 1)
                    {
                        tabItem.SetValue(TabItemOptions.IsFirstItemPropertyKey, false);
                        tabItem.SetValue(TabItemOptions.IsMiddleItemPropertyKey, false);
                        tabItem.SetValue(TabItemOptions.IsLastItemPropertyKey, true);
                    }
                    else
                    {
                        tabItem.SetValue(TabItemOptions.IsFirstItemPropertyKey, false);
                        tabItem.SetValue(TabItemOptions.IsMiddleItemPropertyKey, true);
                        tabItem.SetValue(TabItemOptions.IsLastItemPropertyKey, false);
                    }
                }
                index++;
            }
        }

        #region IBehaviorCreator Members

        public Behavior Create()
        {
            return new CalculateTabItemIndexBehavior();
        }

        #endregion
    }
}
