/*
 * Shows the package product dialog and chooses an item template for each package item. ShowDialog
 * stores the view model in a static field, links it and a new window to each other, and shows the
 * window modally. The finally block clears the view model's window reference even if showing
 * throws.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.PackageProduct;

namespace PosTouch.Views.ChildViews.Ticket.PackageProduct
{
    public class PackageProductSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            PackageProductItemViewModel itemViewModel = item as PackageProductItemViewModel;

            // For example, an optionQuantity of 2 selects the quantity-editing template, while
            // null, 0 or a missing BelongProduct falls through to the plain item template.
            if(itemViewModel != null && itemViewModel.BelongProduct != null && itemViewModel.BelongProduct.optionQuantity != null && itemViewModel.BelongProduct.optionQuantity > 0)
            {
                return element.FindResource("PackageProductQuantityEditItem") as DataTemplate;
            }
            else
            {
                return element.FindResource("PackageProductItem") as DataTemplate;
            }
        }
    }


    /// <summary>
    /// Interaction logic for PackageProductWindow.xaml
    /// </summary>
    public partial class PackageProductWindow : Window
    {
        private static PackageProductPageViewModel packageProductPageViewModel;
        public PackageProductWindow()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(PackageProductPageViewModel pageViewModel) {
            try
            {
                PackageProductWindow window = new PackageProductWindow();
                // The field is static and shared by every window, so it holds whichever view model
                // was passed in most recently.
                packageProductPageViewModel = pageViewModel;
                window.DataContext = packageProductPageViewModel;
                packageProductPageViewModel.PackageProductWindow = window;

                return window.ShowDialogEx();
            }
            finally
            {
                packageProductPageViewModel.PackageProductWindow = null;
            }
        }
    }
}
