/*
 * WPF control that displays one product line: number, barcode, name, quantities, prices, subtotal
 * and refund amount, all as dependency properties for binding. It also holds a collection of
 * description tags, which ProductListView refills each time an item loads.
 */
using PeltaLin.UIKit.Controls;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// ProductItemView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductItemView : UserControlEx
    {
        public ProductItemView()
        {
            // Created before InitializeComponent, so XAML bindings to the tags find a non-null
            // collection.
            ProductDescriptionTags = new ObservableCollection<ProductDescriptionTag>();

            InitializeComponent();
        }

        /// <summary>
        /// Nullable with a default of null, so a line can have no number.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register(
            "Number", typeof(int?), typeof(ProductItemView), new PropertyMetadata(null));

        public int? Number
        {
            get { return (int?)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }


        /// <summary>
        /// Defaults to null, whereas ProductName defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty BarcodeProperty = DependencyProperty.Register(
            "Barcode", typeof(string), typeof(ProductItemView), new PropertyMetadata(null));

        public string Barcode
        {
            get { return (string)GetValue(BarcodeProperty); }
            set { SetValue(BarcodeProperty, value); }
        }


        public static readonly DependencyProperty ProductNameProperty = DependencyProperty.Register(
            "ProductName", typeof(string), typeof(ProductItemView), new PropertyMetadata(string.Empty));

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }


        /// <summary>
        /// Sale and return quantities are separate integers that both default to 0. Nothing here
        /// relates one to the other.
        /// </summary>
        public static readonly DependencyProperty SaleQuantityProperty = DependencyProperty.Register(
            "SaleQuantity", typeof(int), typeof(ProductItemView), new PropertyMetadata(0));

        public int SaleQuantity
        {
            get { return (int)GetValue(SaleQuantityProperty); }
            set { SetValue(SaleQuantityProperty, value); }
        }


        public static readonly DependencyProperty ReturnQuantityProperty = DependencyProperty.Register(
            "ReturnQuantity", typeof(int), typeof(ProductItemView), new PropertyMetadata(0));

        public int ReturnQuantity
        {
            get { return (int)GetValue(ReturnQuantityProperty); }
            set { SetValue(ReturnQuantityProperty, value); }
        }


        public static readonly DependencyProperty UnitPriceProperty = DependencyProperty.Register(
            "UnitPrice", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public decimal UnitPrice
        {
            get { return (decimal)GetValue(UnitPriceProperty); }
            set { SetValue(UnitPriceProperty, value); }
        }


        /// <summary>
        /// Nullable, default null, so a line can have no discounted price while UnitPrice always
        /// has a value.
        /// </summary>
        public static readonly DependencyProperty DiscountedPriceProperty = DependencyProperty.Register(
            "DiscountedPrice", typeof(decimal?), typeof(ProductItemView), new PropertyMetadata(null));

        public decimal? DiscountedPrice
        {
            get { return (decimal?)GetValue(DiscountedPriceProperty); }
            set { SetValue(DiscountedPriceProperty, value); }
        }


        /// <summary>
        /// Subtotal and RefundAmount are set from outside. This control does not compute either of
        /// them.
        /// </summary>
        public static readonly DependencyProperty SubtotalProperty = DependencyProperty.Register(
            "Subtotal", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public decimal Subtotal
        {
            get { return (decimal)GetValue(SubtotalProperty); }
            set { SetValue(SubtotalProperty, value); }
        }


        public static readonly DependencyProperty RefundAmountProperty = DependencyProperty.Register(
            "RefundAmount", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public decimal RefundAmount
        {
            get { return (decimal)GetValue(RefundAmountProperty); }
            set { SetValue(RefundAmountProperty, value); }
        }

        /// <summary>
        /// Only the contents change after construction. The setter is private, so the collection
        /// instance stays the same for bindings.
        /// </summary>
        public ObservableCollection<ProductDescriptionTag> ProductDescriptionTags { get; private set; }
    }

    /// <summary>
    /// One label shown under a product. TagName is optional: the guide tag sets it, while attribute
    /// tags leave it null.
    /// </summary>
    public class ProductDescriptionTag
    {
        public string TagName { get; set; }

        public object Content { get; set; }
    }
}
