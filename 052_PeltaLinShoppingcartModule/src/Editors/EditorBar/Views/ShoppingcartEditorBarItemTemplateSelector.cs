/*
 * Picks the data template for each editor-bar entry. View-model items supply their own resource
 * key, anything else gets the shared button template, and lookups search upward from the
 * container. FindResource throws when a key is missing. Without a FrameworkElement container, the
 * base selector decides.
 */
using PeltaLin.ShoppingcartModule.Editors.EditorBar.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.ShoppingcartModule.Editors.EditorBar.Views
{
    public class ShoppingcartEditorBarItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element)
            {
                if (item is ShoppingcartEditorBarItemViewModel viewModel)
                {
                    return element.FindResource(viewModel.EditorBarItem.DataTemplateKey) as DataTemplate;
                }
                else
                {
                    return element.FindResource("DataTemplate.ShoppingcartModule.EditorBar.EditorBarButton") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
