/*
 * A modal dialog for picking products: it lists either the products handed in through
 * CurrentProducts or, with EnableAutoSearch, the results of a product search for CurrBarCode. On
 * OK, Enter or a double-click, the checked rows (multi-select) or selected rows are written back
 * into CurrentProducts. The dialog closes with OK only when at least one product was picked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// Picks products for the cart: the products given (CurrentProducts) or, with EnableAutoSearch, those
    /// the code finds, listed by name, barcode and price; OK leaves the picked ones in CurrentProducts
    /// (several when IsMultiSelect).
    /// </summary>
    public class frmSearchProduct : Form
    {
        /// <summary>
        /// Built in code, with a full-row details view; the selection stays visible after the focus
        /// moves to the buttons.
        /// </summary>
        private readonly ListView lvProducts = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            FullRowSelect = true,
            HideSelection = false
        };
        private readonly Button btnOK = new Button { Text = "确定", Dock = DockStyle.Right, Width = 100 };
        private readonly Button btnCancel = new Button { Text = "取消", Dock = DockStyle.Right, Width = 100 };

        public frmSearchProduct()
        {
            Text = "选择商品".Localize();
            ClientSize = new Size(640, 420);
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            lvProducts.Columns.Add("品名".Localize(), 320);
            lvProducts.Columns.Add("条码".Localize(), 180);
            lvProducts.Columns.Add("售价".Localize(), 100);
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.Add(btnOK);
            buttons.Controls.Add(btnCancel);
            Controls.Add(lvProducts);
            Controls.Add(buttons);
            // Enter triggers OK and Escape triggers Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += btnOK_Click;
            // Setting DialogResult closes the modal dialog with Cancel.
            btnCancel.Click += (sender, e) => DialogResult = DialogResult.Cancel;
            // A double-click on a row goes through the same handler as OK.
            lvProducts.DoubleClick += btnOK_Click;
        }

        public bool IsMultiSelect { get; set; }

        /// <summary>Products hidden from ordering are left out.</summary>
        public bool NotSelectHideProduct { get; set; }

        /// <summary>Which screen opened the dialog (1 the main screen).</summary>
        public int ParentFormFlag { get; set; }

        public bool IsMainForm { get; set; }

        /// <summary>Searches CurrBarCode when the dialog opens.</summary>
        public bool EnableAutoSearch { get; set; }

        public string CurrBarCode { get; set; }

        /// <summary>Categories hidden from the till leave their products out.</summary>
        public bool IsCategoryHideFromClient { get; set; }

        public List<Product> CurrentProducts { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Check boxes appear only in multi-select mode; the OK handler then reads the checked
            // rows instead of the selected ones.
            lvProducts.CheckBoxes = IsMultiSelect;
            var products = CurrentProducts;
            if (EnableAutoSearch)
            {
                // With auto search on, the search result replaces whatever was handed in through
                // CurrentProducts.
                products = ProductService.GetProductMatching(CurrBarCode, null, true, false, NotSelectHideProduct, false, "", true, -1, IsCategoryHideFromClient);
            }
            // A null product list shows an empty dialog instead of failing.
            foreach (var product in products ?? new List<Product>())
            {
                // The Tag holds the product itself so OK can return it unchanged; the price is
                // shown with two decimals.
                var row = new ListViewItem(new[] { product.name, product.barcode, product.sellPrice.ToString("0.00") }) { Tag = product };
                lvProducts.Items.Add(row);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            var rows = IsMultiSelect ? lvProducts.CheckedItems.Cast<ListViewItem>() : lvProducts.SelectedItems.Cast<ListViewItem>();
            // CurrentProducts is replaced even when nothing is picked, so it is left empty while
            // the dialog stays open.
            CurrentProducts = rows.Select(o => (Product)o.Tag).ToList();
            if (CurrentProducts.Count == 0)
            {
                // Without a pick the dialog stays open rather than closing with an empty OK.
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
