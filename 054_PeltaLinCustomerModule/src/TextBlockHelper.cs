/*
 * Attached properties that report whether a TextBlock's text is cut off. Setting
 * MonitorTextTrimming to true on a TextBlock subscribes to its SizeChanged event and checks at
 * once. Each check measures the text with FormattedText against the block's actual size and writes
 * the result to IsTextTrimmed, where bindings or triggers can read it. Setting it back to false
 * unsubscribes, and elements that are not TextBlocks are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeltaLin.CustomerModule
{
    /// <summary>
    /// 一个帮助文本框类
    /// </summary>
    public class TextBlockHelper
    {
        /// <summary>
        /// An output property, written only by CheckTextTrimmed, with a default of false.
        /// </summary>
        public static readonly DependencyProperty IsTextTrimmedProperty =
            DependencyProperty.RegisterAttached("IsTextTrimmed",
            typeof(bool), typeof(TextBlockHelper), new FrameworkPropertyMetadata(false));

        public static bool GetIsTextTrimmed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTextTrimmedProperty);
        }

        public static void SetIsTextTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTextTrimmedProperty, value);
        }

        public static readonly DependencyProperty MonitorTextTrimmingProperty =
            DependencyProperty.RegisterAttached("MonitorTextTrimming",
            typeof(bool), typeof(TextBlockHelper),
            new FrameworkPropertyMetadata(false, OnMonitorTextTrimmingChanged));

        public static bool GetMonitorTextTrimming(DependencyObject obj)
        {
            return (bool)obj.GetValue(MonitorTextTrimmingProperty);
        }

        public static void SetMonitorTextTrimming(DependencyObject obj, bool value)
        {
            obj.SetValue(MonitorTextTrimmingProperty, value);
        }

        private static void OnMonitorTextTrimmingChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlock)
            {
                TextBlock textBlock = d as TextBlock;

                if ((bool)e.NewValue)
                {
                    // The immediate check returns early if the block has not been arranged yet.
                    // The next SizeChanged event then repeats it.
                    textBlock.SizeChanged += TextBlock_SizeChanged;
                    CheckTextTrimmed(textBlock);
                }
                else
                    textBlock.SizeChanged -=
                        TextBlock_SizeChanged;
            }
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is TextBlock)
            {
                CheckTextTrimmed(sender as TextBlock);
            }
        }

        private static void CheckTextTrimmed(TextBlock textBlock)
        {
            // Before arrange, ActualWidth and ActualHeight are not meaningful, so IsTextTrimmed
            // keeps its previous value.
            if (!textBlock.IsArrangeValid)
                return;

            bool isTextTrimmed = false;

            // Uses the block's font family, style, weight, stretch, size and flow direction with
            // the current culture, so the measured text follows the block's own font settings.
            FormattedText formattedText =
                new FormattedText(
                    textBlock.Text,
                    System.Globalization.CultureInfo.CurrentCulture,
                    textBlock.FlowDirection,
                    new Typeface(
                        textBlock.FontFamily,
                        textBlock.FontStyle,
                        textBlock.FontWeight,
                        textBlock.FontStretch),
                    textBlock.FontSize,
                    textBlock.Foreground);

            // Width is capped at the block's ActualWidth and the block's trimming mode is applied,
            // so the measurement follows the same width and trimming rules as the block.
            formattedText.MaxTextWidth = textBlock.ActualWidth;
            formattedText.Trimming = textBlock.TextTrimming;

            // Only Wrap takes this branch, so WrapWithOverflow and NoWrap are checked by width
            // alone. With wrapping, height is unbounded so every line is laid out. For example,
            // three lines of 16 units each in a 40-unit-high block count as trimmed.
            if (textBlock.TextWrapping == TextWrapping.Wrap)
            {
                formattedText.MaxTextHeight = double.PositiveInfinity;

                isTextTrimmed =
                    formattedText.Width > textBlock.ActualWidth
                    || formattedText.Height > textBlock.ActualHeight;
            }
            else
            {
                isTextTrimmed =
                    formattedText.Width > textBlock.ActualWidth;
            }

            SetIsTextTrimmed(textBlock, isTextTrimmed);
        }
    }
}
