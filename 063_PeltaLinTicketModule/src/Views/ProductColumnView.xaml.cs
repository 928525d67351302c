/*
 * Shows a product column whose barcode, name and serial number are dependency properties, so XAML
 * can bind and style them. Beside them sits a per-instance collection of description tags for
 * free-form labelled content.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using System.Collections.ObjectModel;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Services;
namespace PeltaLin.TicketModule.Views
{
    public partial class ProductColumnView : UserControl
    {
        public ProductColumnView()
        {
            this.InitializeComponent();
        }

        public string Barcode
        {
            get { return (string)GetValue(BarcodeProperty); }
            set { SetValue(BarcodeProperty, value); }
        }

        /// <summary>
        /// The collection is created per instance, so each view owns its own tag list; the private
        /// setter keeps callers from swapping the collection that XAML is bound to.
        /// </summary>
        public ObservableCollection<ProductDescriptionTag> ProductDescriptionTags { get; private set; } = new ObservableCollection<ProductDescriptionTag>();

        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public string ProductSN
        {
            get { return (string)GetValue(ProductSNProperty); }
            set { SetValue(ProductSNProperty, value); }
        }

        /// <summary>
        /// Barcode defaults to null, while ProductName and ProductSN default to an empty string, so
        /// a bound text shows blank either way but code can tell an unset barcode apart.
        /// </summary>
        public static readonly DependencyProperty BarcodeProperty =
            DependencyProperty.Register("Barcode", typeof(string), typeof(ProductColumnView), new PropertyMetadata(null));

        public static readonly DependencyProperty ProductNameProperty =
             DependencyProperty.Register("ProductName", typeof(string), typeof(ProductColumnView), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ProductSNProperty =
            DependencyProperty.Register("ProductSN", typeof(string), typeof(ProductColumnView), new PropertyMetadata(string.Empty));
    }

    /// <summary>
    /// Pairs a label with arbitrary content; Content is typed as object so a tag can carry any
    /// value.
    /// </summary>
    public class ProductDescriptionTag
    {
        public string TagName { get; set; }
        public object Content { get; set; }
    }
}
