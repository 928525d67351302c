using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The paging of a list shown in one of the forms' repeaters (PosBar.Repeater, a plain panel here):
    /// one page of rows as buttons in the repeater, the "page/pages" caption on the pager panel, the row
    /// clicked as the selection.
    /// </summary>
    internal class RepeaterPager<T> where T : class
    {
        private readonly Control host;
        private readonly Control pageLabel;
        private readonly Func<T, string> text;
        private List<T> items = new List<T>();

        public RepeaterPager(Control host, Control pageLabel, int pageSize, Func<T, string> text)
        {
            this.host = host;
            this.pageLabel = pageLabel;
            this.text = text;
            PageSize = pageSize > 0 ? pageSize : 10;
        }

        public int PageSize { get; }

        public int PageIndex { get; private set; }

        public int PageCount => Math.Max(1, (items.Count + PageSize - 1) / PageSize);

        public IReadOnlyList<T> Items => items;

        public T Selected { get; private set; }

        /// <summary>The row clicked (after it became the selection).</summary>
        public event Action<T> SelectedChanged;

        /// <summary>Shows the items from the first page; the first becomes the selection when selectFirst, else none.</summary>
        public void SetItems(IEnumerable<T> source, bool selectFirst = true)
        {
            items = source?.Where(i => i != null).ToList() ?? new List<T>();
            PageIndex = 0;
            if (selectFirst)
            {
                Select(items.FirstOrDefault());
                return;
            }
            Selected = null;
            Render();
        }

        public void Next()
        {
            if (PageIndex + 1 < PageCount)
            {
                PageIndex++;
                Render();
            }
        }

        public void Prev()
        {
            if (PageIndex > 0)
            {
                PageIndex--;
                Render();
            }
        }

        public void Select(T item)
        {
            Selected = item;
            Render();
            SelectedChanged?.Invoke(item);
        }

        public void Render()
        {
            if (host == null)
            {
                return;
            }
            host.SuspendLayout();
            host.Controls.Clear();
            var page = items.Skip(PageIndex * PageSize).Take(PageSize).ToList();
            int rowHeight = Math.Max(30, host.Height / PageSize);
            for (int i = page.Count - 1; i >= 0; i--)
            {
                var item = page[i];
                var row = new Label
                {
                    Dock = DockStyle.Top,
                    Height = rowHeight,
                    Text = text(item),
                    TextAlign = ContentAlignment.MiddleLeft,
                    BackColor = ReferenceEquals(item, Selected) ? Color.FromArgb(255, 236, 217) : Color.White,
                    Tag = item
                };
                row.Click += (s, e) => Select((T)((Control)s).Tag);
                host.Controls.Add(row);
            }
            host.ResumeLayout();
            if (pageLabel != null)
            {
                pageLabel.Text = (PageIndex + 1) + "/" + PageCount;
            }
        }
    }
}
