/*
 * Chooses the main page template for the label-price-tag window. Batch, single-product and plan
 * view models each get their own keyed template, and any other item, null included, falls through
 * to LabelPriceTagView.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    public class LabelPriceTagTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource throws if the key is missing, so every key used here must exist in
            // scope.
            FrameworkElement element = container as FrameworkElement;
            if (item is LabelPriceTagBatchViewModel)
            {
                 return element.FindResource("LabelPriceTagBatchView") as DataTemplate;   
            }

            if (item is LabelSingleProductViewModel)
            {
                return element.FindResource("SingleProductView") as DataTemplate;   
            }

            if (item is LabelPriceTagPlanViewModel)
            {
                return element.FindResource("LabelPriceTagPlanView") as DataTemplate;
            }

            return element.FindResource("LabelPriceTagView") as DataTemplate; 
        }
    }
}
