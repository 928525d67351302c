/*
 * Two DataTemplateSelectors let a content host choose its view from the runtime type of the bound
 * item, mapping each view-model type to a resource key. The key is looked up with FindResource,
 * starting at the container element and walking up through resource dictionaries. Every named
 * template must therefore be reachable from that container, because FindResource throws when a key
 * is not found.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    public class LabelPriceTagTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is expected to be a FrameworkElement; if it is not, element is null
            // and the lookup call fails.
            var element = container as FrameworkElement;
            
            // Batch and single-product models get their own templates. Any other item, null
            // included, falls through to the generic price tag template.
            if(item is LabelPriceTagBatchViewModel)
                return element.FindResource("LabelPriceTagBatchView") as DataTemplate;
            else if(item is LabelSingleProductViewModel)
                return element.FindResource("SingleProductView") as DataTemplate;

            return element.FindResource("LabelPriceTagView") as DataTemplate;
        }
    }

    public class LabelPriceTagSubTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            // Each screen or queue model type maps to exactly one template, tested in this order.
            if (item is ScreenCategoryViewModel)
                return element.FindResource("CategoryScreenView") as DataTemplate;
            else if (item is ScreenBrandViewModel)
                return element.FindResource("BrandScreenView") as DataTemplate;
            else if (item is ScreenStockFlowViewModel)
                return element.FindResource("StockFlowScreenView") as DataTemplate;
            else if (item is ScreenCreateDateViewModel)
                return element.FindResource("CreateDateScreenView") as DataTemplate;
            else if (item is ScreenPromotionViewModel)
                return element.FindResource("PromotionScreenView") as DataTemplate;
            else if (item is ScreenSinglePViewModel)
                return element.FindResource("SinglePScreenView") as DataTemplate;
            else if (item is ScreenPriceScheViewModel)
                return element.FindResource("PriceScheduleScreenView") as DataTemplate;
            else if (item is ScreenPCollectViewModel)
                return element.FindResource("ProductCollectScreenView") as DataTemplate;
            else if (item is LabelQueueViewModel)
                return element.FindResource("LabelPriceTagQueueView") as DataTemplate;

            // Unmatched items, null included, get no template, leaving WPF's default content
            // handling.
            return null;
        }
    }
}
