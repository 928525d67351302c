/*
 * When a TreeViewItem loads, gives it its nesting depth. The depth is the number of TreeViewItem
 * ancestors in the visual tree between the item and the owning TreeView, stored in
 * TreeViewItemExtension's read-only HierarchicalIndex property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// 计算 <see cref="TreeViewItem"/>的层级索引。
    /// </summary>
    internal class CalculateTreeViewItemHierarchicalIndexBehavior : FrameworkElementBehavior<TreeViewItem>,
        IBehaviorCreator
    {
        protected override void OnFrameworkElementLoaded()
        {
            int hierarchyIndex = 0;
            //1.计算TreeViewItem的父元素中TreeViewItem的个数作为当前TreeViewItem的层级索引值(0代表顶级),规则不要改变，系统中其他地方有使用到 层级索引规则
            //2.向上搜索直到父级元素为 TreeView
            for (UIElement parent = (UIElement)VisualTreeHelper.GetParent(AssociatedObject); parent != null && parent.GetType() != typeof(TreeView); parent = (UIElement)VisualTreeHelper.GetParent(parent))
            {
                // A child of a top-level item passes one TreeViewItem and gets 1, and a grandchild
                // gets 2. Other containers in between are not counted. If no TreeView is found,
                // the walk ends at the visual root.
                if (parent is TreeViewItem)
                {
                    hierarchyIndex++;
                }
            }
            AssociatedObject.SetValue(TreeViewItemExtension.HierarchicalIndexPropertyKey, hierarchyIndex);
        }

        #region IBehaviorCreator

        public Behavior Create()
        {
            return new CalculateTreeViewItemHierarchicalIndexBehavior();
        }

        #endregion
    }
}
