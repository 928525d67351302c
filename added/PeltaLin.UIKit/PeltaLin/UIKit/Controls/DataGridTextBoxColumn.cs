/*
 * Grid column that shows the bound value in a TextBlock and edits it in a TextBoxEx, both through
 * the column's Binding. It also holds the binding helper that the other UIKit grid columns share.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Data grid column showing its bound value as text and editing it in a <see cref="TextBoxEx"/>.
    /// </summary>
    public class DataGridTextBoxColumn : DataGridBoundColumn
    {
        /// <summary>
        /// Shared by all instances; changing its setters changes every column still using the
        /// default.
        /// </summary>
        public static Style DefaultElementStyle { get; } = new Style(typeof(TextBlock));

        public static Style DefaultEditingElementStyle { get; } = new Style(typeof(TextBoxEx));

        public DataGridTextBoxColumn()
        {
            ElementStyle = DefaultElementStyle;
            EditingElementStyle = DefaultEditingElementStyle;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var textBlock = new TextBlock();
            ApplyBinding(textBlock, TextBlock.TextProperty, Binding);
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var textBox = new TextBoxEx();
            ApplyBinding(textBox, TextBox.TextProperty, Binding);
            return textBox;
        }

        /// <summary>
        /// Sets the column's binding on the given property, or clears any binding there when the
        /// column has none, leaving the property unbound.
        /// </summary>
        internal static void ApplyBinding(FrameworkElement target, DependencyProperty property, BindingBase binding)
        {
            if (binding != null)
            {
                BindingOperations.SetBinding(target, property, binding);
            }
            else
            {
                BindingOperations.ClearBinding(target, property);
            }
        }
    }
}
