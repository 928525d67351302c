using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.AppControl
{
    /// <summary>
    /// PosTouch's touch list (CustomerSearchResultView): DataSource rows of text drawn in the Columns (each at its
    /// place and size, a column of empty size hidden), a title of TitleHeight above them and LineHeight per row.
    /// KeyIndex is the column holding a row's key (GetRowKeyValue). A click on a row raises RowClicked with the row
    /// as the sender; with SelectedRowTriggerMode Hover the row under the mouse is marked as selected.
    /// </summary>
    public class ucList : UserControl
    {
        private readonly List<Control> rows = new List<Control>();
        private Control selectedRow;

        public ucList()
        {
            TitleHeight = 30;
            LineHeight = 50;
            Columns = new List<Column>();
            SelectedRowColor = Color.FromArgb(230, 240, 255);
        }

        public event EventHandler RowClicked;

        public List<Column> Columns { get; set; }

        public List<string[]> DataSource { get; set; }

        public int KeyIndex { get; set; }

        public int TitleHeight { get; set; }

        public int LineHeight { get; set; }

        public int LineCount { get; set; }

        public bool IsShowSelectControl { get; set; }

        public TriggerMode SelectedRowTriggerMode { get; set; }

        public Color SelectedRowColor { get; set; }

        /// <summary>Draws the rows of DataSource again.</summary>
        public void Bind()
        {
            SuspendLayout();
            foreach (var row in rows)
            {
                Controls.Remove(row);
                row.Dispose();
            }
            rows.Clear();
            selectedRow = null;
            var data = DataSource ?? new List<string[]>();
            for (int i = 0; i < data.Count; i++)
            {
                var row = CreateRow(data[i]);
                row.Location = new Point(0, TitleHeight + i * LineHeight);
                rows.Add(row);
                Controls.Add(row);
            }
            ResumeLayout(true);
        }

        /// <summary>The key column's text of a row of this list; empty for anything else.</summary>
        public string GetRowKeyValue(Control row)
        {
            var values = row?.Tag as string[];
            if (values == null || KeyIndex < 0 || KeyIndex >= values.Length)
            {
                return string.Empty;
            }
            return values[KeyIndex] ?? string.Empty;
        }

        private Control CreateRow(string[] values)
        {
            var row = new Panel { Tag = values, Size = new Size(Width, LineHeight), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            for (int c = 0; c < Columns.Count && c < values.Length; c++)
            {
                var column = Columns[c];
                if (column.Size.IsEmpty)
                {
                    continue;
                }
                var label = new Label
                {
                    Text = values[c],
                    Location = column.Location,
                    Size = column.Size,
                    Font = column.Font ?? Font,
                    ForeColor = column.ForeColor.IsEmpty ? ForeColor : column.ForeColor,
                    Image = column.Icon,
                    ImageAlign = ContentAlignment.MiddleLeft,
                    TextAlign = column.Icon == null ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight,
                    BackColor = Color.Transparent
                };
                label.Click += (sender, e) => OnRowClicked(row);
                label.MouseEnter += (sender, e) => OnRowHovered(row);
                row.Controls.Add(label);
            }
            row.Click += (sender, e) => OnRowClicked(row);
            row.MouseEnter += (sender, e) => OnRowHovered(row);
            return row;
        }

        private void OnRowHovered(Control row)
        {
            if (SelectedRowTriggerMode == TriggerMode.Hover)
            {
                Select(row);
            }
        }

        private void OnRowClicked(Control row)
        {
            if (SelectedRowTriggerMode == TriggerMode.Click)
            {
                Select(row);
            }
            RowClicked?.Invoke(row, EventArgs.Empty);
        }

        private void Select(Control row)
        {
            if (selectedRow != null && !selectedRow.IsDisposed)
            {
                selectedRow.BackColor = BackColor;
            }
            selectedRow = row;
            row.BackColor = SelectedRowColor;
        }

        /// <summary>One column of the list: its name, size (empty hides it) and place in a row.</summary>
        public class Column
        {
            public Column(string name, Size size, Point location)
            {
                Name = name;
                Size = size;
                Location = location;
            }

            public string Name { get; private set; }

            public Size Size { get; private set; }

            public Point Location { get; private set; }

            public Font Font { get; set; }

            public Color ForeColor { get; set; }

            public Image Icon { get; set; }
        }
    }
}
