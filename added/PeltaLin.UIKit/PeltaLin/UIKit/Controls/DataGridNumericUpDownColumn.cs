/*
 * Grid column that shows the bound value as text and edits it in a NumericUpDown created for each
 * edit. Minimum, Maximum and Increment are copied into each editor when it is generated, so
 * changing them affects only editors made afterwards.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Data grid column showing its bound number as text and editing it in a
    /// <see cref="NumericUpDown"/> limited to Minimum..Maximum.
    /// </summary>
    public class DataGridNumericUpDownColumn : DataGridBoundColumn
    {
        public static Style DefaultElementStyle { get; } = new Style(typeof(TextBlock));

        public static Style DefaultEditingElementStyle { get; } = new Style(typeof(NumericUpDown));

        public DataGridNumericUpDownColumn()
        {
            ElementStyle = DefaultElementStyle;
            EditingElementStyle = DefaultEditingElementStyle;
        }

        /// <summary>
        /// The defaults leave the range open: the full double range, with a step of 1.
        /// </summary>
        public double Minimum { get; set; } = double.MinValue;

        public double Maximum { get; set; } = double.MaxValue;

        public double Increment { get; set; } = 1.0;

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var textBlock = new TextBlock();
            DataGridTextBoxColumn.ApplyBinding(textBlock, TextBlock.TextProperty, Binding);
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            // Limits are set before the binding is applied to the editor.
            var upDown = new NumericUpDown { Minimum = Minimum, Maximum = Maximum, Increment = Increment };
            DataGridTextBoxColumn.ApplyBinding(upDown, NumericUpDown.ValueProperty, Binding);
            return upDown;
        }
    }
}
