/*
 * Stores per-element appearance settings as WPF attached properties: brushes, margins, alignments,
 * font weights and opacities for normal, mouse-hover and disabled states, plus icon, text, border,
 * prefix/suffix, subcontent and adorner settings. Each setting has the same three parts: a static
 * DependencyProperty registered with RegisterAttached and a default in PropertyMetadata, a Get
 * method that calls GetValue on the target and casts the result, and a Set method that calls
 * SetValue. No property has a change callback, coercion or validation, so this class only holds
 * values. Whatever reads them decides which state variant to show. The IsMouseOver flag is
 * internal to the assembly, while every other setting is public.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// All members are static and the class has no instance fields, so every value lives on the
    /// DependencyObject passed to a getter or setter, never on a ControlOptions instance. The XAML
    /// syntax ControlOptions.Name is matched by name to the registered string and to the static
    /// GetName/SetName pair, so a rename has to change all three together.
    /// </summary>
    public class ControlOptions
    {
        /// <summary>
        /// Registered with ControlOptions as the owner type, so it is a separate property from
        /// UIElement.IsMouseOver even though the names match. Setting one never changes the other.
        /// The default is false, so an element reads as not hovered until something calls
        /// SetIsMouseOver on it.
        /// </summary>
        internal static readonly DependencyProperty IsMouseOverProperty =
            DependencyProperty.RegisterAttached("IsMouseOver", typeof(bool), typeof(ControlOptions), new PropertyMetadata(false));
        
        /// <summary>
        /// Internal like the field, so only code in this assembly can read the flag through this
        /// accessor. With no value set, it returns the registered default false.
        /// </summary>
        internal static bool GetIsMouseOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseOverProperty);
        }

        /// <summary>
        /// Stores a local value that stays until it is set again or cleared with ClearValue.
        /// Nothing in this class resets it when the pointer leaves the element.
        /// </summary>
        internal static void SetIsMouseOver(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMouseOverProperty, value);
        }

        // Background properties

        public static readonly DependencyProperty NormalBackgroundProperty =
            DependencyProperty.RegisterAttached("NormalBackground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Returns the effective value, which can be a local value or one supplied by a style or
        /// trigger. If neither exists, it returns the registered default, Brushes.Transparent. A
        /// brush set explicitly to null comes back as null, not as the default, because the
        /// property type is Brush and null is a legal value.
        /// </summary>
        public static Brush GetNormalBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalBackgroundProperty);
        }

        /// <summary>
        /// WPF checks the value against the registered type here, so a non-Brush object throws at
        /// this call instead of surfacing later as a failed cast in the getter.
        /// </summary>
        public static void SetNormalBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalBackgroundProperty, value);
        }

        /// <summary>
        /// Has the same Transparent default as NormalBackground. A template that swaps to this
        /// brush on hover therefore shows the same transparent fill until a hover brush is set.
        /// Brushes.Transparent is a frozen shared instance and cannot be changed in place.
        /// </summary>
        public static readonly DependencyProperty MouseHoverBackgroundProperty =
            DependencyProperty.RegisterAttached("MouseHoverBackground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// This has no fallback to NormalBackground. If only the normal brush is set, this still
        /// returns Transparent.
        /// </summary>
        public static Brush GetMouseHoverBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseHoverBackgroundProperty);
        }

        public static void SetMouseHoverBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseHoverBackgroundProperty, value);
        }

        /// <summary>
        /// Uses plain PropertyMetadata with no inherit flag, so a value set on a parent does not
        /// flow down to its children. It must be set on the element whose template reads it.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundProperty =
            DependencyProperty.RegisterAttached("DisabledBackground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Returns Transparent when nothing is set, independent of the normal and hover
        /// backgrounds.
        /// </summary>
        public static Brush GetDisabledBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisabledBackgroundProperty);
        }

        public static void SetDisabledBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisabledBackgroundProperty, value);
        }

        // Foreground properties

        public static readonly DependencyProperty NormalForegroundProperty =
            DependencyProperty.RegisterAttached("NormalForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Returns Brushes.Black when unset, unlike the background getters, which default to
        /// Transparent.
        /// </summary>
        public static Brush GetNormalForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalForegroundProperty);
        }

        public static void SetNormalForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalForegroundProperty, value);
        }

        /// <summary>
        /// The default is Black, the same as NormalForeground, so the hover text colour is the same
        /// as the normal one until it is given its own value.
        /// </summary>
        public static readonly DependencyProperty MouseHoverForegroundProperty =
            DependencyProperty.RegisterAttached("MouseHoverForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Returns the hover foreground or Black. The normal foreground is never consulted as a
        /// fallback.
        /// </summary>
        public static Brush GetMouseHoverForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseHoverForegroundProperty);
        }

        public static void SetMouseHoverForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseHoverForegroundProperty, value);
        }

        /// <summary>
        /// Also defaults to Black. A disabled state looks the same as the normal state unless this,
        /// DisabledBackground or DisabledOpacity is set.
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundProperty =
            DependencyProperty.RegisterAttached("DisabledForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetDisabledForeground(DependencyObject obj)
        {
            // The cast to Brush holds for every value that reached the property through SetValue,
            // because that call rejects non-Brush values.
            return (Brush)obj.GetValue(DisabledForegroundProperty);
        }

        public static void SetDisabledForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisabledForegroundProperty, value);
        }

        // Corner radius properties

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ControlOptions), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// Returns new CornerRadius(0), square corners on all four sides, when unset. CornerRadius
        /// is a struct, so the caller gets its own unboxed copy, and changing it does not change
        /// the stored value.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        /// <summary>
        /// To change the rounding, pass a new CornerRadius. For example, new CornerRadius(4) rounds
        /// every corner by 4 units, and new CornerRadius(4, 4, 0, 0) rounds only the top-left and
        /// top-right corners.
        /// </summary>
        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }

        // Icon properties

        public static readonly DependencyProperty HorizontalIconAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalIconAlignment", typeof(HorizontalAlignment), typeof(ControlOptions), new PropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// Returns HorizontalAlignment.Center when unset. The same default is used for text and
        /// subcontent alignment.
        /// </summary>
        public static HorizontalAlignment GetHorizontalIconAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalIconAlignmentProperty);
        }

        /// <summary>
        /// Any HorizontalAlignment value is stored as given, including Stretch. No callback here
        /// limits the choice.
        /// </summary>
        public static void SetHorizontalIconAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalIconAlignmentProperty, value);
        }

        /// <summary>
        /// The vertical counterpart, which also defaults to Center. Horizontal and vertical
        /// alignment are stored separately and each can be set without the other.
        /// </summary>
        public static readonly DependencyProperty VerticalIconAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalIconAlignment", typeof(VerticalAlignment), typeof(ControlOptions), new PropertyMetadata(VerticalAlignment.Center));

        public static VerticalAlignment GetVerticalIconAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalIconAlignmentProperty);
        }

        public static void SetVerticalIconAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalIconAlignmentProperty, value);
        }

        /// <summary>
        /// The default is double.NaN rather than 0. If this is bound to a FrameworkElement's Width,
        /// NaN means automatic sizing, while 0 would give the icon no width.
        /// </summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.RegisterAttached("IconWidth", typeof(double), typeof(ControlOptions), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Returns NaN when unset. Test it with double.IsNaN, because NaN == NaN is false and an
        /// equality check against double.NaN never matches.
        /// </summary>
        public static double GetIconWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(IconWidthProperty);
        }

        public static void SetIconWidth(DependencyObject obj, double value)
        {
            obj.SetValue(IconWidthProperty, value);
        }

        /// <summary>
        /// Has the same NaN default as IconWidth. The two sizes are independent, so setting only
        /// one leaves the other at NaN.
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.RegisterAttached("IconHeight", typeof(double), typeof(ControlOptions), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Returns NaN unless a height has been set. Check it with double.IsNaN rather than ==.
        /// </summary>
        public static double GetIconHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(IconHeightProperty);
        }

        public static void SetIconHeight(DependencyObject obj, double value)
        {
            obj.SetValue(IconHeightProperty, value);
        }

        /// <summary>
        /// The default is null, unlike Text, which starts as string.Empty. Code that tests whether
        /// an icon is set has to check for null.
        /// </summary>
        public static readonly DependencyProperty NormalIconProperty =
            DependencyProperty.RegisterAttached("NormalIcon", typeof(string), typeof(ControlOptions), new PropertyMetadata(null));

        /// <summary>
        /// Returns the string exactly as stored. This class does not parse, load or validate it.
        /// </summary>
        public static string GetNormalIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(NormalIconProperty);
        }

        public static void SetNormalIcon(DependencyObject obj, string value)
        {
            obj.SetValue(NormalIconProperty, value);
        }

        /// <summary>
        /// Independent of NormalIcon. Leaving it null does not fall back to the normal icon,
        /// because the registration has no coercion or fallback.
        /// </summary>
        public static readonly DependencyProperty MouseHoverIconProperty =
            DependencyProperty.RegisterAttached("MouseHoverIcon", typeof(string), typeof(ControlOptions), new PropertyMetadata(null));

        public static string GetMouseHoverIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(MouseHoverIconProperty);
        }

        public static void SetMouseHoverIcon(DependencyObject obj, string value)
        {
            obj.SetValue(MouseHoverIconProperty, value);
        }

        /// <summary>
        /// Also null by default. As with the hover icon, a disabled element gets a null value here
        /// unless this property itself is set.
        /// </summary>
        public static readonly DependencyProperty DisabledIconProperty =
            DependencyProperty.RegisterAttached("DisabledIcon", typeof(string), typeof(ControlOptions), new PropertyMetadata(null));

        public static string GetDisabledIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(DisabledIconProperty);
        }

        public static void SetDisabledIcon(DependencyObject obj, string value)
        {
            obj.SetValue(DisabledIconProperty, value);
        }

        /// <summary>
        /// Thickness(0) means zero on all four sides. Setting new Thickness(4) gives 4 units left,
        /// top, right and bottom, and new Thickness(4, 0, 0, 0) adds space only on the left.
        /// </summary>
        public static readonly DependencyProperty IconMarginProperty =
            DependencyProperty.RegisterAttached("IconMargin", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Returns a copy of the stored Thickness struct, so changing the returned value's fields
        /// does not affect the element.
        /// </summary>
        public static Thickness GetIconMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(IconMarginProperty);
        }

        public static void SetIconMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(IconMarginProperty, value);
        }
        
        /// <summary>
        /// The default is Black, separate from NormalForeground. The icon colour and the text
        /// colour can differ, and changing one leaves the other alone.
        /// </summary>
        public static readonly DependencyProperty NormalIconBrushProperty =
            DependencyProperty.RegisterAttached("NormalIconBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetNormalIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalIconBrushProperty);
        }

        public static void SetNormalIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalIconBrushProperty, value);
        }

        /// <summary>
        /// Also defaults to Black. A hover change of icon colour only happens once this property is
        /// given a different brush.
        /// </summary>
        public static readonly DependencyProperty MouseHoverIconBrushProperty =
            DependencyProperty.RegisterAttached("MouseHoverIconBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetMouseHoverIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseHoverIconBrushProperty);
        }

        public static void SetMouseHoverIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseHoverIconBrushProperty, value);
        }

        /// <summary>
        /// Defaults to Black, the same as the other two icon brushes, so all three states share one
        /// colour until set.
        /// </summary>
        public static readonly DependencyProperty DisabledIconBrushProperty =
            DependencyProperty.RegisterAttached("DisabledIconBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetDisabledIconBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisabledIconBrushProperty);
        }

        public static void SetDisabledIconBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisabledIconBrushProperty, value);
        }

        // Text Alignment

        public static readonly DependencyProperty HorizontalTextAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalTextAlignment", typeof(HorizontalAlignment), typeof(ControlOptions), new PropertyMetadata(HorizontalAlignment.Center));

        /// <summary>
        /// Returns Center when unset. It works separately from HorizontalIconAlignment, so text and
        /// icon can be aligned differently within the same element.
        /// </summary>
        public static HorizontalAlignment GetHorizontalTextAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalTextAlignmentProperty);
        }

        public static void SetHorizontalTextAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalTextAlignmentProperty, value);
        }

        /// <summary>
        /// Defaults to Center, matching the other vertical alignment settings in this class.
        /// </summary>
        public static readonly DependencyProperty VerticalTextAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalTextAlignment", typeof(VerticalAlignment), typeof(ControlOptions), new PropertyMetadata(VerticalAlignment.Center));

        public static VerticalAlignment GetVerticalTextAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalTextAlignmentProperty);
        }

        public static void SetVerticalTextAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalTextAlignmentProperty, value);
        }

        // Text properties

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(ControlOptions), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Returns string.Empty when unset. SetText(obj, null) is still accepted because string is
        /// a reference type, and after that this returns null, not the empty default.
        /// </summary>
        public static string GetText(DependencyObject obj)
        {
            return (string)obj.GetValue(TextProperty);
        }

        /// <summary>
        /// Writes a local value, which takes precedence over a style setter for the same property
        /// on the same element.
        /// </summary>
        public static void SetText(DependencyObject obj, string value)
        {
            obj.SetValue(TextProperty, value);
        }

        /// <summary>
        /// Thickness(0) default. It is independent of IconMargin, so spacing between text and icon
        /// comes only from whichever margin is set.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.RegisterAttached("TextMargin", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(new Thickness(0)));

        public static Thickness GetTextMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(TextMarginProperty);
        }

        public static void SetTextMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(TextMarginProperty, value);
        }

        /// <summary>
        /// The default is default(FontWeight), the struct's zero value. All five font-weight
        /// properties in this class share this default.
        /// </summary>
        public static readonly DependencyProperty NormalFontWeightProperty =
            DependencyProperty.RegisterAttached("NormalFontWeight", typeof(FontWeight), typeof(ControlOptions), new PropertyMetadata(default(FontWeight)));

        /// <summary>
        /// Returns the stored FontWeight, or the struct default when nothing has been set.
        /// </summary>
        public static FontWeight GetNormalFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(NormalFontWeightProperty);
        }

        public static void SetNormalFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(NormalFontWeightProperty, value);
        }

        /// <summary>
        /// Uses the same default as NormalFontWeight, so the text keeps its weight on hover until
        /// this is set.
        /// </summary>
        public static readonly DependencyProperty MouseHoverFontWeightProperty =
            DependencyProperty.RegisterAttached("MouseHoverFontWeight", typeof(FontWeight), typeof(ControlOptions), new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetMouseHoverFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(MouseHoverFontWeightProperty);
        }

        public static void SetMouseHoverFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(MouseHoverFontWeightProperty, value);
        }

        /// <summary>
        /// Also default(FontWeight). Each of the three weights is read on its own, with no link
        /// between them.
        /// </summary>
        public static readonly DependencyProperty DisabledFontWeightProperty =
            DependencyProperty.RegisterAttached("DisabledFontWeight", typeof(FontWeight), typeof(ControlOptions), new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetDisabledFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(DisabledFontWeightProperty);
        }

        public static void SetDisabledFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(DisabledFontWeightProperty, value);
        }

        // Border properties

        public static readonly DependencyProperty BorderThicknessProperty =
            DependencyProperty.RegisterAttached("BorderThickness", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(default(Thickness)));

        /// <summary>
        /// default(Thickness) is zero on all four sides, the same value as the new Thickness(0)
        /// that the margin properties use.
        /// </summary>
        public static Thickness GetBorderThickness(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(BorderThicknessProperty);
        }

        /// <summary>
        /// One Thickness carries all four border widths. For example, new Thickness(0, 0, 0, 1)
        /// gives only a 1-unit bottom edge.
        /// </summary>
        public static void SetBorderThickness(DependencyObject obj, Thickness value)
        {
            obj.SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// The default is Transparent, not null. A border drawn with it keeps its thickness but
        /// paints no visible colour.
        /// </summary>
        public static readonly DependencyProperty NormalBorderBrushProperty =
            DependencyProperty.RegisterAttached("NormalBorderBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetNormalBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(NormalBorderBrushProperty);
        }

        public static void SetNormalBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(NormalBorderBrushProperty, value);
        }

        /// <summary>
        /// Transparent by default, like the normal border brush, so the border looks the same on
        /// hover until this is set.
        /// </summary>
        public static readonly DependencyProperty MouseHoverBorderBrushProperty =
            DependencyProperty.RegisterAttached("MouseHoverBorderBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetMouseHoverBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(MouseHoverBorderBrushProperty);
        }

        public static void SetMouseHoverBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(MouseHoverBorderBrushProperty, value);
        }

        /// <summary>
        /// Also Transparent. All three border brushes share one default and none falls back to
        /// another.
        /// </summary>
        public static readonly DependencyProperty DisabledBorderBrushProperty =
            DependencyProperty.RegisterAttached("DisabledBorderBrush", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Transparent));

        public static Brush GetDisabledBorderBrush(DependencyObject obj)
        {
            return (Brush)obj.GetValue(DisabledBorderBrushProperty);
        }

        public static void SetDisabledBorderBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(DisabledBorderBrushProperty, value);
        }

        /// <summary>
        /// The default is BorderTypes.Inner. There is no validation callback, so any value of the
        /// enum type is stored, including one that is not a named member.
        /// </summary>
        public static readonly DependencyProperty BorderTypeProperty =
            DependencyProperty.RegisterAttached("BorderType", typeof(BorderTypes), typeof(ControlOptions), new PropertyMetadata(BorderTypes.Inner));

        /// <summary>
        /// Unboxes the stored enum. The cast holds because SetValue accepts only BorderTypes values
        /// for this property.
        /// </summary>
        public static BorderTypes GetBorderType(DependencyObject obj)
        {
            return (BorderTypes)obj.GetValue(BorderTypeProperty);
        }

        public static void SetBorderType(DependencyObject obj, BorderTypes value)
        {
            obj.SetValue(BorderTypeProperty, value);
        }

        /// <summary>
        /// The default of 1.0 means fully opaque if used as UIElement.Opacity, where 0.0 is
        /// invisible and 0.5 is half transparent. No range check is made here, so values such as
        /// 2.0 or -1.0 are stored as given.
        /// </summary>
        public static readonly DependencyProperty NormalOpacityProperty =
            DependencyProperty.RegisterAttached("NormalOpacity", typeof(double), typeof(ControlOptions), new PropertyMetadata(1.0));

        public static double GetNormalOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(NormalOpacityProperty);
        }

        public static void SetNormalOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(NormalOpacityProperty, value);
        }

        /// <summary>
        /// Defaults to 1.0 like NormalOpacity, so hovering causes no fade until a lower value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty MouseHoverOpacityProperty =
            DependencyProperty.RegisterAttached("MouseHoverOpacity", typeof(double), typeof(ControlOptions), new PropertyMetadata(1.0));

        public static double GetMouseHoverOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(MouseHoverOpacityProperty);
        }

        public static void SetMouseHoverOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(MouseHoverOpacityProperty, value);
        }

        /// <summary>
        /// Also 1.0, so a disabled element is not dimmed unless this is set, for example to 0.5.
        /// </summary>
        public static readonly DependencyProperty DisabledOpacityProperty =
            DependencyProperty.RegisterAttached("DisabledOpacity", typeof(double), typeof(ControlOptions), new PropertyMetadata(1.0));

        public static double GetDisabledOpacity(DependencyObject obj)
        {
            return (double)obj.GetValue(DisabledOpacityProperty);
        }

        public static void SetDisabledOpacity(DependencyObject obj, double value)
        {
            obj.SetValue(DisabledOpacityProperty, value);
        }

        // Subcontent properties

        public static readonly DependencyProperty SubcontentProperty =
            DependencyProperty.RegisterAttached("Subcontent", typeof(object), typeof(ControlOptions), new PropertyMetadata(null));

        /// <summary>
        /// The (object) cast has no effect. The value comes back exactly as set, or as null by
        /// default, and can be any object, including a UI element or plain data.
        /// </summary>
        public static object GetSubcontent(DependencyObject obj)
        {
            return (object)obj.GetValue(SubcontentProperty);
        }

        public static void SetSubcontent(DependencyObject obj, object value)
        {
            obj.SetValue(SubcontentProperty, value);
        }

        /// <summary>
        /// Thickness(0) default, independent of TextMargin and IconMargin.
        /// </summary>
        public static readonly DependencyProperty SubcontentMarginProperty =
            DependencyProperty.RegisterAttached("SubcontentMargin", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(new Thickness(0)));

        public static Thickness GetSubcontentMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(SubcontentMarginProperty);
        }

        public static void SetSubcontentMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SubcontentMarginProperty, value);
        }

        /// <summary>
        /// Defaults to Center, the same as the icon and text horizontal alignments.
        /// </summary>
        public static readonly DependencyProperty HorizontalSubcontentAlignmentProperty =
            DependencyProperty.RegisterAttached("HorizontalSubcontentAlignment", typeof(HorizontalAlignment), typeof(ControlOptions), new PropertyMetadata(HorizontalAlignment.Center));

        public static HorizontalAlignment GetHorizontalSubcontentAlignment(DependencyObject obj)
        {
            return (HorizontalAlignment)obj.GetValue(HorizontalSubcontentAlignmentProperty);
        }

        public static void SetHorizontalSubcontentAlignment(DependencyObject obj, HorizontalAlignment value)
        {
            obj.SetValue(HorizontalSubcontentAlignmentProperty, value);
        }

        /// <summary>
        /// Also Center by default. It is stored separately from the horizontal value.
        /// </summary>
        public static readonly DependencyProperty VerticalSubcontentAlignmentProperty =
            DependencyProperty.RegisterAttached("VerticalSubcontentAlignment", typeof(VerticalAlignment), typeof(ControlOptions), new PropertyMetadata(VerticalAlignment.Center));

        public static VerticalAlignment GetVerticalSubcontentAlignment(DependencyObject obj)
        {
            return (VerticalAlignment)obj.GetValue(VerticalSubcontentAlignmentProperty);
        }

        public static void SetVerticalSubcontentAlignment(DependencyObject obj, VerticalAlignment value)
        {
            obj.SetValue(VerticalSubcontentAlignmentProperty, value);
        }

        // Prefix/Suffix properties

        public static readonly DependencyProperty PrefixProperty =
            DependencyProperty.RegisterAttached("Prefix", typeof(string), typeof(ControlOptions), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Returns string.Empty when unset, the same default as Suffix and Text. Readers can test
        /// for no prefix with string.IsNullOrEmpty, which also covers an explicit null.
        /// </summary>
        public static string GetPrefix(DependencyObject obj)
        {
            return (string)obj.GetValue(PrefixProperty);
        }

        public static void SetPrefix(DependencyObject obj, string value)
        {
            obj.SetValue(PrefixProperty, value);
        }

        /// <summary>
        /// The default is a fixed 10.0, not tied to the element's own FontSize. If bound to
        /// FontSize, it is in WPF's device-independent units of 1/96 inch.
        /// </summary>
        public static readonly DependencyProperty PrefixFontSizeProperty =
            DependencyProperty.RegisterAttached("PrefixFontSize", typeof(double), typeof(ControlOptions), new PropertyMetadata(10.0));

        public static double GetPrefixFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(PrefixFontSizeProperty);
        }

        public static void SetPrefixFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(PrefixFontSizeProperty, value);
        }

        /// <summary>
        /// The prefix has only Normal and Disabled foregrounds and no hover brush, unlike the main
        /// text. Both default to Black.
        /// </summary>
        public static readonly DependencyProperty PrefixNormalForegroundProperty =
            DependencyProperty.RegisterAttached("PrefixNormalForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetPrefixNormalForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PrefixNormalForegroundProperty);
        }

        public static void SetPrefixNormalForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PrefixNormalForegroundProperty, value);
        }

        /// <summary>
        /// Defaults to Black, so the prefix colour stays the same when disabled until this is set.
        /// </summary>
        public static readonly DependencyProperty PrefixDisabledForegroundProperty =
            DependencyProperty.RegisterAttached("PrefixDisabledForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetPrefixDisabledForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(PrefixDisabledForegroundProperty);
        }

        public static void SetPrefixDisabledForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(PrefixDisabledForegroundProperty, value);
        }

        /// <summary>
        /// default(FontWeight), independent of the main text weights and of SuffixFontWeight.
        /// </summary>
        public static readonly DependencyProperty PrefixFontWeightProperty =
            DependencyProperty.RegisterAttached("PrefixFontWeight", typeof(FontWeight), typeof(ControlOptions), new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetPrefixFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(PrefixFontWeightProperty);
        }

        public static void SetPrefixFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(PrefixFontWeightProperty, value);
        }

        /// <summary>
        /// default(Thickness), zero on all sides. This is the same value the other margins get from
        /// new Thickness(0).
        /// </summary>
        public static readonly DependencyProperty PrefixMarginProperty =
            DependencyProperty.RegisterAttached("PrefixMargin", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(default(Thickness)));

        public static Thickness GetPrefixMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(PrefixMarginProperty);
        }

        public static void SetPrefixMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(PrefixMarginProperty, value);
        }

        /// <summary>
        /// The default is null, so there is no family until one is set. This class does not fall
        /// back to the element's FontFamily.
        /// </summary>
        public static readonly DependencyProperty PrefixFontFamilyProperty =
            DependencyProperty.RegisterAttached("PrefixFontFamily", typeof(FontFamily), typeof(ControlOptions), new PropertyMetadata(null));

        public static FontFamily GetPrefixFontFamily(DependencyObject obj)
        {
            return (FontFamily)obj.GetValue(PrefixFontFamilyProperty);
        }

        public static void SetPrefixFontFamily(DependencyObject obj, FontFamily value)
        {
            obj.SetValue(PrefixFontFamilyProperty, value);
        }

        /// <summary>
        /// Defaults to string.Empty, like Prefix. The prefix and suffix settings mirror each other
        /// and do not share any values.
        /// </summary>
        public static readonly DependencyProperty SuffixProperty =
            DependencyProperty.RegisterAttached("Suffix", typeof(string), typeof(ControlOptions), new PropertyMetadata(string.Empty));

        public static string GetSuffix(DependencyObject obj)
        {
            return (string)obj.GetValue(SuffixProperty);
        }

        public static void SetSuffix(DependencyObject obj, string value)
        {
            obj.SetValue(SuffixProperty, value);
        }

        /// <summary>
        /// A fixed 10.0 default, the same as PrefixFontSize. The two are stored separately, so
        /// changing one does not resize the other.
        /// </summary>
        public static readonly DependencyProperty SuffixFontSizeProperty =
            DependencyProperty.RegisterAttached("SuffixFontSize", typeof(double), typeof(ControlOptions), new PropertyMetadata(10.0));

        public static double GetSuffixFontSize(DependencyObject obj)
        {
            return (double)obj.GetValue(SuffixFontSizeProperty);
        }

        public static void SetSuffixFontSize(DependencyObject obj, double value)
        {
            obj.SetValue(SuffixFontSizeProperty, value);
        }

        /// <summary>
        /// Defaults to Black. Like the prefix, the suffix has only Normal and Disabled brushes.
        /// </summary>
        public static readonly DependencyProperty SuffixNormalForegroundProperty =
            DependencyProperty.RegisterAttached("SuffixNormalForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetSuffixNormalForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SuffixNormalForegroundProperty);
        }

        /// <summary>
        /// Writes the same SuffixNormalForegroundProperty as SetSuffixNormalForeground. Calling
        /// either one has the same effect, and whichever is called last sets the stored value.
        /// </summary>
        public static void SetSuffixForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SuffixNormalForegroundProperty, value);
        }

        /// <summary>
        /// GetSuffixNormalForeground reads what this method writes, and it also reads what
        /// SetSuffixForeground writes.
        /// </summary>
        public static void SetSuffixNormalForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SuffixNormalForegroundProperty, value);
        }

        /// <summary>
        /// Defaults to Black and is read independently of the normal suffix brush.
        /// </summary>
        public static readonly DependencyProperty SuffixDisabledForegroundProperty =
            DependencyProperty.RegisterAttached("SuffixDisabledForeground", typeof(Brush), typeof(ControlOptions), new PropertyMetadata(Brushes.Black));

        public static Brush GetSuffixDisabledForeground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SuffixDisabledForegroundProperty);
        }

        public static void SetSuffixDisabledForeground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SuffixDisabledForegroundProperty, value);
        }

        /// <summary>
        /// default(FontWeight), stored separately from PrefixFontWeight.
        /// </summary>
        public static readonly DependencyProperty SuffixFontWeightProperty =
            DependencyProperty.RegisterAttached("SuffixFontWeight", typeof(FontWeight), typeof(ControlOptions), new PropertyMetadata(default(FontWeight)));

        public static FontWeight GetSuffixFontWeight(DependencyObject obj)
        {
            return (FontWeight)obj.GetValue(SuffixFontWeightProperty);
        }

        public static void SetSuffixFontWeight(DependencyObject obj, FontWeight value)
        {
            obj.SetValue(SuffixFontWeightProperty, value);
        }

        /// <summary>
        /// default(Thickness), zero on all four sides, independent of PrefixMargin.
        /// </summary>
        public static readonly DependencyProperty SuffixMarginProperty =
            DependencyProperty.RegisterAttached("SuffixMargin", typeof(Thickness), typeof(ControlOptions), new PropertyMetadata(default(Thickness)));

        public static Thickness GetSuffixMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(SuffixMarginProperty);
        }

        public static void SetSuffixMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(SuffixMarginProperty, value);
        }

        /// <summary>
        /// Null by default. Code reading this must handle the case where no family has been set.
        /// </summary>
        public static readonly DependencyProperty SuffixFontFamilyProperty =
            DependencyProperty.RegisterAttached("SuffixFontFamily", typeof(FontFamily), typeof(ControlOptions), new PropertyMetadata(null));

        public static FontFamily GetSuffixFontFamily(DependencyObject obj)
        {
            return (FontFamily)obj.GetValue(SuffixFontFamilyProperty);
        }

        public static void SetSuffixFontFamily(DependencyObject obj, FontFamily value)
        {
            obj.SetValue(SuffixFontFamilyProperty, value);
        }

        // Adorner properties

        public static readonly DependencyProperty AdornerProperty =
            DependencyProperty.RegisterAttached("Adorner", typeof(ControlTemplate), typeof(ControlOptions), new PropertyMetadata(null));

        /// <summary>
        /// Returns the stored ControlTemplate, or null. This class never instantiates the template
        /// or attaches anything to the adorner layer; it only keeps the reference.
        /// </summary>
        public static ControlTemplate GetAdorner(DependencyObject obj)
        {
            return (ControlTemplate)obj.GetValue(AdornerProperty);
        }

        public static void SetAdorner(DependencyObject obj, ControlTemplate value)
        {
            obj.SetValue(AdornerProperty, value);
        }

        /// <summary>
        /// The default is false, and the flag is stored separately from Adorner. Assigning a
        /// template does not change this flag, and setting the flag does not need a template to be
        /// set.
        /// </summary>
        public static readonly DependencyProperty ShowAdornerProperty =
            DependencyProperty.RegisterAttached("ShowAdorner", typeof(bool), typeof(ControlOptions), new PropertyMetadata(false));

        public static bool GetShowAdorner(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowAdornerProperty);
        }

        /// <summary>
        /// Stores the flag as a local value. It takes effect only for code that reads it through
        /// GetShowAdorner or a binding.
        /// </summary>
        public static void SetShowAdorner(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowAdornerProperty, value);
        }
    }
}
