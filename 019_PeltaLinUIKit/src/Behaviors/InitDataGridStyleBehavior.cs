/*
 * Keeps a DataGrid's columns on grid-level default styles. For check box, text, combo box,
 * hyperlink, numeric up-down, date-time picker text box and text box columns, an ElementStyle or
 * EditingElementStyle that is null or still the column type's own default is replaced with the
 * matching style read from a DataGridOptions property on the grid. OnAttached applies this to the
 * columns already present and then subscribes to Columns.CollectionChanged, so columns added later
 * go through the same SetDefaultStyle path. OnDetaching removes that subscription. Columns of any
 * other type, and styles set explicitly on a column, are left as they are.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using PeltaLin.UIKit.Controls;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.UIKit.Behaviors
{
    /// <summary>
    /// Deriving from FrameworkElementBehavior&lt;DataGrid&gt; types AssociatedObject as DataGrid,
    /// so the grid's Columns and GetValue are used below without casts.
    /// </summary>
    class InitDataGridStyleBehavior : FrameworkElementBehavior<DataGrid>, IBehaviorCreator
    {
        /// <summary>
        /// Override with custom logic.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Existing columns are styled here because CollectionChanged only reports columns
            // added after the subscription; with an empty Columns collection the loop does
            // nothing.
            this.SetDefaultStyle(this.AssociatedObject.Columns);
            // Removing before adding keeps exactly one handler if OnAttached runs again on the
            // same instance; removing a handler that was never added does nothing in .NET.
            this.AssociatedObject.Columns.CollectionChanged -= this.ColumnsCollectionChanged;
            this.AssociatedObject.Columns.CollectionChanged += this.ColumnsCollectionChanged;
        }

        /// <summary>
        /// Override with custom logic.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Without this the grid's Columns collection would keep a delegate to this behavior
            // and go on restyling added columns after detach.
            this.AssociatedObject.Columns.CollectionChanged -= this.ColumnsCollectionChanged;
        }

        #region IBehaviorCreator Members

        /// <summary>
        /// Creates a new instance of behavior. This method returns new instance of <see cref="InitDataGridStyleBehavior" />.
        /// </summary>
        /// <returns>New instance of <see cref="InitDataGridStyleBehavior" />.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification = "Called by Blend runtime.")]
        public Behavior Create()
        {
            // A fresh instance is returned each time, since a behavior holds one AssociatedObject
            // and one subscription of its own.
            return new InitDataGridStyleBehavior();
        }

        #endregion

        // Handle new columns that are added to the DataGrid.
        /// <summary>
        /// Columns collection changed.
        /// </summary>
        /// <param name="sender">Datagrid.</param>
        /// <param name="e">The event args.</param>
        private void ColumnsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove and Reset notifications carry no new items, so there is nothing to style; for
            // Add, Replace and Move the incoming columns are passed on.
            if (e.NewItems == null)
            {
                return;
            }

            // OfType drops any entry that is not a DataGridColumn; the sequence is lazy and is
            // enumerated once by SetDefaultStyle.
            var columns = e.NewItems.OfType<DataGridColumn>();
            this.SetDefaultStyle(columns);
        }

        /// <summary>
        /// Sets the default style.
        /// </summary>
        /// <param name="colums">Datagrid columns.</param>
        private void SetDefaultStyle(IEnumerable<DataGridColumn> colums)
        {
            // Type tests run in order and each handled branch ends with continue, so a column
            // matching several tests gets only the first matching branch. For example, columns
            // [check box column with its default style, text column with a XAML style, template
            // column] end as [grid check box style, XAML style kept, unchanged].
            foreach (var col in colums)
            {
                if (col is DataGridCheckBoxColumn)
                {
                    var checkBoxColumn = col as DataGridCheckBoxColumn;
                    // A style is replaced only while it is null or the same instance as the type's
                    // built-in default, so a style assigned in XAML or code survives, and running
                    // again over a column that already has a grid style changes nothing.
                    if (checkBoxColumn.ElementStyle == null || checkBoxColumn.ElementStyle == DataGridCheckBoxColumn.DefaultElementStyle)
                    {
                        // The grid-level style comes from a DataGridOptions property read on the
                        // grid; if it is unset or not a Style, the as cast yields null and the
                        // column keeps its current style.
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultCheckBoxColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            checkBoxColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    // The editing style is checked independently of the display style, so either
                    // can be replaced while the other is kept.
                    if (checkBoxColumn.EditingElementStyle == null || checkBoxColumn.EditingElementStyle == DataGridCheckBoxColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultCheckBoxColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            checkBoxColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    continue;
                }

                if (col is DataGridTextColumn)
                {
                    var textColumn = col as DataGridTextColumn;
                    // Unlike the other branches, the lookup result is assigned without a null
                    // check, so with DefaultTextColumnElementStyleProperty unset the column's
                    // ElementStyle becomes null.
                    if (textColumn.ElementStyle == null || textColumn.ElementStyle == DataGridTextColumn.DefaultElementStyle)
                    {
                        textColumn.ElementStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultTextColumnElementStyleProperty) as Style;
                    }

                    if (textColumn.EditingElementStyle == null || textColumn.EditingElementStyle == DataGridTextColumn.DefaultEditingElementStyle)
                    {
                        // The editing style is likewise assigned directly, so an unset
                        // DefaultTextColumnEditingElementStyleProperty leaves EditingElementStyle
                        // null.
                        textColumn.EditingElementStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultTextColumnEditingElementStyleProperty) as Style;
                    }

                    continue;
                }

                if (col is DataGridComboBoxColumn)
                {
                    var comboBoxColumn = col as DataGridComboBoxColumn;
                    if (comboBoxColumn.ElementStyle == null || comboBoxColumn.ElementStyle == DataGridComboBoxColumn.DefaultElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultComboBoxColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            comboBoxColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    if (comboBoxColumn.EditingElementStyle == null || comboBoxColumn.EditingElementStyle == DataGridComboBoxColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultComboBoxColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            comboBoxColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    continue;
                }

                if (col is DataGridHyperlinkColumn)
                {
                    var hyperlinkColumn = col as DataGridHyperlinkColumn;
                    if (hyperlinkColumn.ElementStyle == null || hyperlinkColumn.ElementStyle == DataGridHyperlinkColumn.DefaultElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultHyperlinkColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            hyperlinkColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    if (hyperlinkColumn.EditingElementStyle == null || hyperlinkColumn.EditingElementStyle == DataGridHyperlinkColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultHyperlinkColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            hyperlinkColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    continue;
                }

                // Numeric up-down and date-time picker text box columns follow the same rule, each
                // reading its own pair of DataGridOptions properties for display and editing
                // styles.
                if (col is DataGridNumericUpDownColumn)
                {
                    var numericUpDownColumn = col as DataGridNumericUpDownColumn;
                    if (numericUpDownColumn.ElementStyle == null || numericUpDownColumn.ElementStyle == DataGridNumericUpDownColumn.DefaultElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultNumericUpDownColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            numericUpDownColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    if (numericUpDownColumn.EditingElementStyle == null || numericUpDownColumn.EditingElementStyle == DataGridNumericUpDownColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultNumericUpDownColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            numericUpDownColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    continue;
                }

                if (col is DataGridDateTimePickerTextBoxColumn)
                {
                    var dateTimePickerTextBoxColumn = col as DataGridDateTimePickerTextBoxColumn;
                    if (dateTimePickerTextBoxColumn.ElementStyle == null || dateTimePickerTextBoxColumn.ElementStyle == DataGridDateTimePickerTextBoxColumn.DefaultElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultDateTimePickerTextBoxColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            dateTimePickerTextBoxColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    if (dateTimePickerTextBoxColumn.EditingElementStyle == null || dateTimePickerTextBoxColumn.EditingElementStyle == DataGridDateTimePickerTextBoxColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultDateTimePickerTextBoxColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            dateTimePickerTextBoxColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    continue;
                }

                // As the last branch it needs no continue; a column that reaches here without
                // being a DataGridTextBoxColumn leaves the loop body untouched.
                if (col is DataGridTextBoxColumn)
                {
                    var dataGridTextBoxColumn = col as DataGridTextBoxColumn;
                    if (dataGridTextBoxColumn.ElementStyle == null || dataGridTextBoxColumn.ElementStyle == DataGridTextBoxColumn.DefaultElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultTextBoxColumnElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            dataGridTextBoxColumn.ElementStyle = dataGridDefaultEditingStyle;
                        }
                    }

                    if (dataGridTextBoxColumn.EditingElementStyle == null || dataGridTextBoxColumn.EditingElementStyle == DataGridTextBoxColumn.DefaultEditingElementStyle)
                    {
                        var dataGridDefaultEditingStyle = this.AssociatedObject.GetValue(DataGridOptions.DefaultTextBoxColumnEditingElementStyleProperty) as Style;
                        if (dataGridDefaultEditingStyle != null)
                        {
                            dataGridTextBoxColumn.EditingElementStyle = dataGridDefaultEditingStyle;
                        }
                    }
                }
            }
        }
    }
}
