/*
 * Code-behind for exchanging points for products. It binds an ExchangeProductViewModel, lets text
 * boxes receive only digits and dots, starts the view model's sort from an icon and loads each
 * product row's image. All rows share one ProductImageLoader, which the constructor creates.
 */
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.Customers.CustomerPoints;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.ProductModule.Views.Controls;
using PeltaLin.Domain.Objects;

namespace PosTouch.Views.ChildViews.Customers.CustomerPoints
{
    /// <summary>
    /// Interaction logic for ExchangeProductView.xaml
    /// </summary>
    public partial class ExchangeProductView : UserControl, IWPFView
    {
        /// <summary>
        /// One loader serves the Image in every row. Each Image_Loaded call uses it.
        /// </summary>
        ProductImageLoader imageLoader;

        public ExchangeProductView()
        {
            InitializeComponent();
            imageLoader = new ProductImageLoader();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is ExchangeProductViewModel)
                this.DataContext = viewModel;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void Icon_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ExchangeProductViewModel viewModel = this.DataContext as ExchangeProductViewModel;
            if (viewModel == null)
                return;
            // The sort button is hidden before sorting, and nothing in this class shows it again.
            btnSort.Visibility = Visibility.Hidden;
            viewModel.Sort();
        }

        private void Image_Loaded(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            PointsExchangeProductViewModel productItem = image.DataContext as PointsExchangeProductViewModel;
            // Images whose row is not a PointsExchangeProductViewModel get no image lookup.
            if (productItem != null)
            {
                // The row's product path is checked as a Normal product type, and the loader sets
                // up the image from it.
                imageLoader.CheckProductImagePath(image, ProductType.Normal, productItem.CurrentProduct.path);
            }
        }
    }
}
