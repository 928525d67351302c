/*
 * Chooses the data template for main-menu items. A MenuItemViewModel whose MenuId equals
 * MenuIds.ClientSystemSettingPlan gets its own template, and every other item gets the shared
 * menu-item template. Templates are looked up from the container's resources.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.SystemModule.Menus.ViewModels;
namespace PeltaLin.SystemModule.Menus.Views
{
    using System.Windows.Controls.Primitives;
    public class MainMenuMenuItemDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches upward from the container and throws if the key is not found,
            // so both keys must be in scope of the menu's items.
            FrameworkElement element = container as FrameworkElement;
            if (element != null)
            {
#region SMA-5287 2018/08/22 client系统管理- v1.新增一级菜单"方案设定"              
                MenuItemViewModel menuItem = item as MenuItemViewModel;
                if (menuItem != null)
                {
                    if (menuItem.MenuId == MenuIds.ClientSystemSettingPlan)
                    {
                        return element.FindResource("DataTemplate.ClientSystemSettingPlanMenuItem") as DataTemplate;
                    }
                    else
                        return element.FindResource("DataTemplate.MenuItem") as DataTemplate;
                }
                else
                {
                    return element.FindResource("DataTemplate.MenuItem") as DataTemplate;
                }
#endregion
            }
            // Without a FrameworkElement there are no resources to search, so the base selector
            // decides.
            return base.SelectTemplate(item, container);
        }
    }
}
