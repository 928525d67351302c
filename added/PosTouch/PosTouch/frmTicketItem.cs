using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Model;

namespace PosTouch
{
    /// <summary>
    /// The editor of a cart line (● 点单详细), code half of frmTicketItem.Designer.cs: the line's quantity,
    /// discount (a rate, or an amount off with the discount toggle), its current price, the gift with its
    /// reason, the remark and the guider, the amount shown as they change. Closing (bClose, Enter) puts
    /// the values on the line and, when the till's cart (ShoppingcartInstance) is given, prices the cart
    /// again; OK answers that the line changed. The line's attributes (rSelectedSeries, paged by
    /// pbtnTakingPrev/Next) can be taken off; 批次 shows the line's batches.
    /// </summary>
    public partial class frmTicketItem : BaseForm
    {
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Label lblClearQty;
        private System.Windows.Forms.TextBox txtMinusPrice;
        private System.Windows.Forms.TextBox txtDiscount;
        private PosBar.ToggleButton tbtnDiscount;
        private PosBar.WatermakTextBox txtAddRemark;
        private PosBar.Container cBrand;
        private PosBar.PanelX pnlTicketDetail;
        private PosBar.RepeaterItem riAmount;
        private System.Windows.Forms.Label lblAmount;
        private PosBar.RepeaterItem riQty;
        private PosBar.PushButton pbtnBatch;
        private PosBar.Container cQty;
        private System.Windows.Forms.TextBox txtQty;
        private PosBar.RepeaterItem riDiscount;
        private System.Windows.Forms.Label lblCustomerDiscout;
        private PosBar.Container cDiscount;
        private ucNumericKeypad ucNumericKeypad;
        private PosBar.RepeaterItem riPromotionalPrice;
        private PosBar.PushButton pbtnGive;
        private PosBar.Container cPromotionalPrice;
        private System.Windows.Forms.TextBox txtPromotionalPrice;
        private PosBar.RepeaterItem riSellPrice;
        private PosBar.PushButton btnEdit;
        private System.Windows.Forms.Label lblSellPrice;
        private PosBar.Repeater rTags;
        private PosBar.PanelX pnlGiveReason;
        private System.Windows.Forms.ComboBox cbGiveReason;
        private PosBar.PanelX pnlTags;
        private PosBar.PanelX pnlGuider;
        private PosBar.PushButton pbtnGuider;
        private PosBar.WatermakTextBox wtxtGuider;
        private PosBar.PanelX pnlRecharge;
        private PosBar.PanelX pnlTitle;
        private PosBar.RepeaterItem riTagDisplay;
        private PosBar.ToggleButton tbtnTagDisplay;
        private PosBar.PanelX bClose;
        private PosBar.RepeaterItem riIsLabelPrint;
        private PosBar.ToggleButton tbtnIsLabelPrint;
        private PosBar.PanelX pnlSeries;
        private PosBar.Repeater rSelectedSeries;
        private PosBar.PanelX pnlTicketPage;
        private PosBar.PushButton pbtnTakingPrev;
        private PosBar.PushButton pbtnTakingNext;
        private System.ComponentModel.IContainer components = null;

        private readonly RepeaterPager<ProductAttribute> attributes;
        private bool isGive;
        private List<SaleGuider> guiders;

        public frmTicketItem()
        {
            InitializeComponent();
            attributes = new RepeaterPager<ProductAttribute>(rSelectedSeries, pnlTicketPage, 6, a => a.attributeName + " " + a.attributeValue);
            attributes.SelectedChanged += RemoveAttribute;
        }

        public frmTicketItem(V_TicketItem item, ShoppingcartInstance shoppingcartInstance = null) : this()
        {
            Item = item;
            ShoppingcartInstance = shoppingcartInstance;
        }

        /// <summary>The line edited.</summary>
        public V_TicketItem Item { get; set; }

        /// <summary>The till's cart the line is in; priced again after the edit when set.</summary>
        public ShoppingcartInstance ShoppingcartInstance { get; set; }

        private static decimal ParseValue(string text, decimal fallback)
        {
            decimal value;
            return decimal.TryParse(text?.Trim(), out value) && value >= 0 ? value : fallback;
        }

        private decimal Price => Item?.Price ?? decimal.Zero;

