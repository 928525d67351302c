/*
 * Shows one product line of a ticket through dependency properties that XAML binds. Among them are
 * quantities for sale and return, prices, amounts and an optional line number, plus a Placeholder
 * element slot and a description-tag collection. The properties only store values and nothing is
 * computed here, so Subtotal and RefundAmount stay at zero unless a binding or caller sets them.
 * EnableShowAmount starts true, so amounts display unless it is switched off.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Services;

namespace PeltaLin.TicketModule.Views
{
    public partial class ProductItemView : UserControlEx
    {
        public ProductItemView()
        {
            // The tag collection is created before InitializeComponent, so bindings set up while
            // the XAML loads find a non-null collection.
            this.ProductDescriptionTags = new ObservableCollection<ProductDescriptionTag>();
            this.InitializeComponent();
        }

        public UIElement Placeholder
        {
            get { return (UIElement)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// Nullable with a null default, so a line with no number stays distinct from line number
        /// zero.
        /// </summary>
        public int? Number
        {
            get { return (int?)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public string Barcode
        {
            get { return (string)GetValue(BarcodeProperty); }
            set { SetValue(BarcodeProperty, value); }
        }

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public decimal SaleQuantity
        {
            // The unboxing cast holds because both the registered default and any stored value are
            // decimals.
            get { return (decimal)GetValue(SaleQuantityProperty); }
            set { SetValue(SaleQuantityProperty, value); }
        }


        public decimal ReturnQuantity
        {
            get { return (decimal)GetValue(ReturnQuantityProperty); }
            set { SetValue(ReturnQuantityProperty, value); }
        }

        public decimal UnitPrice
        {
            get { return (decimal)GetValue(UnitPriceProperty); }
            set { SetValue(UnitPriceProperty, value); }
        }

        /// <summary>
        /// Null by default, which keeps "no discounted price" apart from a price of zero.
        /// </summary>
        public decimal? DiscountedPrice
        {
            get { return (decimal?)GetValue(DiscountedPriceProperty); }
            set { SetValue(DiscountedPriceProperty, value); }
        }

        public bool EnableShowAmount
        {
            get { return (bool)GetValue(EnableShowAmountProperty); }
            set { SetValue(EnableShowAmountProperty, value); }
        }

        public decimal Subtotal
        {
            get { return (decimal)GetValue(SubtotalProperty); }
            set { SetValue(SubtotalProperty, value); }
        }

        public decimal RefundAmount
        {
            get { return (decimal)GetValue(RefundAmountProperty); }
            set { SetValue(RefundAmountProperty, value); }
        }

        /// <summary>
        /// Assigned once in the constructor; the private setter stops outside code from replacing
        /// it.
        /// </summary>
        public ObservableCollection<ProductDescriptionTag> ProductDescriptionTags { get; private set; }

        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(UIElement), typeof(ProductItemView), new PropertyMetadata(null));

        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register("Number", typeof(int?), typeof(ProductItemView), new PropertyMetadata(null));

        public static readonly DependencyProperty BarcodeProperty =
            DependencyProperty.Register("Barcode", typeof(string), typeof(ProductItemView), new PropertyMetadata(null));

        public static readonly DependencyProperty ProductNameProperty =
             DependencyProperty.Register("ProductName", typeof(string), typeof(ProductItemView), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Decimal defaults are written as decimal.Zero because WPF rejects a registration whose
        /// default value type differs from the property type; a plain 0 would be an int and make
        /// the static initializer throw.
        /// </summary>
        public static readonly DependencyProperty SaleQuantityProperty =
            DependencyProperty.Register("SaleQuantity", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty ReturnQuantityProperty =
            DependencyProperty.Register("ReturnQuantity", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty UnitPriceProperty =
            DependencyProperty.Register("UnitPrice", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty DiscountedPriceProperty =
            DependencyProperty.Register("DiscountedPrice", typeof(decimal?), typeof(ProductItemView), new PropertyMetadata(null));

        /// <summary>
        /// Amount display is on by default and stays on unless a binding or setter turns it off.
        /// </summary>
        public static readonly DependencyProperty EnableShowAmountProperty =
            DependencyProperty.Register("EnableShowAmount", typeof(bool), typeof(ProductItemView), new PropertyMetadata(true));

        public static readonly DependencyProperty SubtotalProperty =
            DependencyProperty.Register("Subtotal", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

        public static readonly DependencyProperty RefundAmountProperty =
            DependencyProperty.Register("RefundAmount", typeof(decimal), typeof(ProductItemView), new PropertyMetadata(decimal.Zero));

    }
}
