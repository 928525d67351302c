/*
 * Attached properties that attach command behaviors to TreeViewItems. HierarchicalIndex is
 * read-only from outside the assembly, default 0, and written only through the internal key.
 * Setting SelectCommand or UnselectCommand to a non-null command adds the matching behavior
 * through AddUniqueBehavior, and setting it to null removes behaviors of that type. Either
 * callback throws NotSupportedException when the target is not a TreeViewItem. The two parameter
 * properties only store values, null by default.
 */
using PeltaLin.UIKit.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.UIKit.Controls
{
    public static class TreeViewItemExtension
    {
        /// <summary>
        /// The key is internal, so only code in this assembly can write the value through
        /// SetHierarchicalIndex.
        /// </summary>
        internal static readonly DependencyPropertyKey HierarchicalIndexPropertyKey = DependencyProperty.RegisterAttachedReadOnly("HierarchicalIndex",
            typeof(int),
            typeof(TreeViewItemExtension),
            new PropertyMetadata(0));

        public static readonly DependencyProperty HierarchicalIndexProperty = HierarchicalIndexPropertyKey.DependencyProperty;

        public static int GetHierarchicalIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(HierarchicalIndexProperty);
        }

        internal static void SetHierarchicalIndex(DependencyObject obj, int value)
        {
            obj.SetValue(HierarchicalIndexPropertyKey, value);
        }

        public static readonly DependencyProperty SelectCommandProperty =
            DependencyProperty.RegisterAttached("SelectCommand", typeof(ICommand), typeof(TreeViewItemExtension),
                new PropertyMetadata(null, SelectCommandPropertyChangedCallback));

        /// <summary>
        /// Typed to TreeViewItem, while the Unselect accessors take any DependencyObject and only
        /// fail when the callback runs.
        /// </summary>
        public static ICommand GetSelectCommand(TreeViewItem obj)
        {
            return (ICommand)obj.GetValue(SelectCommandProperty);
        }

        public static void SetSelectCommand(TreeViewItem obj, ICommand value)
        {
            obj.SetValue(SelectCommandProperty, value);
        }

        private static void SelectCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as TreeViewItem;

            //如果不是 TreeViewItem 就抛出异常
            if (treeViewItem == null)
                throw new NotSupportedException();

            // A null command removes the behavior instead of attaching one.
            if (e.NewValue == null)
            {
                treeViewItem.RemoveBehaviorsByType<TreeViewItemSelectCommandBehavior>();
                return;
            }
            treeViewItem.AddUniqueBehavior<TreeViewItemSelectCommandBehavior>(new TreeViewItemSelectCommandBehavior());
        }

        public static readonly DependencyProperty SelectCommandParameterProperty =
            DependencyProperty.RegisterAttached("SelectCommandParameter", typeof(object), typeof(TreeViewItemExtension),
                new PropertyMetadata(null));

        public static object GetSelectCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(SelectCommandParameterProperty);
        }

        public static void SetSelectCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(SelectCommandParameterProperty, value);
        }

        public static readonly DependencyProperty UnselectCommandProperty =
            DependencyProperty.RegisterAttached("UnselectCommand", typeof(ICommand), typeof(TreeViewItemExtension),
                new PropertyMetadata(null, UnselectCommandPropertyChangedCallback));

        public static ICommand GetUnselectCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(UnselectCommandProperty);
        }

        public static void SetUnselectCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(UnselectCommandProperty, value);
        }

        /// <summary>
        /// Same rules as SelectCommandPropertyChangedCallback, applied to
        /// TreeViewItemUnselectCommandBehavior.
        /// </summary>
        private static void UnselectCommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as TreeViewItem;

            //如果不是 TreeViewItem 就抛出异常
            if (treeViewItem == null)
                throw new NotSupportedException();

            if (e.NewValue == null)
            {
                treeViewItem.RemoveBehaviorsByType<TreeViewItemUnselectCommandBehavior>();
                return;
            }
            treeViewItem.AddUniqueBehavior<TreeViewItemUnselectCommandBehavior>(new TreeViewItemUnselectCommandBehavior());

        }

        public static readonly DependencyProperty UnselectCommandParameterProperty =
            DependencyProperty.RegisterAttached("UnselectCommandParameter", typeof(object), typeof(TreeViewItemExtension),
                new PropertyMetadata(null));

        public static object GetUnselectCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(UnselectCommandParameterProperty);
        }

        public static void SetUnselectCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(UnselectCommandParameterProperty, value);
        }
    }

    
}
