using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PosBar;

namespace PosTouch.AppControl
{
    /// <summary>
    /// PosTouch's touch list with several rows chosen at once (frmTakeDeposit): like ucList, the DataSource rows of
    /// text drawn in the Columns under a title of TitleHeight, LineHeight per row, KeyIndex the key column. Each row
    /// is a RepeaterItem whose cells are named after their column's ControlName (so a row's values are read back
    /// as row.Controls[name].Text, a hidden column of empty size included) and whose Text is its first value.
    /// A text-box column gives each row an editable WatermakTextBox carrying the column's KeyPress and Click
    /// handlers. With IsShowSelectControl a check box in front of each row chooses it; SelectedRows are the chosen
    /// rows. A click on a row raises RowClicked with the row as the sender.
    /// </summary>
    public class ucListMulChoice : UserControl
    {
        private const int SelectControlWidth = 40;
        private readonly List<RepeaterItem> rows = new List<RepeaterItem>();
        private readonly List<RepeaterItem> selectedRows = new List<RepeaterItem>();
        private readonly ToolTip toolTip = new ToolTip();

        public ucListMulChoice()
        {
            TitleHeight = 40;
            LineHeight = 56;
            Columns = new List<Column>();
            AutoScroll = true;
        }

        public event EventHandler RowClicked;

        public List<Column> Columns { get; set; }

        public List<string[]> DataSource { get; set; }

        public int KeyIndex { get; set; }

        public int TitleHeight { get; set; }

        public int LineHeight { get; set; }

        public int LineCount { get; set; }

        public bool IsShowSelectControl { get; set; }

        /// <summary>The rows chosen by their check boxes, in the order of the list.</summary>
        public List<RepeaterItem> SelectedRows
        {
            get { return rows.Where(r => selectedRows.Contains(r)).ToList(); }
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (rows.Count == 0 && DataSource != null)
            {
                Bind();
            }
        }

        /// <summary>Draws the title and the rows of DataSource again; the choice is cleared.</summary>
        public void Bind()
        {
            SuspendLayout();
            foreach (Control control in Controls.Cast<Control>().ToList())
            {
                Controls.Remove(control);
                control.Dispose();
            }
            rows.Clear();
            selectedRows.Clear();
            Controls.Add(CreateTitle());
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

        private int Offset
        {
            get { return IsShowSelectControl ? SelectControlWidth : 0; }
        }

        private Control CreateTitle()
        {
            var title = new Panel { Location = Point.Empty, Size = new Size(Width, TitleHeight), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            foreach (var column in Columns.Where(c => !c.Size.IsEmpty))
            {
                title.Controls.Add(new Label
                {
                    Text = column.Name,
                    Location = new Point(column.Location.X + Offset, (TitleHeight - column.Size.Height) / 2),
                    Size = column.Size,
                    Font = column.Font ?? Font,
                    BackColor = Color.Transparent
                });
            }
            return title;
        }

        private RepeaterItem CreateRow(string[] values)
        {
            var row = new RepeaterItem
            {
                Tag = values,
                Text = values.Length > 0 ? values[0] : string.Empty,
                Size = new Size(Width, LineHeight),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            if (IsShowSelectControl)
            {
                var check = new CheckBox { Location = new Point(10, (LineHeight - 20) / 2), Size = new Size(20, 20) };
                check.CheckedChanged += (sender, e) =>
                {
                    if (check.Checked)
                    {
                        if (!selectedRows.Contains(row))
                        {
                            selectedRows.Add(row);
                        }
                    }
                    else
                    {
                        selectedRows.Remove(row);
                    }
                };
                row.Controls.Add(check);
            }
            for (int c = 0; c < Columns.Count && c < values.Length; c++)
            {
                var cell = CreateCell(Columns[c], values[c]);
                cell.Click += (sender, e) => OnRowClicked(row);
                row.Controls.Add(cell);
            }
            row.Click += (sender, e) => OnRowClicked(row);
            return row;
        }

        private Control CreateCell(Column column, string value)
        {
            Control cell;
            if (column.IsTextBox)
            {
                var box = new WatermakTextBox { Text = value };
                if (column.KeyPressHandler != null)
                {
                    box.KeyPress += column.KeyPressHandler;
                }
                if (column.ClickHandler != null)
                {
                    box.Click += column.ClickHandler;
                }
                cell = box;
            }
            else
            {
                var label = new Label
                {
                    Text = value,
                    AutoSize = column.IsAutoSize,
                    ForeColor = column.ForeColor.IsEmpty ? ForeColor : column.ForeColor,
                    Image = column.Icon,
                    ImageAlign = ContentAlignment.MiddleLeft,
                    TextAlign = column.Icon == null ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleRight,
                    BackColor = Color.Transparent
                };
                if (column.IsShowToolTip && !string.IsNullOrEmpty(value))
                {
                    toolTip.SetToolTip(label, value);
                }
                cell = label;
            }
            cell.Name = column.ControlName ?? string.Empty;
            cell.Font = column.Font ?? Font;
            cell.Visible = !column.Size.IsEmpty;
            if (!column.Size.IsEmpty)
            {
                cell.Location = new Point(column.Location.X + Offset, (LineHeight - column.Size.Height) / 2);
                if (!column.IsAutoSize || column.IsTextBox)
                {
                    cell.Size = column.Size;
                }
                else
                {
                    cell.MaximumSize = new Size(column.Size.Width, LineHeight);
                }
            }
            return cell;
        }

        private void OnRowClicked(RepeaterItem row)
        {
            RowClicked?.Invoke(row, EventArgs.Empty);
        }

        /// <summary>
        /// One column of the list: its title, size (empty hides it), place in a row and the name its cells take;
        /// a text-box column's cells are editable and raise its KeyPress and Click.
        /// </summary>
        public class Column
        {
            public Column(string name, Size size, Point location)
                : this(name, size, location, null, null, null)
            {
            }

            public Column(string name, Size size, Point location, Font font, Image icon, string controlName)
            {
                Name = name;
                Size = size;
                Location = location;
                Font = font;
                Icon = icon;
                ControlName = controlName;
            }

            public event KeyPressEventHandler KeyPress
            {
                add { KeyPressHandler += value; }
                remove { KeyPressHandler -= value; }
            }

            public event EventHandler Click
            {
                add { ClickHandler += value; }
                remove { ClickHandler -= value; }
            }

            internal KeyPressEventHandler KeyPressHandler { get; private set; }

            internal EventHandler ClickHandler { get; private set; }

            public string Name { get; private set; }

            public Size Size { get; private set; }

            public Point Location { get; private set; }

            public Font Font { get; set; }

            public Image Icon { get; set; }

            public Color ForeColor { get; set; }

            public string ControlName { get; set; }

            public bool IsTextBox { get; set; }

            public bool IsShowToolTip { get; set; }

            public bool IsAutoSize { get; set; }
        }
    }
}
