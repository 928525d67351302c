/*
 * Holds the display data for one shopping-cart line as WPF dependency properties on a Control that
 * has no behavior of its own. Each value is stored through GetValue and SetValue, so it can be the
 * target of data binding and styles, and the template applied to the control decides how it is
 * drawn. The properties are independent: none has a change callback, coercion or metadata default,
 * so setting Number or Price leaves Subtotal, SellPrice and DiscountAmount as they were. Unset
 * text, brushes and collections read as null, and unset amounts read as 0.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PeltaLin.ShoppingcartModule.Shoppingcart.Views
{
    /// <summary>
    /// Declares nothing beyond the property pairs below, so everything on screen comes from the
    /// style and template applied to it.
    /// </summary>
    public class ShoppingcartItemControl : Control
    {
        /// <summary>
        /// Registered with RegisterAttached and no metadata, and read and written here only through
        /// the instance wrapper below, so any string passes unchecked, null and empty included.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(ShoppingcartItemControl));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; bindings and styles set the value
        /// without calling it, so logic added here would be skipped for them.
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public static readonly DependencyProperty DiscountTypeProperty = DependencyProperty.RegisterAttached("DiscountType", typeof(string), typeof(ShoppingcartItemControl));

        public string DiscountType
        {
            get { return (string)GetValue(DiscountTypeProperty); }
            set { SetValue(DiscountTypeProperty, value); }
        }

        public static readonly DependencyProperty SpecificationsProperty = DependencyProperty.RegisterAttached("Specifications", typeof(string), typeof(ShoppingcartItemControl));

        public string Specifications
        {
            get { return (string)GetValue(SpecificationsProperty); }
            set { SetValue(SpecificationsProperty, value); }
        }

        /// <summary>
        /// Number is a decimal, so a fractional quantity such as 1.5 is stored as given; nothing
        /// here limits it to positive or whole values.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.RegisterAttached("Number", typeof(decimal), typeof(ShoppingcartItemControl));

        public decimal Number
        {
            get { return (decimal)GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        /// <summary>
        /// Price, SellPrice, DiscountAmount and Subtotal are stored separately with nothing tying
        /// them, so for Number 2 and Price 10 the Subtotal stays 0 until a caller sets it, for
        /// instance to 20.
        /// </summary>
        public static readonly DependencyProperty PriceProperty = DependencyProperty.RegisterAttached("Price", typeof(decimal), typeof(ShoppingcartItemControl));

        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            set { SetValue(PriceProperty, value); }
        }

        public static readonly DependencyProperty SellPriceProperty = DependencyProperty.RegisterAttached("SellPrice", typeof(decimal), typeof(ShoppingcartItemControl));

        public decimal SellPrice
        {
            get { return (decimal)GetValue(SellPriceProperty); }
            set { SetValue(SellPriceProperty, value); }
        }

        public static readonly DependencyProperty DiscountAmountProperty = DependencyProperty.RegisterAttached("DiscountAmount", typeof(decimal), typeof(ShoppingcartItemControl));
        public decimal DiscountAmount
        {
            get { return (decimal)GetValue(DiscountAmountProperty); }
            set { SetValue(DiscountAmountProperty, value); }
        }

        public static readonly DependencyProperty SubtotalProperty = DependencyProperty.RegisterAttached("Subtotal", typeof(decimal), typeof(ShoppingcartItemControl));

        public decimal Subtotal
        {
            get { return (decimal)GetValue(SubtotalProperty); }
            set { SetValue(SubtotalProperty, value); }
        }

        public static readonly DependencyProperty RemarkProperty = DependencyProperty.RegisterAttached("Remark", typeof(string), typeof(ShoppingcartItemControl));

        public string Remark
        {
            get { return (string)GetValue(RemarkProperty); }
            set { SetValue(RemarkProperty, value); }
        }

        /// <summary>
        /// The registered type is IEnumerable&lt;object&gt;, so a sequence of value types such as
        /// List&lt;int&gt; does not match it and is rejected when set.
        /// </summary>
        public static readonly DependencyProperty TagSourceProperty = DependencyProperty.RegisterAttached("TagSource", typeof(IEnumerable<object>), typeof(ShoppingcartItemControl));

        public IEnumerable<object> TagSource
        {
            get { return (IEnumerable<object>)GetValue(TagSourceProperty); }
            set { SetValue(TagSourceProperty, value); }
        }

        /// <summary>
        /// Same contract as TagSource: the sequence reference is kept as given, nothing here reacts
        /// to its changes, and it is null until set.
        /// </summary>
        public static readonly DependencyProperty GuiderSourceProperty = DependencyProperty.RegisterAttached("GuiderSource", typeof(IEnumerable<object>), typeof(ShoppingcartItemControl));

        public IEnumerable<object> GuiderSource
        {
            get { return (IEnumerable<object>)GetValue(GuiderSourceProperty); }
            set { SetValue(GuiderSourceProperty, value); }
        }

        /// <summary>
        /// The badge colors are plain Brush values with no default, so until both are set the
        /// template receives null for them.
        /// </summary>
        public static readonly DependencyProperty DiscountTypeForegroundProperty = DependencyProperty.RegisterAttached("DiscountTypeForeground", typeof(Brush), typeof(ShoppingcartItemControl));
        public Brush DiscountTypeForeground
        {
            get { return (Brush)GetValue(DiscountTypeForegroundProperty); }
            set { SetValue(DiscountTypeForegroundProperty, value); }
        }

        /// <summary>
        /// Independent of DiscountTypeForeground and of DiscountType itself: changing DiscountType
        /// picks no new colors, so the caller sets both brushes.
        /// </summary>
        public static readonly DependencyProperty DiscountTypeBackgroundProperty = DependencyProperty.RegisterAttached("DiscountTypeBackground", typeof(Brush), typeof(ShoppingcartItemControl));
        public Brush DiscountTypeBackground
        {
            get { return (Brush)GetValue(DiscountTypeBackgroundProperty); }
            set { SetValue(DiscountTypeBackgroundProperty, value); }
        }
	}
}