        private void frmTicketItem_Load(object sender, EventArgs e)
        {
            if (Item == null)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }
            pnlTitle.Text = "● " + (Item.Name ?? Item.ProductName);
            lblSellPrice.Text = Price.ToString("0.00");
            txtQty.Text = Item.Quantity.ToString("0.###");
            var discount = Item.ManualDiscount > 0 ? Item.ManualDiscount : 100m;
            txtDiscount.Text = discount.ToString("0.##");
            lblCustomerDiscout.Text = "会员折扣".Localize() + "\r\n" + (Item.CustomerDiscount > 0 ? Item.CustomerDiscount : 100m).ToString("0.##");
            txtPromotionalPrice.Text = (Item.ManualPrice ?? (Item.PromotionalPrice > 0 ? Item.PromotionalPrice : Price)).ToString("0.00");
            txtMinusPrice.Text = "0";
            txtMinusPrice.Visible = false;
            txtPromotionalPrice.ReadOnly = true;
            txtAddRemark.Text = Item.Remark;
            isGive = Item.IsGive;
            guiders = Item.GuiderList?.ToList() ?? new List<SaleGuider>();
            wtxtGuider.Text = string.Join(",", guiders.Select(g => g.GuiderName));
            var reasons = ObjectsContainer.GetObject<IUserOperationReasonRepository>(false)?.GetUserOperationReasonsByType(UserOperationReasonType.Give)?
                .Where(r => r.Enable != 0).Select(r => r.Detail).ToArray() ?? new string[0];
            cbGiveReason.Items.Clear();
            cbGiveReason.Items.AddRange(reasons);
            cbGiveReason.Text = Item.GiveReason;
            pnlGiveReason.Visible = isGive;
            pbtnBatch.Visible = Item.batchCosts != null && Item.batchCosts.Count > 0;
            attributes.SetItems(Item.Tags, false);
            ShowAmount();
        }

        private void frmTicketItem_Shown(object sender, EventArgs e)
        {
            txtQty.Focus();
            txtQty.SelectAll();
        }

        private void frmTicketItem_Activated(object sender, EventArgs e)
        {
            toolTip.Hide(this);
        }

