/*
 * Picks the template for menu items by what they are. The message-center item gets
 * "dptMessageCenter", every other MenuItemViewModel gets the template with a message count, and
 * anything else gets the plain "dptMenuItem". All keys are found from the container's resources.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.SystemModule.Menus.ViewModels;
using System.Windows.Controls.Primitives;

namespace PeltaLin.SystemModule.Menus.Views
{
    public class MenuItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
                MenuItemViewModel menuItem = item as MenuItemViewModel;
                if (menuItem != null)
                {
                    #region V3.2.0.0 Sprint23 提供消息中心MailBox给Client 2017/12/05
                    // Only the message center differs; all other view-model items share the count
                    // template.
                    if (menuItem.MenuId == MenuIds.MessageCenter)
                        return element.FindResource("dptMessageCenter") as DataTemplate;
                    else
                        return element.FindResource("dptMenuItemWithMessageCount") as DataTemplate;
                    #endregion
                }
                else
                {
                    return element.FindResource("dptMenuItem") as DataTemplate;
                }

            }
            // A container that is not a FrameworkElement has no resource lookup, so the base
            // selector is used.
            return base.SelectTemplate(item, container);
        }
    }
}
