using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.CY
{
    /// <summary>
    /// The product stock-in list (商品进货), code half of CY/frmAddInventory.Designer.cs: products taken by
    /// barcode, pinyin code or item number (txtBarcode, Enter) or picked from the categories (rCategory,
    /// rProductList), each pick adding one to the line's quantity (a second pick in gift mode to its
    /// gift quantity); the lines (rTaking) with the totals of kinds, quantities, buying and selling
    /// prices. 下一步 hands the lines on (Submitted) and closes with OK; 条码打印 asks for their labels
    /// (BarcodePrintRequested).
    /// </summary>
    public partial class frmAddInventory
    {
        /// <summary>A line of the list: the product, the quantity taken in and the quantity given.</summary>
        public class InventoryLine
        {
            public Product Product { get; set; }

            public decimal Quantity { get; set; }

            public decimal GiftQuantity { get; set; }
        }

        private readonly RepeaterPager<Category> categories;
        private readonly RepeaterPager<Product> products;
        private readonly RepeaterPager<InventoryLine> lines;
        private bool scanMode = true;

        public frmAddInventory()
        {
            InitializeComponent();
            categories = new RepeaterPager<Category>(rCategory, null, 10, c => c.name);
            products = new RepeaterPager<Product>(rProductList, pbtnProductPage, 20, p => p.name + "  " + p.sellPrice.ToString("0.00"));
            lines = new RepeaterPager<InventoryLine>(rTaking, pnlTicketPage, 10,
                l => l.Product.name + "    " + l.Quantity.ToString("0.###") + (l.GiftQuantity > 0 ? " + " + l.GiftQuantity.ToString("0.###") : string.Empty));
            categories.SelectedChanged += ShowCategory;
            products.SelectedChanged += p => { if (p != null) { AddProduct(p); } };
        }

        /// <summary>The lines were handed on (下一步).</summary>
        public event Action<IReadOnlyList<InventoryLine>> Submitted;

        /// <summary>Labels of the lines were asked for (条码打印).</summary>
        public event Action<IReadOnlyList<InventoryLine>> BarcodePrintRequested;

        /// <summary>A pick adds to the gift quantity instead of the quantity.</summary>
        public bool GiftMode { get; set; }

        public IReadOnlyList<InventoryLine> Lines => lines.Items;

        private static IProductRepository ProductRepository => ObjectsContainer.GetObject<IProductRepository>(false);

        private void frmAddInventory_Load(object sender, EventArgs e)
        {
            var list = ObjectsContainer.GetObject<ICategoryRepository>(false)?.GetCategoryList(BigCategoryType.FullInOneBigCategory, 0)?.ToList() ?? new List<Category>();
            categories.SetItems(list);
            lines.SetItems(new List<InventoryLine>(), false);
            ShowTotals();
        }

        private void frmAddInventory_Shown(object sender, EventArgs e)
        {
            txtBarcode.Focus();
        }

        private void frmAddInventory_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                btnReturn_Click(sender, e);
                e.Handled = true;
            }
        }

        private void ShowCategory(Category category)
        {
            var list = category == null ? new List<Product>() : (ProductRepository?.GetProductsWithCategoryForSale(category.uid)?.ToList() ?? new List<Product>());
            products.SetItems(list, false);
        }

        /// <summary>Adds one of the product to the list (to the gift quantity in gift mode).</summary>
        internal void AddProduct(Product product)
        {
            var items = lines.Items.ToList();
            var line = items.FirstOrDefault(l => l.Product.uId == product.uId);
            if (line == null)
            {
                line = new InventoryLine { Product = product };
                items.Insert(0, line);
            }
            if (GiftMode)
            {
                line.GiftQuantity++;
            }
            else
            {
                line.Quantity++;
            }
            lines.SetItems(items, false);
            ShowTotals();
        }

        /// <summary>The product of the code keyed in or scanned (barcode, then pinyin code or item number); null when none.</summary>
        internal Product FindProduct(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            var repository = ProductRepository;
            return repository?.GetProductByBarcode(code)?.FirstOrDefault()
                ?? repository?.GetProductByBarcodeOrItemNo(code, false)?.FirstOrDefault();
        }

        private void ShowTotals()
        {
            var items = lines.Items;
            lblType.Text = items.Count.ToString();
            lblQuantity.Text = items.Sum(l => l.Quantity).ToString("0.###");
            lblGiftQuantity.Text = items.Sum(l => l.GiftQuantity).ToString("0.###");
            lblTotalQty.Text = "总入库：".Localize() + items.Sum(l => l.Quantity + l.GiftQuantity).ToString("0.###");
            lblBuyPrice.Text = "总进价：".Localize() + items.Sum(l => l.Quantity * l.Product.buyPrice).ToString("0.00");
            lblSellPrice.Text = "总售价：".Localize() + items.Sum(l => (l.Quantity + l.GiftQuantity) * l.Product.sellPrice).ToString("0.00");
        }

        private void txtBarcode_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar != (char)Keys.Enter)
            {
                return;
            }
            e.Handled = true;
            var code = txtBarcode.Text?.Trim();
            var product = FindProduct(code);
            if (product == null)
            {
                if (!string.IsNullOrEmpty(code))
                {
                    AppMessageBox.Show("未找到商品！".Localize());
                }
            }
            else
            {
                AddProduct(product);
            }
            txtBarcode.Text = string.Empty;
        }

        /// <summary>扫码模式: the barcode box keeps the focus (the timer gives it back) until switched off.</summary>
        private void pbtnScanMode_Click(object sender, EventArgs e)
        {
            scanMode = !scanMode;
            timer.Enabled = scanMode;
            pbtnScanMode.Text = scanMode ? "扫码模式".Localize() : "手动模式".Localize();
            txtBarcode.Focus();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (scanMode && ContainsFocus && !txtBarcode.Focused && ActiveControl is Control active && !(active is TextBox))
            {
                txtBarcode.Focus();
            }
        }

        private void pbtnClear_Click(object sender, EventArgs e)
        {
            if (lines.Items.Count == 0 || AppMessageBox.Show("确定清空进货商品？".Localize(), "提示".Localize(), MessageBoxButtons.OKCancel) != DialogResult.OK)
            {
                return;
            }
            lines.SetItems(new List<InventoryLine>(), false);
            ShowTotals();
        }

        private void pbtnTakingPrev_Click(object sender, EventArgs e)
        {
            lines.Prev();
        }

        private void pbtnTakingNext_Click(object sender, EventArgs e)
        {
            lines.Next();
        }

        private void imgbtnCategoryPager_Click(object sender, EventArgs e)
        {
            if (sender == riCategoryPrev)
            {
                categories.Prev();
            }
            else
            {
                categories.Next();
            }
        }

        private void btnProductPrev_Click(object sender, EventArgs e)
        {
            products.Prev();
        }

        private void btnProductNext_Click(object sender, EventArgs e)
        {
            products.Next();
        }

        /// <summary>下一步: the lines are handed on and the list closes; nothing happens with no line.</summary>
        private void pnlSubmit_Click(object sender, EventArgs e)
        {
            if (lines.Items.Count == 0)
            {
                AppMessageBox.Show("请先添加进货商品！".Localize());
                return;
            }
            Submitted?.Invoke(lines.Items);
            DialogResult = DialogResult.OK;
        }

        private void pbtnBarcodePrint_Click(object sender, EventArgs e)
        {
            if (lines.Items.Count > 0)
            {
                BarcodePrintRequested?.Invoke(lines.Items);
            }
        }

        /// <summary>设置: the gift mode (a pick adds to the gift quantity) is switched.</summary>
        private void lnklblTips_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            GiftMode = !GiftMode;
            lnklblTips.Text = GiftMode ? "赠送模式".Localize() : "设置".Localize();
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
