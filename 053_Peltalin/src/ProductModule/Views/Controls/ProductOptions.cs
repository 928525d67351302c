/*
 * Declares WPF attached properties that let any element in a product view carry display settings
 * for a product's image, barcode, name, number, unit, stock, price and tags, plus a size mode and
 * an image loader. Each property is registered once as a static field and paired with static Get
 * and Set accessors that only forward to GetValue and SetValue on the target element. That pairing
 * lets XAML write them as ProductOptions.Name attributes and lets bindings use paths such as
 * (ProductOptions.ProductNameFontSize). Values live in each element's own property store, so
 * nothing is shared between elements except the registered defaults. Only the size mode and the
 * image loader inherit down the element tree; every other setting applies just to the element it
 * is set on.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using PeltaLin.ProductModule.Models;

namespace PeltaLin.ProductModule.Views.Controls
{
    /// <summary>
    /// Holds only static members; its type is passed as the owner in every RegisterAttached call,
    /// so each property is identified as ProductOptions plus the registered name.
    /// </summary>
    public class ProductOptions
    {
        /// <summary>
        /// The registered string must equal the accessor names without their Get or Set prefix,
        /// because XAML resolves ProductOptions.ProductImageHeight by looking for
        /// GetProductImageHeight and SetProductImageHeight on this type. The default is NaN rather
        /// than 0 because NaN is the value WPF's own Width and Height treat as Auto, so an element
        /// whose Height is bound to this sizes to its content until a value is set.
        /// </summary>
        public static readonly DependencyProperty ProductImageHeightProperty =
            DependencyProperty.RegisterAttached("ProductImageHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        /// <summary>
        /// The LengthConverter attribute lets XAML give this value as a length string rather than a
        /// bare number. "Auto" becomes NaN, "1in" becomes 96 and "12pt" becomes 16, all in
        /// device-independent units of 1/96 inch.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductImageHeight(DependencyObject obj)
        {
            // GetValue returns the registered default when nothing was set locally, by a style or
            // by a binding, so the unboxing cast always receives a double. A null obj throws
            // before any value is read.
            return (double)obj.GetValue(ProductImageHeightProperty);
        }

        /// <summary>
        /// The setter carries the same converter as the getter, so either accessor reports the same
        /// string-to-length conversion; a value arriving here from code is already a double.
        /// </summary>
        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductImageHeight(DependencyObject obj, double value)
        {
            // A value set this way is a local value, which outranks style setters and triggers on
            // this element until ClearValue removes it.
            obj.SetValue(ProductImageHeightProperty, value);
        }

        /// <summary>
        /// Uses the same NaN default and converter as the image height, so width and height can be
        /// set independently and an unset one stays NaN.
        /// </summary>
        public static readonly DependencyProperty ProductImageWidthProperty =
            DependencyProperty.RegisterAttached("ProductImageWidth", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductImageWidth(DependencyObject obj)
        {
            // Returns NaN when unset; code that does arithmetic with the result must test
            // double.IsNaN first, because NaN + 10 and NaN * 2 are both NaN.
            return (double)obj.GetValue(ProductImageWidthProperty);
        }

        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductImageWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ProductImageWidthProperty, value);
        }

        /// <summary>
        /// Thickness is a struct, so new Thickness() is a margin of zero on all four sides. Each
        /// GetValue unboxes a separate copy, and editing the returned value changes nothing stored
        /// until it is passed back through the setter.
        /// </summary>
        public static readonly DependencyProperty ProductImageMarginProperty =
            DependencyProperty.RegisterAttached("ProductImageMargin", typeof(Thickness), typeof(ProductOptions),
                                                      new PropertyMetadata(new Thickness()));

        /// <summary>
        /// Always yields a Thickness, because a value-type property cannot hold null; when unset,
        /// that Thickness is the all-zero default.
        /// </summary>
        public static Thickness GetProductImageMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductImageMarginProperty);
        }

        public static void SetProductImageMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductImageMarginProperty, value);
        }

        /// <summary>
        /// Brushes.Black is a single frozen brush instance. As a metadata default it is handed to
        /// every element that never sets this property, and because it is frozen it cannot be
        /// modified through any of them.
        /// </summary>
        public static readonly DependencyProperty ProductBarcodeForegroundProperty =
            DependencyProperty.RegisterAttached("ProductBarcodeForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Unlike the value-type getters, this one can return null, since a Brush property accepts
        /// an explicit null; readers must allow for that.
        /// </summary>
        public static Brush GetProductBarcodeForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductBarcodeForegroundProperty);
        }

        public static void SetProductBarcodeForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductBarcodeForegroundProperty, value);
        }

        /// <summary>
        /// The default is written as 14.0, not 14, because RegisterAttached checks that the
        /// default's type matches typeof(double). A boxed int would make registration throw when
        /// the class is first used, taking every property in this class with it.
        /// </summary>
        public static readonly DependencyProperty ProductBarcodeFontSizeProperty =
            DependencyProperty.RegisterAttached("ProductBarcodeFontSize", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        /// <summary>
        /// No LengthConverter is attached here, so XAML accepts only a plain number such as "16"; a
        /// unit-suffixed string like "12pt" is not converted for this property.
        /// </summary>
        public static double GetProductBarcodeFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductBarcodeFontSizeProperty);
        }

        public static void SetProductBarcodeFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(ProductBarcodeFontSizeProperty, value);
        }

        /// <summary>
        /// Zero padding by default. Like every non-inherited property in this class, setting it on
        /// a container does not reach the elements inside that container; it has to be set, styled
        /// or bound on each element that reads it.
        /// </summary>
        public static readonly DependencyProperty ProductBarcodePaddingProperty =
            DependencyProperty.RegisterAttached("ProductBarcodePadding", typeof(Thickness), typeof(ProductOptions),
                                                      new PropertyMetadata(new Thickness()));

        public static Thickness GetProductBarcodePadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductBarcodePaddingProperty);
        }

        public static void SetProductBarcodePadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductBarcodePaddingProperty, value);
        }

        /// <summary>
        /// Also NaN by default and also converted from length strings, so "Auto" in XAML restores
        /// the unset meaning explicitly.
        /// </summary>
        public static readonly DependencyProperty ProductBarcodeHeightProperty =
            DependencyProperty.RegisterAttached("ProductBarcodeHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductBarcodeHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductBarcodeHeightProperty);
        }

        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductBarcodeHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductBarcodeHeightProperty, value);
        }

        /// <summary>
        /// Defaults to 14, the same as the barcode font size, so the default line box is exactly
        /// one font size tall. Raising only the font size to 20 leaves this at 14 unless it is set
        /// as well.
        /// </summary>
        public static readonly DependencyProperty ProductBarcodeLineHeightProperty =
            DependencyProperty.RegisterAttached("ProductBarcodeLineHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductBarcodeLineHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductBarcodeLineHeightProperty);
        }

        public static void SetProductBarcodeLineHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductBarcodeLineHeightProperty, value);
        }

        /// <summary>
        /// The name group repeats the barcode group's foreground, font size, padding, height and
        /// line height, and adds a font weight.
        /// </summary>
        public static readonly DependencyProperty ProductNameForegroundProperty =
            DependencyProperty.RegisterAttached("ProductNameForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        public static Brush GetProductNameForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductNameForegroundProperty);
        }

        public static void SetProductNameForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductNameForegroundProperty, value);
        }

        public static readonly DependencyProperty ProductNameFontSizeProperty =
            DependencyProperty.RegisterAttached("ProductNameFontSize", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductNameFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNameFontSizeProperty);
        }

        public static void SetProductNameFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNameFontSizeProperty, value);
        }

        /// <summary>
        /// FontWeight is a struct, and FontWeights.Normal is one of its predefined values. XAML can
        /// set it by name, such as "Bold", through FontWeight's own type converter, which is why no
        /// converter attribute is needed on these accessors.
        /// </summary>
        public static readonly DependencyProperty ProductNameFontWeightProperty =
            DependencyProperty.RegisterAttached("ProductNameFontWeight", typeof(FontWeight), typeof(ProductOptions),
                                                      new PropertyMetadata(FontWeights.Normal));

        public static FontWeight GetProductNameFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(ProductNameFontWeightProperty);
        }

        public static void SetProductNameFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(ProductNameFontWeightProperty, value);
        }

        public static readonly DependencyProperty ProductNamePaddingProperty =
            DependencyProperty.RegisterAttached("ProductNamePadding", typeof(Thickness), typeof(ProductOptions),
                                                      new PropertyMetadata(new Thickness()));

        public static Thickness GetProductNamePadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductNamePaddingProperty);
        }

        public static void SetProductNamePadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductNamePaddingProperty, value);
        }

        /// <summary>
        /// NaN by default, with the same LengthConverter handling as the other height properties.
        /// </summary>
        public static readonly DependencyProperty ProductNameHeightProperty =
            DependencyProperty.RegisterAttached("ProductNameHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductNameHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNameHeightProperty);
        }

        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductNameHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNameHeightProperty, value);
        }

        /// <summary>
        /// Its default of 14 matches the name font size; the two are independent once either one is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ProductNameLineHeightProperty =
            DependencyProperty.RegisterAttached("ProductNameLineHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductNameLineHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNameLineHeightProperty);
        }

        public static void SetProductNameLineHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNameLineHeightProperty, value);
        }

        /// <summary>
        /// The number group mirrors the name group member for member, with the same defaults:
        /// black, 14, Normal, zero padding, NaN height and a line height of 14.
        /// </summary>
        public static readonly DependencyProperty ProductNumberForegroundProperty =
            DependencyProperty.RegisterAttached("ProductNumberForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        public static Brush GetProductNumberForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductNumberForegroundProperty);
        }

        public static void SetProductNumberForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductNumberForegroundProperty, value);
        }

        public static readonly DependencyProperty ProductNumberFontSizeProperty =
            DependencyProperty.RegisterAttached("ProductNumberFontSize", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductNumberFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNumberFontSizeProperty);
        }

        public static void SetProductNumberFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNumberFontSizeProperty, value);
        }

        public static readonly DependencyProperty ProductNumberFontWeightProperty =
            DependencyProperty.RegisterAttached("ProductNumberFontWeight", typeof(FontWeight), typeof(ProductOptions),
                                                      new PropertyMetadata(FontWeights.Normal));

        public static FontWeight GetProductNumberFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(ProductNumberFontWeightProperty);
        }

        public static void SetProductNumberFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(ProductNumberFontWeightProperty, value);
        }

        public static readonly DependencyProperty ProductNumberPaddingProperty =
            DependencyProperty.RegisterAttached("ProductNumberPadding", typeof(Thickness), typeof(ProductOptions),
                                                      new PropertyMetadata(new Thickness()));

        public static Thickness GetProductNumberPadding(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductNumberPaddingProperty);
        }

        public static void SetProductNumberPadding(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductNumberPaddingProperty, value);
        }

        /// <summary>
        /// Like the other heights, this accepts "Auto" or unit strings in XAML and returns NaN when
        /// unset.
        /// </summary>
        public static readonly DependencyProperty ProductNumberHeightProperty =
            DependencyProperty.RegisterAttached("ProductNumberHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductNumberHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNumberHeightProperty);
        }

        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductNumberHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNumberHeightProperty, value);
        }

        public static readonly DependencyProperty ProductNumberLineHeightProperty =
            DependencyProperty.RegisterAttached("ProductNumberLineHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductNumberLineHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductNumberLineHeightProperty);
        }

        public static void SetProductNumberLineHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductNumberLineHeightProperty, value);
        }

        /// <summary>
        /// The unit group has only a foreground, a font size and a weight; it has no padding,
        /// height or line height of its own.
        /// </summary>
        public static readonly DependencyProperty ProductUnitForegroundProperty =
           DependencyProperty.RegisterAttached("ProductUnitForeground", typeof(Brush), typeof(ProductOptions),
                                                     new PropertyMetadata(Brushes.Black));

        public static Brush GetProductUnitForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductUnitForegroundProperty);
        }

        public static void SetProductUnitForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductUnitForegroundProperty, value);
        }

        /// <summary>
        /// Takes plain numbers only in XAML, as with the other font sizes.
        /// </summary>
        public static readonly DependencyProperty ProductUnitFontSizeProperty =
            DependencyProperty.RegisterAttached("ProductUnitFontSize", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductUnitFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductUnitFontSizeProperty);
        }

        public static void SetProductUnitFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(ProductUnitFontSizeProperty, value);
        }

        public static readonly DependencyProperty ProductUnitFontWeightProperty =
            DependencyProperty.RegisterAttached("ProductUnitFontWeight", typeof(FontWeight), typeof(ProductOptions),
                                                      new PropertyMetadata(FontWeights.Normal));

        public static FontWeight GetProductUnitFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(ProductUnitFontWeightProperty);
        }

        public static void SetProductUnitFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(ProductUnitFontWeightProperty, value);
        }

        /// <summary>
        /// Stock carries only a foreground brush in this class.
        /// </summary>
        public static readonly DependencyProperty ProductStockForegroundProperty =
            DependencyProperty.RegisterAttached("ProductStockForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        public static Brush GetProductStockForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductStockForegroundProperty);
        }

        public static void SetProductStockForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductStockForegroundProperty, value);
        }

        /// <summary>
        /// The price group uses a margin where the name and number groups use padding; otherwise it
        /// has the same foreground, size, weight, height and line-height members.
        /// </summary>
        public static readonly DependencyProperty ProductPriceForegroundProperty =
            DependencyProperty.RegisterAttached("ProductPriceForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        public static Brush GetProductPriceForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductPriceForegroundProperty);
        }

        public static void SetProductPriceForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductPriceForegroundProperty, value);
        }

        public static readonly DependencyProperty ProductPriceFontSizeProperty =
            DependencyProperty.RegisterAttached("ProductPriceFontSize", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductPriceFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductPriceFontSizeProperty);
        }

        public static void SetProductPriceFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(ProductPriceFontSizeProperty, value);
        }

        public static readonly DependencyProperty ProductPriceFontWeightProperty =
            DependencyProperty.RegisterAttached("ProductPriceFontWeight", typeof(FontWeight), typeof(ProductOptions),
                                                      new PropertyMetadata(FontWeights.Normal));

        public static FontWeight GetProductPriceFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(ProductPriceFontWeightProperty);
        }

        public static void SetProductPriceFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(ProductPriceFontWeightProperty, value);
        }

        /// <summary>
        /// Zero on all sides by default. XAML accepts one, two or four comma-separated numbers: "4"
        /// sets all sides to 4, and "4,2" sets left and right to 4 and top and bottom to 2.
        /// </summary>
        public static readonly DependencyProperty ProductPriceMarginProperty =
            DependencyProperty.RegisterAttached("ProductPriceMargin", typeof(Thickness), typeof(ProductOptions),
                                                      new PropertyMetadata(new Thickness()));

        public static Thickness GetProductPriceMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductPriceMarginProperty);
        }

        public static void SetProductPriceMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductPriceMarginProperty, value);
        }

        /// <summary>
        /// NaN by default and converted from length strings, matching the other height properties.
        /// </summary>
        public static readonly DependencyProperty ProductPriceHeightProperty =
            DependencyProperty.RegisterAttached("ProductPriceHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(Double.NaN));

        [TypeConverter(typeof(LengthConverter))]
        public static double GetProductPriceHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductPriceHeightProperty);
        }

        [TypeConverter(typeof(LengthConverter))]
        public static void SetProductPriceHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductPriceHeightProperty, value);
        }

        /// <summary>
        /// Defaults to 14 like the price font size, and is changed separately from it.
        /// </summary>
        public static readonly DependencyProperty ProductPriceLineHeightProperty =
            DependencyProperty.RegisterAttached("ProductPriceLineHeight", typeof(double), typeof(ProductOptions),
                                                      new PropertyMetadata(14.0));

        public static double GetProductPriceLineHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ProductPriceLineHeightProperty);
        }

        public static void SetProductPriceLineHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ProductPriceLineHeightProperty, value);
        }

        /// <summary>
        /// The tag foreground defaults to black while the matching background below defaults to
        /// blue, so an unstyled tag reads black on blue.
        /// </summary>
        public static readonly DependencyProperty ProductTagForegroundProperty =
            DependencyProperty.RegisterAttached("ProductTagForeground", typeof(Brush), typeof(ProductOptions),
                                                      new PropertyMetadata(Brushes.Black));

        public static Brush GetProductTagForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductTagForegroundProperty);
        }

        public static void SetProductTagForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductTagForegroundProperty, value);
        }

        /// <summary>
        /// Brushes.Blue is a shared frozen instance, just as Brushes.Black is for the other brush
        /// defaults.
        /// </summary>
        public static readonly DependencyProperty ProductTagBackgroundProperty =
          DependencyProperty.RegisterAttached("ProductTagBackground", typeof(Brush), typeof(ProductOptions),
                                                    new PropertyMetadata(Brushes.Blue));

        public static Brush GetProductTagBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(ProductTagBackgroundProperty);
        }

        public static void SetProductTagBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(ProductTagBackgroundProperty, value);
        }

        /// <summary>
        /// Unlike the plain tag pair, both brushes of this pair default to black.
        /// </summary>
        public static readonly DependencyProperty PassProductTagForegroundProperty =
              DependencyProperty.RegisterAttached("PassProductTagForeground", typeof(Brush), typeof(ProductOptions),
                                                        new PropertyMetadata(Brushes.Black));

        public static Brush GetPassProductTagForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PassProductTagForegroundProperty);
        }

        public static void SetPassProductTagForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PassProductTagForegroundProperty, value);
        }

        /// <summary>
        /// Its default is the same Brushes.Black instance as its paired foreground.
        /// </summary>
        public static readonly DependencyProperty PassProductTagBackgroundProperty =
              DependencyProperty.RegisterAttached("PassProductTagBackground", typeof(Brush), typeof(ProductOptions),
                                                        new PropertyMetadata(Brushes.Black));

        public static Brush GetPassProductTagBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PassProductTagBackgroundProperty);
        }

        public static void SetPassProductTagBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PassProductTagBackgroundProperty, value);
        }

        /// <summary>
        /// As with the pass tag pair, both the foreground and the background of this pair default
        /// to black.
        /// </summary>
        public static readonly DependencyProperty PromotionComboGroupTagForegroundProperty =
          DependencyProperty.RegisterAttached("PromotionComboGroupTagForeground", typeof(Brush), typeof(ProductOptions),
                                                    new PropertyMetadata(Brushes.Black));

        public static Brush GetPromotionComboGroupTagForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PromotionComboGroupTagForegroundProperty);
        }

        public static void SetPromotionComboGroupTagForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PromotionComboGroupTagForegroundProperty, value);
        }

        public static readonly DependencyProperty PromotionComboGroupTagBackgroundProperty =
              DependencyProperty.RegisterAttached("PromotionComboGroupTagBackground", typeof(Brush), typeof(ProductOptions),
                                                        new PropertyMetadata(Brushes.Black));

        public static Brush GetPromotionComboGroupTagBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PromotionComboGroupTagBackgroundProperty);
        }

        public static void SetPromotionComboGroupTagBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PromotionComboGroupTagBackgroundProperty, value);
        }

        /// <summary>
        /// Collapsed by default, so an element whose Visibility is bound to this takes no layout
        /// space, rather than reserving blank space as Hidden would, until the value is set to
        /// Visible.
        /// </summary>
        public static readonly DependencyProperty ProductTagVisibilityProperty =
          DependencyProperty.RegisterAttached("ProductTagVisibility", typeof(Visibility), typeof(ProductOptions),
                                                    new PropertyMetadata(Visibility.Collapsed));

        public static Visibility GetProductTagVisibility(DependencyObject obj)
        {
            return (Visibility)obj.GetValue(ProductTagVisibilityProperty);
        }

        public static void SetProductTagVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(ProductTagVisibilityProperty, value);
        }

        /// <summary>
        /// FrameworkPropertyMetadataOptions.Inherits makes a value set on any ancestor visible to
        /// every descendant that has no value of its own, so one setting on a list or panel reaches
        /// every product node under it. The nearest ancestor with a value wins, and Normal is
        /// returned where no ancestor sets one.
        /// </summary>
        public static readonly DependencyProperty ProductNodeSizeModeProperty =
              DependencyProperty.RegisterAttached("ProductNodeSizeMode", typeof(ProductNodeSizeMode), typeof(ProductOptions),
                                                        new FrameworkPropertyMetadata(ProductNodeSizeMode.Normal, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Reads the inherited value as well as a local one, so calling it on a deeply nested
        /// element still reflects a setting made on an outer container.
        /// </summary>
        public static ProductNodeSizeMode GetProductNodeSizeMode(DependencyObject obj)
        {
            return (ProductNodeSizeMode)obj.GetValue(ProductNodeSizeModeProperty);
        }

        public static void SetProductNodeSizeMode(DependencyObject obj, ProductNodeSizeMode value)
        {
            obj.SetValue(ProductNodeSizeModeProperty, value);
        }

        /// <summary>
        /// Also inherited, with a null default and no change callback (the third argument), so one
        /// loader instance set high in the tree is returned to every descendant. Elements with no
        /// ancestor holding a loader get null, and a reader must check for that before use.
        /// </summary>
        public static readonly DependencyProperty ProductImageLoaderProperty =
            DependencyProperty.RegisterAttached("ProductImageLoader", typeof(ProductImageLoader), typeof(ProductOptions),
                                                             new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, null));

        public static ProductImageLoader GetProductImageLoader(DependencyObject obj)
        {
            return (ProductImageLoader)obj.GetValue(ProductImageLoaderProperty);
        }

        /// <summary>
        /// Setting null on an element hides an ancestor's loader from that element and all of its
        /// descendants, because a local null still counts as a set value and stops inheritance at
        /// that point.
        /// </summary>
        public static void SetProductImageLoader(DependencyObject obj, ProductImageLoader value)
        {
            obj.SetValue(ProductImageLoaderProperty, value);
        }

        /// <summary>
        /// Zero on all sides by default and not inherited, so each element that reads it needs its
        /// own value, set directly or through a style or binding.
        /// </summary>
        public static readonly DependencyProperty ProductInfoMarginProperty =
           DependencyProperty.RegisterAttached("ProductInfoMargin", typeof(Thickness), typeof(ProductOptions),
                                                     new PropertyMetadata(new Thickness()));

        public static Thickness GetProductInfoMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(ProductInfoMarginProperty);
        }

        public static void SetProductInfoMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(ProductInfoMarginProperty, value);
        }


    }
}
