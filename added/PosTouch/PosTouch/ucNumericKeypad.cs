using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The on-screen number pad of PosTouch's dialogs (member verification, ticket line editor): its keys
    /// type into the text box that has the focus on the pad's form (digits, "00", the decimal point),
    /// erase the last character or clear it, and its confirm key raises Sure_SubmitClick. Held in no
    /// part: written from the dialogs that place it.
    /// </summary>
    public class ucNumericKeypad : UserControl
    {
        private static readonly string[,] Keys =
        {
            { "7", "8", "9", "←" },
            { "4", "5", "6", "C" },
            { "1", "2", "3", "确定" },
            { "0", "00", ".", "" },
        };

        private readonly TableLayoutPanel grid = new TableLayoutPanel();

        /// <summary>The pad's confirm key was pressed.</summary>
        public event SubmitClick Sure_SubmitClick;

        public ucNumericKeypad()
        {
            grid.Dock = DockStyle.Fill;
            grid.ColumnCount = 4;
            grid.RowCount = 4;
            for (int i = 0; i < 4; i++)
            {
                grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
                grid.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            }
            for (int row = 0; row < 4; row++)
            {
                for (int column = 0; column < 4; column++)
                {
                    var key = Keys[row, column];
                    if (key.Length == 0)
                    {
                        continue;
                    }
                    var button = new PosBar.PushButton { Text = key, Dock = DockStyle.Fill, Margin = new Padding(3), TabStop = false };
                    button.Click += (sender, e) => Press(key);
                    if (key == "确定")
                    {
                        // the confirm key takes the last two rows of its column
                        grid.Controls.Add(button, column, row);
                        grid.SetRowSpan(button, 2);
                        continue;
                    }
                    grid.Controls.Add(button, column, row);
                }
            }
            Controls.Add(grid);
        }

        /// <summary>
        /// One key: digits, "00" and "." are typed at the caret of the focused text box, "←" erases the
        /// character before it (or the selection), "C" clears the box, "确定" confirms.
        /// </summary>
        public void Press(string key)
        {
            if (key == "确定")
            {
                Sure_SubmitClick?.Invoke(this, EventArgs.Empty);
                return;
            }
            var box = FocusedTextBox();
            if (box == null || box.ReadOnly)
            {
                return;
            }
            switch (key)
            {
                case "C":
                    box.Clear();
                    break;
                case "←":
                    if (box.SelectionLength > 0)
                    {
                        box.SelectedText = string.Empty;
                    }
                    else if (box.SelectionStart > 0)
                    {
                        int start = box.SelectionStart - 1;
                        box.Text = box.Text.Remove(start, 1);
                        box.SelectionStart = start;
                    }
                    break;
                default:
                    if (key == "." && box.Text.Contains("."))
                    {
                        return;
                    }
                    box.SelectedText = key;
                    break;
            }
        }

        /// <summary>The text box the keys type into: the focused one of the pad's form.</summary>
        private TextBoxBase FocusedTextBox()
        {
            Control active = FindForm()?.ActiveControl;
            while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
            {
                active = ((ContainerControl)active).ActiveControl;
            }
            return active as TextBoxBase;
        }
    }
}
