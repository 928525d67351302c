/*
 * Recursive visual-tree searches: FindSingleVisualParent climbs through VisualTreeHelper.GetParent
 * to the nearest ancestor of type T without testing the starting object itself, and
 * FindVisualChild searches descendants depth-first and returns the first match. Both give null for
 * a null start or when nothing matches.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    public class VisualTreeHelperEx
    {
        // Find ancestor
        public static T FindSingleVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            T result = null;

            if (obj != null)
            {
                var parent = VisualTreeHelper.GetParent(obj);

                if (parent == null)
                {
                    return null;
                }

                if (parent is T)
                {
                    result = parent as T;
                }
                else
                {
                    result = FindSingleVisualParent<T>(parent);
                }
            }

            return result;
        }

        // Find descendant
        public static T FindVisualChild<T>(Visual parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            T child = null;
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                // Each child is tested before its own subtree, and that subtree before the next
                // sibling, so a deeper match under an earlier child wins over a later sibling.
                child = v as T;
                if (child == null)
                {
                    child = FindVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
