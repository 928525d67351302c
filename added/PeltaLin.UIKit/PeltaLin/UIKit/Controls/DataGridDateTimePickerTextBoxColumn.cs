/*
 * Grid column that shows cells as bound TextBlocks and, while editing, a DateTimePickerTextBox
 * bound through its DateTime property to the same binding. Both element styles start from shared
 * static default styles, which can be replaced per column.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Data grid column showing its bound date as text and editing it in a
    /// <see cref="DateTimePickerTextBox"/>.
    /// </summary>
    public class DataGridDateTimePickerTextBoxColumn : DataGridBoundColumn
    {
        public static Style DefaultElementStyle { get; } = new Style(typeof(TextBlock));

        public static Style DefaultEditingElementStyle { get; } = new Style(typeof(DateTimePickerTextBox));

        public DataGridDateTimePickerTextBoxColumn()
        {
            ElementStyle = DefaultElementStyle;
            EditingElementStyle = DefaultEditingElementStyle;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var textBlock = new TextBlock();
            // Uses DataGridTextBoxColumn.ApplyBinding, which clears the property when the column
            // has no binding.
            DataGridTextBoxColumn.ApplyBinding(textBlock, TextBlock.TextProperty, Binding);
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var textBox = new DateTimePickerTextBox();
            // Binds DateTimeProperty, not text, so the editor works with the date value.
            DataGridTextBoxColumn.ApplyBinding(textBox, DateTimePickerTextBox.DateTimeProperty, Binding);
            return textBox;
        }
    }
}
