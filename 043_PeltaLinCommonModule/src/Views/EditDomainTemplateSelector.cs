/*
 * Picks the input template for the edit page from the view model's ValidType: Password gets the
 * "Password" resource, InputText and TextArea share the "Customer" resource, and any other type or
 * item gets no template.
 */
using PeltaLin.CommonModule.ViewModels;
using PeltaLin.Domain.Events;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CommonModule.Views
{
    public class EditDomainTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (item is EditDomainViewModel)
            {
                var viewModel = item as EditDomainViewModel;
                switch (viewModel.ValidType)
                {
                    // FindResource searches from the container up through its ancestors and the
                    // application resources, and throws if the key is not found.
                    case EditDomainValidEnum.Password: return element.FindResource("Password") as DataTemplate;
                    case EditDomainValidEnum.InputText:
                    case EditDomainValidEnum.TextArea:
                        return element.FindResource("Customer") as DataTemplate;
                    default:
                        return null;
                }
            }
            return null;
        }
    }
}