        private void frmTicketItem_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Enter)
            {
                bClose_Click(sender, e);
                e.Handled = true;
            }
        }

        /// <summary>The price the line is sold at: 0 for a gift, else the current price keyed in.</summary>
        internal decimal CurrentPrice => isGive ? decimal.Zero : ParseValue(txtPromotionalPrice.Text, Price);

        internal decimal Quantity => ParseValue(txtQty.Text, decimal.Zero);

        private void ShowAmount()
        {
            lblAmount.Text = "¥" + Math.Round(CurrentPrice * Quantity, 2, MidpointRounding.AwayFromZero).ToString("0.00");
        }

        /// <summary>
        /// Puts the values keyed in on the line: quantity, the manual discount and price (when they differ from
        /// the line's price), the gift and its reason, the remark and the guiders. False (nothing changed)
        /// when the quantity is not above 0.
        /// </summary>
        internal bool ApplyToItem()
        {
            if (Item == null || Quantity <= 0)
            {
                AppMessageBox.Show("数量必须大于0！".Localize());
                return false;
            }
            Item.Quantity = Quantity;
            var discount = ParseValue(txtDiscount.Text, 100m);
            Item.ManualDiscount = discount >= 100m ? decimal.Zero : discount;
            var price = ParseValue(txtPromotionalPrice.Text, Price);
            Item.ManualPrice = price != Price ? price : (decimal?)null;
            Item.IsGive = isGive;
            Item.GiveReason = isGive ? cbGiveReason.Text : null;
            Item.Remark = txtAddRemark.Text;
            Item.GuiderList = guiders;
            return true;
        }

        private void bClose_Click(object sender, EventArgs e)
        {
            if (!ApplyToItem())
            {
                return;
            }
            ShoppingcartInstance?.Checkout(ShoppingcartCheckoutMode.SyncCheckout);
            DialogResult = DialogResult.OK;
        }

        /// <summary>Only digits and one decimal point.</summary>
        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            var box = sender as TextBox;
            e.Handled = !(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || (e.KeyChar == '.' && box != null && !box.Text.Contains(".")));
        }

        private void lblClearQty_Click(object sender, EventArgs e)
        {
            txtQty.Text = string.Empty;
            txtQty.Focus();
        }

        private void txtQty_TextChanged(object sender, EventArgs e)
        {
            ShowAmount();
        }

        private void txtQty_MouseDown(object sender, MouseEventArgs e)
        {
            txtQty.Focus();
            txtQty.SelectAll();
        }

        /// <summary>The discount toggle switches the discount box between a rate (%) and an amount off.</summary>
        private void tbtnDiscount_CheckedChanged(object sender, EventArgs e)
        {
            txtMinusPrice.Visible = tbtnDiscount.Checked;
            txtDiscount.Visible = !tbtnDiscount.Checked;
            cDiscount.Text = tbtnDiscount.Checked ? "¥" : "%";
        }

        /// <summary>A rate keyed in sets the current price to the line's price at that rate.</summary>
        private void txtDiscount_Leave(object sender, EventArgs e)
        {
            var rate = Math.Min(100m, ParseValue(txtDiscount.Text, 100m));
            txtDiscount.Text = rate.ToString("0.##");
            txtPromotionalPrice.Text = Math.Round(Price * rate / 100m, 2, MidpointRounding.AwayFromZero).ToString("0.00");
        }

        private void txtDiscount_MouseDown(object sender, MouseEventArgs e)
        {
            txtDiscount.Focus();
            txtDiscount.SelectAll();
        }

        /// <summary>An amount off keyed in sets the current price to the line's price less it (not below 0).</summary>
        private void txtMinusPrice_Leave(object sender, EventArgs e)
        {
            var minus = Math.Min(Price, ParseValue(txtMinusPrice.Text, decimal.Zero));
            txtMinusPrice.Text = minus.ToString("0.##");
            var price = Price - minus;
            txtPromotionalPrice.Text = price.ToString("0.00");
            txtDiscount.Text = Price > 0 ? Math.Round(price * 100m / Price, 2).ToString("0.##") : "100";
        }

        private void txtMinusPrice_MouseDown(object sender, MouseEventArgs e)
        {
            txtMinusPrice.Focus();
            txtMinusPrice.SelectAll();
        }

        private void txtPromotionalPrice_TextChanged(object sender, EventArgs e)
        {
            ShowAmount();
        }

        private void txtPromotionalPrice_Click(object sender, EventArgs e)
        {
            txtPromotionalPrice.SelectAll();
        }

        private void txtPromotionalPrice_MouseDown(object sender, MouseEventArgs e)
        {
            if (!txtPromotionalPrice.ReadOnly)
            {
                txtPromotionalPrice.Focus();
                txtPromotionalPrice.SelectAll();
            }
        }

        private void cPromotionalPrice_Click(object sender, EventArgs e)
        {
            txtPromotionalPrice_MouseDown(sender, null);
        }

        /// <summary>改: the current price may be keyed in.</summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            txtPromotionalPrice.ReadOnly = false;
            txtPromotionalPrice.Focus();
            txtPromotionalPrice.SelectAll();
        }

        /// <summary>赠送: the line is given free (a reason may be chosen), again to take the gift back.</summary>
        private void pbtnGive_Click(object sender, EventArgs e)
        {
            isGive = !isGive;
            pnlGiveReason.Visible = isGive;
            pbtnGive.Text = isGive ? "取消赠送".Localize() : "赠送".Localize();
            ShowAmount();
        }

        private void txtAddRemark_MouseClick(object sender, MouseEventArgs e)
        {
            txtAddRemark.SelectAll();
        }

        /// <summary>The guiders of the line (the guider module's selection).</summary>
        private void pnlGuider_Click(object sender, EventArgs e)
        {
            var args = new SelectGuiderEventArgs { IsMultiSelectEnabled = true };
            SelectGuiderEvent.Current.RaiseEvent(args);
            if (args.IsSuccess && args.SelectedGuiders != null)
            {
                guiders = args.SelectedGuiders.Select(g => new SaleGuider { GuiderUid = g.UId, GuiderName = g.Name, GuiderJobNumber = g.JobNumber }).ToList();
                wtxtGuider.Text = string.Join(",", guiders.Select(g => g.GuiderName));
            }
        }

        /// <summary>Delete clears the guiders.</summary>
        private void wtxtGuider_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                guiders = new List<SaleGuider>();
                wtxtGuider.Text = string.Empty;
                e.Handled = true;
            }
        }

        /// <summary>批次: the line's batches and their costs.</summary>
        private void pbtnBatch_Click(object sender, EventArgs e)
        {
            var batches = Item?.batchCosts;
            if (batches == null || batches.Count == 0)
            {
                return;
            }
            toolTip.Show(string.Join(Environment.NewLine, batches.Select(b => b.batchNo + "  " + b.cost.ToString("0.00"))), pbtnBatch, 3000);
        }

        /// <summary>An attribute clicked is taken off the line.</summary>
        private void RemoveAttribute(ProductAttribute attribute)
        {
            if (attribute == null || Item?.Tags == null)
            {
                return;
            }
            Item.Tags.Remove(attribute);
            attributes.SetItems(Item.Tags, false);
        }

        private void pbtnTakingPrev_Click(object sender, EventArgs e)
        {
            attributes.Prev();
        }

        private void pbtnTakingNext_Click(object sender, EventArgs e)
        {
            attributes.Next();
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
