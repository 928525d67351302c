/*
 * Renders one product as a clickable tile: a Button whose template supplies named image, text,
 * tooltip and tag parts that this class looks up and styles. OnApplyTemplate finds each part,
 * sizes it from ProductNodeSizeMode, and then replays the current image, cover and tooltip values
 * into it, because property callbacks that fire before the template exists see null part fields.
 * Product images are loaded through one static ProductImageLoader shared by every tile. Sale-out
 * and stop-selling overlay images come from a static cache keyed by resource name. A mouse-up
 * inside the product image's area runs ImageCommand instead of the base mouse-up handling.
 */
namespace PeltaLin.ProductModule.Views
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;
    using PeltaLin.Persistence;
    using PeltaLin.ProductModule.Models;
    using PeltaLin.ProductModule.Views.Controls;
    using PeltaLin.UIKit.Commands;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Each declared part is looked up by these names when the template is applied; a part that is
    /// missing or of another type leaves its field null, and the matching styling step is skipped.
    /// </summary>
    [TemplatePart(Name = ProductNodeControl.PART_CoverImage, Type = typeof(Image))]
    [TemplatePart(Name = ProductNodeControl.PART_ProductImage, Type = typeof(Image))]
    [TemplatePart(Name = ProductNodeControl.PART_ProductInfoPanel, Type = typeof(Panel))]
    [TemplatePart(Name = ProductNodeControl.PART_ProductName, Type = typeof(TextBlock))]
    [TemplatePart(Name = ProductNodeControl.PART_ProductPrice, Type = typeof(TextBlock))]
    [TemplatePart(Name = ProductNodeControl.PART_ProductUnit, Type = typeof(Run))]
    [TemplatePart(Name = ProductNodeControl.PART_TooltipsContent, Type = typeof(ContentControl))]
    [TemplatePart(Name = ProductNodeControl.PART_ComboGroupTag, Type = typeof(FrameworkElement))]
    public class ProductNodeControl : Button
    {
        public const string PART_CoverImage = "PART_CoverImage";
        public const string PART_ProductImage = "PART_ProductImage";
        public const string PART_ProductName = "PART_ProductName";
        public const string PART_ProductPrice = "PART_ProductPrice";
        public const string PART_ProductUnit = "PART_ProductUnit";
        public const string PART_ProductInfoPanel = "PART_ProductInfoPanel";
        public const string PART_TooltipsContent = "PART_TooltipsContent";
        public const string PART_ComboGroupTag = "PART_ComboGroupTag";

        /// <summary>
        /// One loader instance serves every tile; the dictionary below caches overlay images by
        /// resource key for all instances and is never cleared here.
        /// </summary>
        static ProductImageLoader productImageLoader = new ProductImageLoader();
        // 模块默认图片缓存
        readonly static Dictionary<string, ImageSource> defaultImages = new Dictionary<string, ImageSource>();

        /// <summary>
        /// References to template parts, all null until OnApplyTemplate runs; most users check for
        /// null, but OnProductImageSourceChanged passes _productImage to the loader as it is.
        /// </summary>
        Image _coverImage;
        Image _productImage;
        ContentControl _tooltipsContent;
        TextBlock _productName;
        TextBlock _productPrice;
        TextBlock _productUnit;
        FrameworkElement _comboGroupTag;

        /// <summary>
        /// Registered as attached, so it can be set on any element, but the callback acts only when
        /// the target is a ProductNodeControl.
        /// </summary>
        public static readonly DependencyProperty ProductTypeProperty =
            DependencyProperty.RegisterAttached("ProductType", typeof(ProductType), typeof(ProductNodeControl), new PropertyMetadata(ProductType.Normal, OnProductTypeChanged));

        static void OnProductTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast fails for other element types, and then neither step below runs.
            var productAproveNodeControl = d as ProductNodeControl;
            if (productAproveNodeControl != null && productAproveNodeControl._comboGroupTag != null)
            {
                // Only Combo shows the tag here; FindProductNameControl also shows it for
                // PackageTicket and sets its label, which this callback leaves untouched.
                if (e.NewValue.Equals(ProductType.Combo))
                {
                    productAproveNodeControl._comboGroupTag.Visibility = Visibility.Visible;
                }
                else
                {
                    productAproveNodeControl._comboGroupTag.Visibility = Visibility.Collapsed;
                }
            }
            // With no image source set, the default-constructed event args carry a null NewValue,
            // so the image callback takes its no-path branch and asks the loader for the default
            // image of the new product type.
            if (productAproveNodeControl != null && productAproveNodeControl.ProductImageSource == null)
            {
                OnProductImageSourceChanged(d, default(DependencyPropertyChangedEventArgs));
            }
        }

        /// <summary>
        /// Gets or sets the ProductType that returns the product node's ProductType.
        /// </summary>
        public ProductType ProductType
        {
            get { return (ProductType)GetValue(ProductTypeProperty); }
            set { SetValue(ProductTypeProperty, value); }
        }

        /// <summary>
        /// Run by OnMouseUp when the release falls on the product image, separately from the
        /// Button's own Command.
        /// </summary>
        public static readonly DependencyProperty ImageCommandProperty =
            DependencyProperty.RegisterAttached("ImageCommand", typeof(ICommand), typeof(ProductNodeControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the ImageCommand that returns the command that will run when the product image is clicked
        /// </summary>
        public ICommand ImageCommand
        {
            get { return (ICommand)this.GetValue(ImageCommandProperty); }
            set { this.SetValue(ImageCommandProperty, value); }
        }

        /// <summary>
        /// Passed with ImageCommand and the Button's CommandTarget to CommandHelpers when the image
        /// area is clicked.
        /// </summary>
        public static readonly DependencyProperty ImageCommandParameterProperty =
            DependencyProperty.RegisterAttached("ImageCommandParameter", typeof(object), typeof(ProductNodeControl), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the ImageCommandParameter that returns the parameter used when an image is triggered
        /// </summary>
        public object ImageCommandParameter
        {
            get { return this.GetValue(ImageCommandParameterProperty); }
            set { this.SetValue(ImageCommandParameterProperty, value); }
        }

        /// <summary>

        /// Raised when a mouse up occurs.

        /// </summary>

        /// <param name="e">The event data.</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Both the image part and a command are required; otherwise the event goes straight to
            // the base handling.
            if (this._productImage != null && this.ImageCommand != null)
            {
                // The hit area starts at the control's own origin and takes the image's rendered
                // size, so it lines up with the image only when the image sits at the control's
                // top-left corner. Example: an 88 by 88 image gives the rect (0,0)-(88,88); a
                // release at (40,30) runs the command, while one at (40,100) goes to
                // base.OnMouseUp.
                var imageRect
                    = new Rect(new Point(), this._productImage.RenderSize);

                if (imageRect.Contains(e.GetPosition(this)))
                {
                    CommandHelpers.ExecuteCommand(this.ImageCommand, this.ImageCommandParameter, this.CommandTarget);
                    // Marking the event handled and returning skips base.OnMouseUp for a release
                    // on the image.
                    e.Handled = true;
                    return;
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Has no change callback: the mode is read only when the template is applied, so changing
        /// it later does not resize parts that are already styled.
        /// </summary>
        public static readonly DependencyProperty ProductNodeSizeModeProperty =
            DependencyProperty.RegisterAttached("ProductNodeSizeMode", typeof(ProductNodeSizeMode), typeof(ProductNodeControl), new PropertyMetadata(ProductNodeSizeMode.Normal));
        /// <summary>
        /// 商品节点尺寸模式
        /// </summary>
        public ProductNodeSizeMode ProductNodeSizeMode
        {
            get { return (ProductNodeSizeMode)GetValue(ProductNodeSizeModeProperty); }
            set { SetValue(ProductNodeSizeModeProperty, value); }
        }

        /// <summary>
        /// Shared by IsSaleOut and IsStopSelling, so a change to either flag recomputes the overlay
        /// from both.
        /// </summary>
        static void OnCoverImageSourceChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var productNodeControl = d as ProductNodeControl;
            if (productNodeControl != null)
            {
                productNodeControl.SetCoverImage();
            }
        }

        public static readonly DependencyProperty IsSaleOutProperty =
            DependencyProperty.RegisterAttached("IsSaleOut", typeof(bool), typeof(ProductNodeControl), new PropertyMetadata(false, OnCoverImageSourceChange));
        public bool IsSaleOut
        {
            get { return (bool)GetValue(IsSaleOutProperty); }
            set { SetValue(IsSaleOutProperty, value); }
        }

        public static readonly DependencyProperty IsStopSellingProperty =
            DependencyProperty.RegisterAttached("IsStopSelling", typeof(bool), typeof(ProductNodeControl), new PropertyMetadata(false, OnCoverImageSourceChange));
        public bool IsStopSelling
        {
            get { return (bool)GetValue(IsStopSellingProperty); }
            set { SetValue(IsStopSellingProperty, value); }
        }

        public static readonly DependencyProperty TooltipsContentProperty =
            DependencyProperty.RegisterAttached("TooltipsContent", typeof(object), typeof(ProductNodeControl), new PropertyMetadata(null, OnTooltipsContentChanged));

        /// <summary>
        /// Gets or sets the TooltipsContent that will be displayed on this control
        /// </summary>
        public object TooltipsContent
        {
            get { return this.GetValue(TooltipsContentProperty); }
            set { this.SetValue(TooltipsContentProperty, value); }
        }

        /// <summary>
        /// Public so callers can reapply the value; it returns early until the tooltip part exists,
        /// and FindTooltipsContentControl calls it again once the part is found.
        /// </summary>
        public void UpdateTooltipsContent()
        {
            if (this._tooltipsContent == null)
            {
                return;
            }
            // Equals is the value's own, so null or an empty string hides the part; any other
            // value, including whitespace, is shown as content.
            if (this.TooltipsContent == null ||
                this.TooltipsContent.Equals(string.Empty))
            {
                this._tooltipsContent.Visibility = Visibility.Collapsed;
                // Content is cleared as well as collapsed, so the part holds no earlier value
                // while hidden.
                this._tooltipsContent.Content = null;
                return;
            }
            this._tooltipsContent.Content = this.TooltipsContent;
            this._tooltipsContent.Visibility = Visibility.Visible;
        }

        static void OnTooltipsContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var aproveNodeControl = d as ProductNodeControl;
            if (aproveNodeControl != null)
                aproveNodeControl.UpdateTooltipsContent();
        }

        /// <summary>
        /// The default value is computed once, when the class's static fields are initialized, and
        /// every instance that never sets the property shares it.
        /// </summary>
        public static readonly DependencyProperty ProductImageSourceProperty =
            DependencyProperty.RegisterAttached("ProductImageSource", typeof(object), typeof(ProductNodeControl),
                                                new PropertyMetadata(ProductImage.GetDefaultImageSourceWithIndustryVersion(false), OnProductImageSourceChanged));
        static void OnProductImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var aproveNodeControl = d as ProductNodeControl;
            if (aproveNodeControl != null)
            {
                // 因为有异步,所以要把控件传过去
                // 所以当指定过图有内存图,就不会有异步的赋值影响
                // 另外指定了内存对象的,没有默认图路径,找不到图的话,就会一直是内存里的图

                ImageSource imgSrc = e.NewValue as ImageSource;

                // The value may be an in-memory ImageSource, a path string or anything else; a
                // value that is neither, or a null or empty string, goes to the default-image
                // branch.
                if (imgSrc == null)
                {
                    var imagePath = e.NewValue as string;
                    if (!String.IsNullOrEmpty(imagePath))
                    {
                        // The image part is handed over together with the path so the loader can
                        // assign the result itself; the part is still null if the template has not
                        // been applied yet.
                        productImageLoader.CheckProductImagePath(aproveNodeControl._productImage, aproveNodeControl.ProductType, imagePath);
                    }
                    else    // 如果没有图片路径，设置为默认图片
                    {
                        productImageLoader.RefreshProductImage(aproveNodeControl._productImage, aproveNodeControl.ProductType, null);
                    }
                }
                else
                {
                    // An in-memory image goes to the same refresh call as the default case, but
                    // with the image itself instead of null.
                    productImageLoader.RefreshProductImage(aproveNodeControl._productImage, aproveNodeControl.ProductType, imgSrc);
                }
            }
        }

        /// <summary>
        /// Stops the single shared loader, so it affects every tile and not just one.
        /// </summary>
        public static void StopImageRefresher()
        {
            productImageLoader.StopImageRefresher();
        }

        /// <summary>
        /// ProductName, ProductUnit, ProductPrice and ProductStock have no change callbacks; this
        /// class only sizes the text parts and never writes these values into them itself.
        /// </summary>
        public static readonly DependencyProperty ProductNameProperty =
          DependencyProperty.RegisterAttached("ProductName", typeof(string), typeof(ProductNodeControl),
                                              new PropertyMetadata(""));
        public string ProductName
        {
            get { return this.GetValue(ProductNameProperty) as string; }
            set { this.SetValue(ProductNameProperty, value); }
        }

        public object ProductImageSource
        {
            get { return this.GetValue(ProductImageSourceProperty); }
            set { this.SetValue(ProductImageSourceProperty, value); }
        }

        public static readonly DependencyProperty ProductUnitProperty =
          DependencyProperty.RegisterAttached("ProductUnit", typeof(string), typeof(ProductNodeControl),
                                              new PropertyMetadata(""));
        public string ProductUnit
        {
            get { return this.GetValue(ProductUnitProperty) as string; }
            set { this.SetValue(ProductUnitProperty, value); }
        }

        public static readonly DependencyProperty ProductPriceProperty =
            DependencyProperty.RegisterAttached("ProductPrice", typeof(string), typeof(ProductNodeControl),
                                                new PropertyMetadata(""));
        public string ProductPrice
        {
            get { return (string)GetValue(ProductPriceProperty); }
            set { SetValue(ProductPriceProperty, value); }
        }

        public static readonly DependencyProperty ProductStockProperty =
            DependencyProperty.RegisterAttached("ProductStock", typeof(string), typeof(ProductNodeControl),
                                                new PropertyMetadata(""));
        public string ProductStock
        {
            get { return (string)GetValue(ProductStockProperty); }
            set { SetValue(ProductStockProperty, value); }
        }

        /// <summary>
        /// Returns null for an empty key, which is how SetCoverImage ends up with no overlay.
        /// </summary>
        private static ImageSource GetControlCacheImage(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            ImageSource image;
            // On a miss the resource is loaded and stored even if the lookup returned null, so
            // that key is not looked up again.
            if (!defaultImages.TryGetValue(key, out image))
            {
                image = CommonResourceManager.Current.GetImageSource(key);
                defaultImages.Add(key, image);
            }
            return image;
        }

        /// <summary>
        /// Chooses the overlay for the current flags and size mode and shows or hides the cover
        /// part; the callers ignore the returned image.
        /// </summary>
        private ImageSource SetCoverImage()
        {
            if (this._coverImage == null)
            {
                return null;
            }
            string key = string.Empty;
            // Sale-out takes precedence: when both flags are true, the sale-out image is used;
            // when neither is true, the key stays empty and the cover is hidden.
            if (this.IsSaleOut)
            {
                switch (this.ProductNodeSizeMode)
                {
                    case ProductNodeSizeMode.Small:
                        key = "Images.DefaultProductImages.SaleOutSmall.png";
                        break;
                    case ProductNodeSizeMode.Normal:
                    // Default is grouped with Normal, so any mode value other than Small or Large
                    // uses the Normal image.
                    default:
                        key = "Images.DefaultProductImages.SaleOutNormal.png";
                        break;
                    case ProductNodeSizeMode.Large:
                        key = "Images.DefaultProductImages.SaleOutLarge.png";
                        break;
                }
            }
            else if (this.IsStopSelling)
            {
                switch (this.ProductNodeSizeMode)
                {
                    case ProductNodeSizeMode.Small:
                        key = "Images.DefaultProductImages.StopSellingSmall.png";
                        break;
                    case ProductNodeSizeMode.Normal:
                    default:
                        key = "Images.DefaultProductImages.StopSellingNormal.png";
                        break;
                    case ProductNodeSizeMode.Large:
                        key = "Images.DefaultProductImages.StopSellingLarge.png";
                        break;
                }
            }
            // Example: IsSaleOut true with mode Small gives the small sale-out key; if that
            // resource loads, the cover shows it, otherwise the cover is cleared and collapsed.
            ImageSource imageSource = GetControlCacheImage(key);
            if (imageSource != null)
            {
                this._coverImage.Source = imageSource;
                this._coverImage.Visibility = Visibility.Visible;
            }
            else
            {
                this._coverImage.Source = null;
                this._coverImage.Visibility = Visibility.Collapsed;
            }
            return imageSource;
        }

        /// <summary>
        /// Large mode keeps whatever image size the template sets; only Small (60) and Normal (88)
        /// are overridden here.
        /// </summary>
        private void FindProductImageControl()
        {
            _productImage = this.GetTemplateChild(PART_ProductImage) as Image;
            _coverImage = this.GetTemplateChild(PART_CoverImage) as Image;
            if (this._productImage != null)
            {
                if (this.ProductNodeSizeMode == ProductNodeSizeMode.Small)
                {
                    this._productImage.Width = 60.0;
                    this._productImage.Height = 60.0;
                }
                else if (this.ProductNodeSizeMode == ProductNodeSizeMode.Normal)
                {
                    this._productImage.Width = 88.0;
                    this._productImage.Height = 88.0;
                }
                // Replays the current source with equal old and new values, because any earlier
                // callback ran before the image part existed; the handler reads only NewValue.
                ProductNodeControl.OnProductImageSourceChanged(this, new DependencyPropertyChangedEventArgs(ProductNodeControl.ProductImageSourceProperty, this.ProductImageSource, this.ProductImageSource));
            }
            if (this._coverImage != null)
            {
                // Applies overlay flags that may have been set before the template existed.
                this.SetCoverImage();
            }
        }

        /// <summary>
        /// Besides the name text, this also finds and styles the combo tag, which
        /// OnProductTypeChanged later toggles.
        /// </summary>
        void FindProductNameControl()
        {
            this._productName = this.GetTemplateChild(PART_ProductName) as TextBlock;
            if (this._productName != null)
            {
                // A mode other than Small, Large or Normal leaves the template's own text layout.
                if (this.ProductNodeSizeMode == ProductNodeSizeMode.Small)
                {
                    this._productName.Margin = new Thickness(8.0, 6.0, 8.0, 2.0);
                    this._productName.LineHeight = 16.0;
                    this._productName.FontSize = 14.0;
                    this._productName.Height = 32.0;
                }
                else if (this.ProductNodeSizeMode == ProductNodeSizeMode.Large)
                {
                    this._productName.Margin = new Thickness(8.0, 8.0, 8.0, 0.0);
                    this._productName.LineHeight = 20.0;
                    this._productName.FontSize = 16.0;
                    this._productName.Height = 40.0;
                }
                else if (this.ProductNodeSizeMode == ProductNodeSizeMode.Normal)
                {
                    this._productName.Margin = new Thickness(8.0, 12.0, 8.0, 4.0);
                    this._productName.LineHeight = 20.0;
                    this._productName.FontSize = 16.0;
                    this._productName.Height = 40.0;
                }
            }
            this._comboGroupTag = (this.GetTemplateChild(PART_ComboGroupTag) as FrameworkElement);
            if (this._comboGroupTag != null)
            {
                if (this.ProductNodeSizeMode == ProductNodeSizeMode.Small)
                {
                    this._comboGroupTag.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                    // The TextBlock attached properties are set on the tag element itself, so text
                    // inside it inherits the font size and line height.
                    TextBlock.SetFontSize(_comboGroupTag, 12.0);
                    TextBlock.SetLineHeight(_comboGroupTag, 16.0);
                }
                else if (this.ProductNodeSizeMode == ProductNodeSizeMode.Large)
                {
                    this._comboGroupTag.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                    TextBlock.SetFontSize(_comboGroupTag, 12.0);
                    TextBlock.SetLineHeight(_comboGroupTag, 18.0);
                }
                else if (this.ProductNodeSizeMode == ProductNodeSizeMode.Normal)
                {
                    this._comboGroupTag.Margin = new Thickness(0.0, 0.0, 5.0, 0.0);
                    TextBlock.SetFontSize(_comboGroupTag, 12.0);
                    TextBlock.SetLineHeight(_comboGroupTag, 18.0);
                }

                // The tag's Tag holds a localized label for Combo or PackageTicket; any other type
                // hides the tag without changing Tag.
                if (this.ProductType == ProductType.Combo)
                {
                    this._comboGroupTag.Visibility = Visibility.Visible;
                    this._comboGroupTag.Tag = "套餐".Localize();
                }
                else if (this.ProductType == ProductType.PackageTicket)
                {
                    this._comboGroupTag.Visibility = Visibility.Visible;
                    this._comboGroupTag.Tag = "次卡".Localize();
                }
                else
                {
                    this._comboGroupTag.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Normal, and any mode other than Small or Large, falls through to the last block.
        /// </summary>
        private void FindProductPriceControl()
        {
            this._productPrice = this.GetTemplateChild(PART_ProductPrice) as TextBlock;
            if (this._productPrice == null)
            {
                return;
            }
            if (this.ProductNodeSizeMode == ProductNodeSizeMode.Small)
            {
                this._productPrice.Margin = new Thickness(8.0, 0.0, 8.0, 6.0);
                this._productPrice.LineHeight = 14.0;
                this._productPrice.FontSize = 14.0;
                return;
            }
            if (this.ProductNodeSizeMode == ProductNodeSizeMode.Large)
            {
                this._productPrice.Margin = new Thickness(8.0, 0.0, 8.0, 8.0);
                this._productPrice.LineHeight = 20.0;
                this._productPrice.FontSize = 16.0;
                return;
            }
            this._productPrice.Margin = new Thickness(8.0, 0.0, 8.0, 12.0);
            this._productPrice.LineHeight = 20.0;
            this._productPrice.FontSize = 16.0;
        }

        /// <summary>
        /// The part is looked up as a TextBlock, so a part of any other type gives null and nothing
        /// is styled; Large mode keeps the template's values.
        /// </summary>
        private void FindProductUnitControl()
        {
            this._productUnit = this.GetTemplateChild(PART_ProductUnit) as TextBlock;
            if (this._productUnit == null)
            {
                return;
            }
            if (this.ProductNodeSizeMode == ProductNodeSizeMode.Small)
            {
                this._productUnit.Margin = new Thickness(8.0, 0.0, 8.0, 6.0);
                this._productUnit.FontSize = 12.0;
                return;
            }
            if (this.ProductNodeSizeMode == ProductNodeSizeMode.Normal)
            {
                this._productUnit.Margin = new Thickness(8.0, 0.0, 8.0, 12.0);
                this._productUnit.FontSize = 14.0;
                return;
            }
        }

        /// <summary>
        /// Font size and height are fixed for every size mode; UpdateTooltipsContent then applies
        /// any value set before the template existed.
        /// </summary>
        private void FindTooltipsContentControl()
        {
            this._tooltipsContent = this.GetTemplateChild(PART_TooltipsContent) as ContentControl;
            if (this._tooltipsContent != null)
            {
                this._tooltipsContent.FontSize = 10.0;
                this._tooltipsContent.Height = 22.0;
                this.UpdateTooltipsContent();
            }
        }

        /// <summary>
        /// Each Find step reads ProductNodeSizeMode and ProductType as they stand at this moment,
        /// so both need to be set before the template is applied for sizes and the tag to match.
        /// base.OnApplyTemplate runs first so that the template children can be found.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            FindProductImageControl();
            FindProductNameControl();
            FindProductPriceControl();
            FindProductUnitControl();
            FindTooltipsContentControl();
        }
    }

    /// <summary>
    /// Holds an image URL together with an image path, as two settable strings.
    /// </summary>
    class ProductImageDownloadItem
    {
        public string ImageUrl
        {
            get;
            set;
        }

        public string ImagePath
        {
            get;
            set;
        }
    }
}
