using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch._Model;

namespace PosTouch
{
    /// <summary>
    /// The shopping-cart area of frmMain (left of the main screen, above its take-order and hang-order
    /// buttons; frmMain.Designer.cs places it and handles its SizeChanged): the cart's lines with their
    /// quantity, price and amount. The selected line can be taken out of the cart (Delete key or the
    /// remove button).
    /// </summary>
    public class ucShopCart : UserControl
    {
        private readonly ListView lvItems = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true,
            HideSelection = false,
            MultiSelect = false
        };
        private readonly Button btnRemove = new Button { Dock = DockStyle.Bottom, Height = 32 };

        public ucShopCart()
        {
            lvItems.Columns.Add("品名".Localize(), 150);
            lvItems.Columns.Add("数量".Localize(), 60, HorizontalAlignment.Right);
            lvItems.Columns.Add("单价".Localize(), 70, HorizontalAlignment.Right);
            lvItems.Columns.Add("小计".Localize(), 80, HorizontalAlignment.Right);
            btnRemove.Text = "删除".Localize();
            btnRemove.Click += (sender, e) => RemoveSelectedItem();
            lvItems.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Delete)
                {
                    RemoveSelectedItem();
                    e.Handled = true;
                }
            };
            Controls.Add(lvItems);
            Controls.Add(btnRemove);
        }

        /// <summary>The cart the lines belong to (frmMain's).</summary>
        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        /// <summary>The lines shown, in the cart's order.</summary>
        public IReadOnlyList<V_TicketItem> Items { get; private set; } = new List<V_TicketItem>();

        /// <summary>The line selected in the list, else the cart's selected line.</summary>
        public V_TicketItem SelectedItem
        {
            get
            {
                if (lvItems.SelectedItems.Count > 0)
                {
                    return lvItems.SelectedItems[0].Tag as V_TicketItem;
                }
                return ShoppingcartInstance?.Shoppingcart?.SelectedItem;
            }
            set
            {
                foreach (ListViewItem row in lvItems.Items)
                {
                    row.Selected = ReferenceEquals(row.Tag, value);
                }
            }
        }

        /// <summary>Shows the lines: name, quantity, price after discounts and amount.</summary>
        public void ShowItems(IEnumerable<V_TicketItem> items)
        {
            Items = (items ?? Enumerable.Empty<V_TicketItem>()).ToList();
            lvItems.BeginUpdate();
            lvItems.Items.Clear();
            foreach (var item in Items)
            {
                var row = new ListViewItem(new[]
                {
                    item.Name,
                    item.Quantity.ToString("0.###"),
                    item.PromotionalPrice.ToString("0.00"),
                    item.PromotionalMoney.ToString("0.00")
                }) { Tag = item };
                lvItems.Items.Add(row);
            }
            lvItems.EndUpdate();
        }

        /// <summary>Takes the selected line out of the cart; false (with the cart's reason) when it stays.</summary>
        public bool RemoveSelectedItem()
        {
            var item = SelectedItem;
            if (item == null || ShoppingcartInstance == null)
            {
                return false;
            }
            string msg;
            if (!ShoppingcartInstance.RemoveProduct(item, ShoppingcartCheckoutMode.SyncCheckout, out msg))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show(msg);
                }
                return false;
            }
            return true;
        }
    }
}
