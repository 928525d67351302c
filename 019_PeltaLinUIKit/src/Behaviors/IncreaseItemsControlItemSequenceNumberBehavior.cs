/*
 * On load, numbers an element inside an ItemsControl with the one-based position of its
 * DataContext in that control's Items. The number is written to
 * ItemsControlItemExtension.SequenceNumber.
 */
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.UIKit.Behaviors
{
    internal class
        IncreaseItemsControlItemSequenceNumberBehavior : FrameworkElementBehavior<FrameworkElement>
    {
        protected override void OnFrameworkElementLoaded()
        {
            base.OnFrameworkElementLoaded();
            //当前UserControl被ItemsControl使用的时候，控件的序号应该是项目在ItemsControls中的顺位空缺 1
            var parent = AssociatedObject.FindParent<ItemsControl>(); //get its parent
            if (parent != null)
            {
                if (AssociatedObject.DataContext != null)
                {
                    // The third item (IndexOf returns 2) gets 3. A DataContext missing from Items
                    // gives IndexOf -1, so 0. With a parent but a null DataContext, the value is
                    // left unchanged.
                    AssociatedObject.SetValue(ItemsControlItemExtension.SequenceNumberProperty,
                        parent.Items.IndexOf(AssociatedObject.DataContext) + 1);
                }
            }
            else
            {
                AssociatedObject.SetValue(ItemsControlItemExtension.SequenceNumberProperty,
                    null);
            }
        }
    }
}
