/*
 * Chooses the data template for each fixed menu item: the message center entry gets the
 * "messageCenterMenu" resource and every other item gets "menu".
 */
using PosTouch.ViewModels.Menus;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MenuViews
{
    public class FixedMenuDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            MenuItemViewModel menuItemViewModel = item as MenuItemViewModel;
            FrameworkElement element = container as FrameworkElement;
            // A null item or one that is not a MenuItemViewModel fails this test and gets the
            // default "menu" template.
            if (menuItemViewModel != null && menuItemViewModel.MenuId == PeltaLin.Domain.Objects.MenuIds.MessageCenter)
            {
                // FindResource searches from the container up through its resource scopes and
                // throws if the key is not found.
                return element.FindResource("messageCenterMenu") as DataTemplate;
            }
            return element.FindResource("menu") as DataTemplate;
        }
    }
}
