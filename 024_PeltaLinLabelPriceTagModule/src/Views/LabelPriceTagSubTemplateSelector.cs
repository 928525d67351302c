/*
 * Maps each screening, column-visibility, plan-list and plan-print view model to a DataTemplate,
 * looked up by resource key from the container. Types are tested in a fixed order, and any
 * unmatched item returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    public class LabelPriceTagSubTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is assumed to be a FrameworkElement. FindResource searches up the
            // element tree and then the application resources, and it throws if a key is not
            // found.
            FrameworkElement element = container as FrameworkElement;
            // Because `is` also matches derived types, a class that inherits from an
            // earlier-tested type gets that earlier template, so the order of these checks
            // matters.
            if (item is ScreenCategoryViewModel)
            {
                return element.FindResource("CategoryScreenView") as DataTemplate;
            }
            if (item is ScreenBrandViewModel)
            {
                return element.FindResource("BrandScreenView") as DataTemplate;
            }
            if (item is ScreenStockFlowViewModel)
            {
                return element.FindResource("StockFlowScreenView") as DataTemplate;
            }
            if (item is ScreenCreateDateViewModel)
            {
                return element.FindResource("CreateDateScreenView") as DataTemplate;
            }
            if (item is ScreenPromotionViewModel)
            {
                return element.FindResource("PromotionScreenView") as DataTemplate;
            }
            if (item is ScreenSinglePViewModel)
            {
                return element.FindResource("SinglePScreenView") as DataTemplate;
            }
            if (item is ScreenPriceScheViewModel)
            {
                return element.FindResource("PriceScheduleScreenView") as DataTemplate;
            }
            if (item is ScreenPCollectViewModel)
            {
                return element.FindResource("ProductCollectScreenView") as DataTemplate;
            }
            if (item is ScreenSupplierViewModel)
            {
                return element.FindResource("SupplierScreenView") as DataTemplate;
            }
            if (item is AllScreenViewModel)
            {
                return element.FindResource("AllScreenView") as DataTemplate;
            }
            if (item is ColumnVisibleViewModel)
            {
                return element.FindResource("ColumnVisibleView") as DataTemplate;
            }
            if (item is ScreenPlanListViewModel)
            {
                return element.FindResource("ScreenPlanListView") as DataTemplate;
            }
            if (item is PlanPrintViewModel)
            {
                return element.FindResource("PlanPrintView") as DataTemplate;
            }
            // Null leaves the choice of template to WPF's default content handling.
            return null;
        }
    }
}
