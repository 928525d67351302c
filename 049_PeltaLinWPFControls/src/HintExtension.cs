/*
 * Declares attached properties, all owned by HintExtension, that let any DependencyObject carry
 * four groups of settings: a left fixed text, a caption, a right fixed text and a hint. Each group
 * pairs a text value with styling values such as font family, size, weight, foreground and
 * padding. Each property has a static Get/Set pair that only wraps GetValue or SetValue on the
 * element passed in. No registration supplies a change callback, so nothing here reacts when a
 * value changes; whatever uses the values must read them from the element. An element on which a
 * property was never set reports the registered default.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// All members are static, so the values live on the elements passed to the accessors, never on
    /// a HintExtension instance.
    /// </summary>
    public class HintExtension : DependencyObject
    {
        #region AttachedProperties
        #region LeftFixText        
        /// <summary>
        /// Defaults to string.Empty, so GetLeftFixText yields "" rather than null on an element
        /// where it was never set, unless null was set explicitly.
        /// </summary>
        public static readonly DependencyProperty LeftFixTextProperty =
            DependencyProperty.RegisterAttached("LeftFixText", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// The default is read from StaticResourcesObject.IconFont once, when this class's static
        /// fields initialize, and that one FontFamily instance is the default for every element.
        /// </summary>
        public static readonly DependencyProperty LeftFixTextFontFamilyProperty =
            DependencyProperty.RegisterAttached("LeftFixTextFontFamily", typeof(FontFamily), typeof(HintExtension), new FrameworkPropertyMetadata(StaticResourcesObject.IconFont));
        public static readonly DependencyProperty LeftFixTextFontWeightProperty =
            DependencyProperty.RegisterAttached("LeftFixTextFontWeight", typeof(FontWeight), typeof(HintExtension), new FrameworkPropertyMetadata(FontWeights.Normal));
        /// <summary>
        /// Written as (double)14 because registration requires the default to match the property
        /// type exactly; a bare int 14 would make RegisterAttached throw while the class
        /// initializes.
        /// </summary>
        public static readonly DependencyProperty LeftFixTextFontSizeProperty =
            DependencyProperty.RegisterAttached("LeftFixTextFontSize", typeof(double), typeof(HintExtension), new FrameworkPropertyMetadata((double)14));
        /// <summary>
        /// A null default means this property supplies no brush until one is set, unlike
        /// CaptionForeground, whose default is Brushes.Black.
        /// </summary>
        public static readonly DependencyProperty LeftFixTextForegroundProperty =
            DependencyProperty.RegisterAttached("LeftFixTextForeground", typeof(Brush), typeof(HintExtension), new PropertyMetadata(null));
        /// <summary>
        /// Thickness(0) means zero on all four sides; the Caption and RightFixText paddings use the
        /// same default.
        /// </summary>
        public static readonly DependencyProperty LeftFixTextPaddingProperty =
            DependencyProperty.RegisterAttached("LeftFixTextPadding", typeof(Thickness), typeof(HintExtension), new PropertyMetadata(new Thickness(0)));

        /// <summary>
        /// Takes Object, but SetValue checks the value against the registered string type at run
        /// time and throws ArgumentException for anything else, such as an int; null is accepted.
        /// </summary>
        public static void SetLeftFixText(DependencyObject element, Object value)
        {
            element.SetValue(LeftFixTextProperty, value);
        }

        /// <summary>
        /// The cast cannot fail on a stored value, because SetValue already rejected values of any
        /// other type.
        /// </summary>
        public static string GetLeftFixText(DependencyObject element)
        {
            return (string)element.GetValue(LeftFixTextProperty);
        }

        /// <summary>
        /// Code callers must pass a FontFamily instance; SetValue does not convert, so a string
        /// holding a family name is rejected with ArgumentException.
        /// </summary>
        public static void SetLeftFixTextFontFamily(DependencyObject element, Object value)
        {
            element.SetValue(LeftFixTextFontFamilyProperty, value);
        }

        public static FontFamily GetLeftFixTextFontFamily(DependencyObject element)
        {
            return (FontFamily)element.GetValue(LeftFixTextFontFamilyProperty);
        }

        /// <summary>
        /// Same run-time type check as SetLeftFixText: the value must be a FontWeight, for example
        /// FontWeights.Bold.
        /// </summary>
        public static void SetLeftFixTextFontWeight(DependencyObject element, Object value)
        {
            element.SetValue(LeftFixTextFontWeightProperty, value);
        }

        public static FontWeight GetLeftFixTextFontWeight(DependencyObject element)
        {
            return (FontWeight)element.GetValue(LeftFixTextFontWeightProperty);
        }

        /// <summary>
        /// Unlike the Object-typed setters, this takes double, so a wrong type is caught at compile
        /// time and an int argument such as 12 is widened to 12.0 before SetValue sees it.
        /// </summary>
        public static void SetLeftFixTextFontSize(DependencyObject element, double value)
        {
            element.SetValue(LeftFixTextFontSizeProperty, value);
        }

        public static double GetLeftFixTextFontSize(DependencyObject element)
        {
            return (double)element.GetValue(LeftFixTextFontSizeProperty);
        }

        /// <summary>
        /// Returns null on an element where no brush was set, because the registered default is
        /// null.
        /// </summary>
        public static Brush GetLeftFixTextForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(LeftFixTextForegroundProperty);
        }

        public static void SetLeftFixTextForeground(DependencyObject element, Brush value)
        {
            element.SetValue(LeftFixTextForegroundProperty, value);
        }

        public static Thickness GetLeftFixTextPadding(DependencyObject element)
        {
            return (Thickness)element.GetValue(LeftFixTextPaddingProperty);
        }

        public static void SetLeftFixTextPadding(DependencyObject element, Thickness value)
        {
            element.SetValue(LeftFixTextPaddingProperty, value);
        }

        #endregion

        #region Caption
        /// <summary>
        /// The caption group repeats the left-fix-text group property for property, with the same
        /// defaults except for the foreground.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.RegisterAttached("Caption", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty CaptionFontFamilyProperty =
            DependencyProperty.RegisterAttached("CaptionFontFamily", typeof(FontFamily), typeof(HintExtension), new FrameworkPropertyMetadata(StaticResourcesObject.IconFont));
        public static readonly DependencyProperty CaptionFontWeightProperty =
            DependencyProperty.RegisterAttached("CaptionFontWeight", typeof(FontWeight), typeof(HintExtension), new FrameworkPropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty CaptionFontSizeProperty =
            DependencyProperty.RegisterAttached("CaptionFontSize", typeof(double), typeof(HintExtension), new FrameworkPropertyMetadata((double)14));
        /// <summary>
        /// Brushes.Black is a frozen, shared brush, so GetCaptionForeground on unset elements
        /// returns that same instance for all of them.
        /// </summary>
        public static readonly DependencyProperty CaptionForegroundProperty =
            DependencyProperty.RegisterAttached("CaptionForeground", typeof(Brush), typeof(HintExtension), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty CaptionPaddingProperty =
            DependencyProperty.RegisterAttached("CaptionPadding", typeof(Thickness), typeof(HintExtension), new PropertyMetadata(new Thickness(0)));


        /// <summary>
        /// As with SetLeftFixText, only a string or null gets past SetValue's type check.
        /// </summary>
        public static void SetCaption(DependencyObject element, Object value)
        {
            element.SetValue(CaptionProperty, value);
        }

        public static string GetCaption(DependencyObject element)
        {
            return (string)element.GetValue(CaptionProperty);
        }

        public static void SetCaptionFontFamily(DependencyObject element, Object value)
        {
            element.SetValue(CaptionFontFamilyProperty, value);
        }

        public static FontFamily GetCaptionFontFamily(DependencyObject element)
        {
            return (FontFamily)element.GetValue(CaptionFontFamilyProperty);
        }

        public static void SetCaptionFontWeight(DependencyObject element, Object value)
        {
            element.SetValue(CaptionFontWeightProperty, value);
        }

        public static FontWeight GetCaptionFontWeight(DependencyObject element)
        {
            return (FontWeight)element.GetValue(CaptionFontWeightProperty);
        }

        /// <summary>
        /// Typed as double like SetLeftFixTextFontSize, so an int from code is widened before it is
        /// stored.
        /// </summary>
        public static void SetCaptionFontSize(DependencyObject element, double value)
        {
            element.SetValue(CaptionFontSizeProperty, value);
        }

        public static double GetCaptionFontSize(DependencyObject element)
        {
            return (double)element.GetValue(CaptionFontSizeProperty);
        }

        public static Brush GetCaptionForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(CaptionForegroundProperty);
        }

        public static void SetCaptionForeground(DependencyObject element, Brush value)
        {
            element.SetValue(CaptionForegroundProperty, value);
        }

        public static Thickness GetCaptionPadding(DependencyObject element)
        {
            return (Thickness)element.GetValue(CaptionPaddingProperty);
        }

        public static void SetCaptionPadding(DependencyObject element, Thickness value)
        {
            element.SetValue(CaptionPaddingProperty, value);
        }
        #endregion

        #region RightFixText
        /// <summary>
        /// Right-side counterpart of the left-fix-text group with identical defaults; its font
        /// weight property is declared last but behaves the same as the others.
        /// </summary>
        public static readonly DependencyProperty RightFixTextProperty =
            DependencyProperty.RegisterAttached("RightFixText", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty RightFixTextFontFamilyProperty =
            DependencyProperty.RegisterAttached("RightFixTextFontFamily", typeof(FontFamily), typeof(HintExtension), new FrameworkPropertyMetadata(StaticResourcesObject.IconFont));
        public static readonly DependencyProperty RightFixTextFontSizeProperty =
            DependencyProperty.RegisterAttached("RightFixTextFontSize", typeof(double), typeof(HintExtension), new FrameworkPropertyMetadata((double)14));
        public static readonly DependencyProperty RightFixTextForegroundProperty =
            DependencyProperty.RegisterAttached("RightFixTextForeground", typeof(Brush), typeof(HintExtension), new PropertyMetadata(null));
        public static readonly DependencyProperty RightFixTextPaddingProperty =
            DependencyProperty.RegisterAttached("RightFixTextPadding", typeof(Thickness), typeof(HintExtension), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty RightFixTextFontWeightProperty =
            DependencyProperty.RegisterAttached("RightFixTextFontWeight", typeof(FontWeight), typeof(HintExtension), new FrameworkPropertyMetadata(FontWeights.Normal));

        public static void SetRightFixText(DependencyObject element, Object value)
        {
            element.SetValue(RightFixTextProperty, value);
        }

        public static string GetRightFixText(DependencyObject element)
        {
            return (string)element.GetValue(RightFixTextProperty);
        }

        /// <summary>
        /// Needs a FontFamily instance; SetValue rejects anything else with ArgumentException.
        /// </summary>
        public static void SetRightFixTextFontFamily(DependencyObject element, Object value)
        {
            element.SetValue(RightFixTextFontFamilyProperty, value);
        }

        public static FontFamily GetRightFixTextFontFamily(DependencyObject element)
        {
            return (FontFamily)element.GetValue(RightFixTextFontFamilyProperty);
        }

        public static void SetRightFixTextFontSize(DependencyObject element, double value)
        {
            element.SetValue(RightFixTextFontSizeProperty, value);
        }

        public static double GetRightFixTextFontSize(DependencyObject element)
        {
            return (double)element.GetValue(RightFixTextFontSizeProperty);
        }

        public static Brush GetRightFixTextForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(RightFixTextForegroundProperty);
        }

        public static void SetRightFixTextForeground(DependencyObject element, Brush value)
        {
            element.SetValue(RightFixTextForegroundProperty, value);
        }

        public static Thickness GetRightFixTextPadding(DependencyObject element)
        {
            return (Thickness)element.GetValue(RightFixTextPaddingProperty);
        }

        public static void SetRightFixTextPadding(DependencyObject element, Thickness value)
        {
            element.SetValue(RightFixTextPaddingProperty, value);
        }

        public static void SetRightFixTextFontWeight(DependencyObject element, Object value)
        {
            element.SetValue(RightFixTextFontWeightProperty, value);
        }

        public static FontWeight GetRightFixTextFontWeight(DependencyObject element)
        {
            return (FontWeight)element.GetValue(RightFixTextFontWeightProperty);
        }
        #endregion


        #region Hint
        /// <summary>
        /// The hint group differs from the others: besides text and foreground it carries a hot-key
        /// string, an orientation stored as text and a text alignment, and it has no font or
        /// padding settings.
        /// </summary>
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.RegisterAttached("Hint", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty HintHotKeyProperty =
            DependencyProperty.RegisterAttached("HintHotKey", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        /// <summary>
        /// Typed as string rather than an enum, so SetValue accepts any text, and nothing in this
        /// class checks what it says.
        /// </summary>
        public static readonly DependencyProperty HintOrientationProperty =
            DependencyProperty.RegisterAttached("HintOrientation", typeof(string), typeof(HintExtension), new FrameworkPropertyMetadata(string.Empty));
        public static readonly DependencyProperty HintForegroundProperty =
            DependencyProperty.RegisterAttached("HintForeground", typeof(Brush), typeof(HintExtension), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to TextAlignment.Left; being enum-typed, it accepts only TextAlignment values
        /// when set from code, not their names as strings.
        /// </summary>
        public static readonly DependencyProperty HintTextAlignmentProperty =
            DependencyProperty.RegisterAttached("HintTextAlignment", typeof(TextAlignment), typeof(HintExtension), new FrameworkPropertyMetadata(TextAlignment.Left));

        /// <summary>
        /// Only a string or null passes SetValue's type check here too.
        /// </summary>
        public static void SetHint(DependencyObject element, Object value)
        {
            element.SetValue(HintProperty, value);
        }

        public static string GetHint(DependencyObject element)
        {
            return (string)element.GetValue(HintProperty);
        }

        /// <summary>
        /// The hot key is stored as plain text; nothing in this class parses it into a key or
        /// gesture.
        /// </summary>
        public static void SetHintHotKey(DependencyObject element, Object value)
        {
            element.SetValue(HintHotKeyProperty, value);
        }

        public static string GetHintHotKey(DependencyObject element)
        {
            return (string)element.GetValue(HintHotKeyProperty);
        }

        public static void SetHintOrientation(DependencyObject element, Object value)
        {
            element.SetValue(HintOrientationProperty, value);
        }

        /// <summary>
        /// Reads the value that SetHintOrientation stores.
        /// </summary>
        public static string GetHintOrientationy(DependencyObject element)
        {
            return (string)element.GetValue(HintOrientationProperty);
        }

        public static Brush GetHintForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(HintForegroundProperty);
        }

        public static void SetHintForeground(DependencyObject element, Brush value)
        {
            element.SetValue(HintForegroundProperty, value);
        }

        /// <summary>
        /// Object parameter: SetValue throws ArgumentException unless the value is a TextAlignment.
        /// </summary>
        public static void SetHintTextAlignment(DependencyObject element, Object value)
        {
            element.SetValue(HintTextAlignmentProperty, value);
        }

        public static TextAlignment GetHintTextAlignment(DependencyObject element)
        {
            return (TextAlignment)element.GetValue(HintTextAlignmentProperty);
        }
        #endregion
        #endregion AttachedProperties
    }
}
