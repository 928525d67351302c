/*
 * This is a member detail card: each assignment to Customer refills every box from the member, and
 * a null member shows Customer.Empty instead. Each button takes the member held in the customer
 * field and passes it on. Some raise an application event with the member and the handle of the
 * owning form. Others open a page modally through the view locator. The deposit take-out first
 * queries the member's deposits and opens frmTakeDeposit only when there are some. Most handlers
 * do nothing while no member is set. The exchange, level and pet pages open without the member.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Member;
using PosTouch.ViewModels.Customers.CustomerLevel;
using PosTouch.ViewModels.Customers.CustomerPoints;
using PosTouch.ViewModels.Pet;
using PosTouch.Views;
using PosTouch.Views.Pages;

namespace PosTouch.AppControl
{
    /// <summary>
    /// The Windows Forms member detail (code half of ucCustomerDetail.Designer.cs.cs): Customer is shown in its boxes
    /// (card number, name, phone, balance, points, coupons, discount, birthday, credit, card and expiry dates, address,
    /// remark (whole as a tooltip), shopping cards, level, tags, arrears, guiders, card store) and each button opens the member screen of
    /// its job for that member: recharge, pass product and gift package purchase (RequestRechargeEvent), the points
    /// exchange, the discount detail, the member levels, the credit borrow and repayment pages, the deposit take-out
    /// (frmTakeDeposit with the member's deposits), the member module's detail pages for coupons, points, shopping
    /// cards, pass products, paid upgrade, deposits, tags, photo and partner signing (RequestCustomerDetailEvent),
    /// the privilege cards, the member editor (CustomerModuleEvent) and the pet pages. 选中会员 raises CustomerSelected.
    /// </summary>
    public partial class ucCustomerDetail : UserControl
    {
        private PosBar.PanelX pnlBottom;
        private PosBar.PanelX pnlPet;
        private PosBar.PushButton pBtnCustomerLevel;
        private PosBar.PushButton pBtnCustomerPrivilegeCard;
        private PosBar.PushButton pBtnDiscountDetail;
        private PosBar.PushButton pbtnAddDeposit;
        private PosBar.PushButton pbtnAddPoint;
        private PosBar.PushButton pbtnBorrow;
        private PosBar.PushButton pbtnBuyGiftPackage;
        private PosBar.PushButton pbtnBuyPassProduct;
        private PosBar.PushButton pbtnCoupon;
        private PosBar.PushButton pbtnDistributer;
        private PosBar.PushButton pbtnEdit;
        private PosBar.PushButton pbtnEditTag;
        private PosBar.PushButton pbtnExchange;
        private PosBar.PushButton pbtnPassProduct;
        private PosBar.PushButton pbtnRecharge;
        private PosBar.PushButton pbtnRechargeX;
        private PosBar.PushButton pbtnRepay;
        private PosBar.PushButton pbtnShoppingCard;
        private PosBar.PushButton pbtnSure;
        private PosBar.PushButton pbtnTakeDeposit;
        private PosBar.PushButton pbtnUploadFiles;
        private PosBar.RepeaterItem riArrears;
        private PosBar.RepeaterItem riBirthday;
        private PosBar.RepeaterItem riCreateUserCompany;
        private PosBar.RepeaterItem riCredit;
        private PosBar.RepeaterItem riCustomerMoney;
        private PosBar.RepeaterItem riCustomerTag;
        private PosBar.RepeaterItem riCutomerCoupon;
        private PosBar.RepeaterItem riCutomerPoint;
        private PosBar.RepeaterItem riExpiryDate;
        private PosBar.RepeaterItem riGuiders;
        private PosBar.RepeaterItem riLevel;
        private PosBar.RepeaterItem riLine1;
        private PosBar.RepeaterItem riLine2;
        private PosBar.RepeaterItem riLine3;
        private PosBar.RepeaterItem riLine4;
        private PosBar.RepeaterItem riLine5;
        private PosBar.RepeaterItem riMiddle;
        private PosBar.RepeaterItem riPassProduct;
        private PosBar.RepeaterItem riRemark;
        private PosBar.RepeaterItem riShoppingCard;
        private PosBar.RepeaterItem riTAddress;
        private PosBar.RepeaterItem riTCustomerName;
        private PosBar.RepeaterItem riTCustomerNumber;
        private PosBar.RepeaterItem riTCustomerTel;
        private PosBar.RepeaterItem riTExpiryDate;
        private PosBar.RepeaterItem riTagValue;
        private PosBar.Triangle tSure;
        private PosBar.WatermakTextBox wtxtAddress;
        private PosBar.WatermakTextBox wtxtCustomerName;
        private PosBar.WatermakTextBox wtxtCustomerTel;
        private PosBar.WatermakTextBox wtxtRemark;
        private PosTouch.Pet.cPetList petList;
        private System.Drawing.Font Font;
        private System.Drawing.Size Size;
        private System.Windows.Forms.Label lblArrears;
        private System.Windows.Forms.Label lblCoupon;
        private System.Windows.Forms.Label lblCreateUserCompany;
        private System.Windows.Forms.Label lblCreatedDate;
        private System.Windows.Forms.Label lblCredit;
        private System.Windows.Forms.Label lblCustomerNumber;
        private System.Windows.Forms.Label lblDiscount;
        private System.Windows.Forms.Label lblDiscountDetail;
        private System.Windows.Forms.Label lblGuiders;
        private System.Windows.Forms.Label lblPassProduct;
        private System.Windows.Forms.Label lblShoppingCard;
        private System.Windows.Forms.Label lblTCutomerPoint;
        private System.Windows.Forms.Label lblTMoney;
        private System.Windows.Forms.Label pbtnDistributerShow;
        private System.Windows.Forms.Panel pnlDetail;
        private System.Windows.Forms.PictureBox pSex;
        private System.Windows.Forms.PictureBox pbPhoto;
        private System.Windows.Forms.PictureBox picAddPet;
        private System.Windows.Forms.ToolTip remarkToolTip;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Backing field of Customer. Null means no member is shown, and the handlers that act on a
        /// member check for it.
        /// </summary>
        private Customer customer;

        public ucCustomerDetail()
        {
            InitializeComponent();
        }

        /// <summary>The member chosen with 选中会员.</summary>
        public event EventHandler CustomerSelected;

        /// <summary>The member shown; setting it fills the boxes.</summary>
        public Customer Customer
        {
            get { return customer; }
            // The boxes are refilled on every assignment, even when the same instance is set
            // again, so setting it again shows changes made to that member.
            set
            {
                customer = value;
                ShowCustomer();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string OrDash(string text)
        {
            // Null or empty shows "--", so a blank field never leaves an empty box.
            return string.IsNullOrEmpty(text) ? "--" : text;
        }

        private static string DateOrDash(DateTime? date)
        {
            // A missing date or DateTime.MinValue (the default of an unset DateTime) shows "--".
            // Any other date shows only its date part, as in 1990-05-03.
            return date.HasValue && date.Value > DateTime.MinValue ? date.Value.ToString("yyyy-MM-dd") : "--";
        }

        private void ShowCustomer()
        {
            // Customer.Empty stands in for null so that every line below can read its properties,
            // and clearing the member also clears the boxes.
            var c = customer ?? Customer.Empty;
            lblCustomerNumber.Text = c.Number;
            wtxtCustomerName.Text = c.Name;
            wtxtCustomerTel.Text = c.Tel;
            // The balance always has two decimals: 12.5 shows as "¥12.50".
            riCustomerMoney.Text = "¥" + c.Money.ToString("0.00");
            // "0.##" drops trailing zeros and keeps at most two decimals: 10 shows "10", 10.5
            // shows "10.5" and 3.456 shows "3.46".
            riCutomerPoint.Text = c.Point.ToString("0.##");
            // The count adds coupons and cash coupons, and a null list counts as 0: 2 coupons and
            // a null cash list show "2".
            riCutomerCoupon.Text = ((c.CustomerCoupons == null ? 0 : c.CustomerCoupons.Count) + (c.CustomerCashCoupons == null ? 0 : c.CustomerCashCoupons.Count)).ToString();
            // The discount is printed with the same rule and a percent sign, so 88.5 shows
            // "88.5%".
            lblDiscount.Text = c.Discount.ToString("0.##") + "%";
            riBirthday.Text = DateOrDash(c.Birthday);
            // Only a Credit value of exactly 1 shows 是; every other value shows 否.
            lblCredit.Text = c.Credit == 1 ? "是".Localize() : "否".Localize();
            lblCreatedDate.Text = DateOrDash(c.CreatedDate);
            riExpiryDate.Text = DateOrDash(c.ExpiryDate);
            wtxtAddress.Text = c.Address;
            wtxtRemark.Text = c.Remarks;
            // Zero shopping cards shows "--" rather than "0", unlike the coupon count.
            lblShoppingCard.Text = c.ShoppingCards == null || c.ShoppingCards.Count == 0 ? "--" : c.ShoppingCards.Count.ToString();
            riLevel.Text = OrDash(c.CustomerCategory == null ? null : c.CustomerCategory.name);
            // Tag names are joined with commas. Both a null list and an empty one end as "--",
            // because joining nothing gives an empty string.
            riTagValue.Text = OrDash(c.CustomerTagModels == null ? null : string.Join(",", c.CustomerTagModels.Select(o => o.Name)));
            // Arrears always shows a number, "0.00" when nothing is owed, never a dash.
            riArrears.Text = c.owedAmount.ToString("0.00");
            lblCreateUserCompany.Text = OrDash(c.CreateUserCompany);
        }

        /// <summary>
        /// The handle of the form holding this control, sent with every request raised below. It is
        /// IntPtr.Zero when the control is not on a form or that form has no window handle yet.
        /// </summary>
        private IntPtr OwnerHandle
        {
            get
            {
                var form = FindForm();
                return form != null && form.IsHandleCreated ? form.Handle : IntPtr.Zero;
            }
        }

        private static void ShowPage(IWinFormPage page)
        {
            // The page's form is shown modally and disposed when it closes, so the handler blocks
            // until the page is closed.
            using (var frm = ViewLocatorFactory.GetViewLocator().GoWithForm(page))
            {
                frm.ShowDialogEx();
            }
        }

        /// <summary>Opens the member module's detail page of the job for the member shown.</summary>
        private void ShowDetail(CustomerDetailOperationType operation)
        {
            if (customer == null)
            {
                return;
            }
            // The job chosen by the button travels as SelectorStyle, together with the member and
            // the owner handle.
            var args = new RequestCustomerDetailArgs { Customer = customer, SelectorStyle = operation, OwnerHandle = OwnerHandle };
            new RequestCustomerDetailEvent().RaiseEvent(args);
        }

        private void Recharge(RechargeType rechargeType)
        {
            if (customer == null)
            {
                return;
            }
            // With no member set, the check above means no event is raised.
            new RequestRechargeEvent().RaiseEvent(new RequestRechargeArgs { Customer = customer, RechargeType = rechargeType, OwnerHandle = OwnerHandle });
        }

        private void pbtnRecharge_Click(object sender, EventArgs e)
        {
            // The plain recharge button and pbtnRechargeX do exactly the same thing, a card
            // recharge.
            Recharge(RechargeType.Card);
        }

        private void pbtnRechargeX_Click(object sender, EventArgs e)
        {
            Recharge(RechargeType.Card);
        }

        private void pbtnBuyPassProduct_Click(object sender, EventArgs e)
        {
            Recharge(RechargeType.PassProduct);
        }

        private void pbtnBuyGiftPackage_Click(object sender, EventArgs e)
        {
            Recharge(RechargeType.GiftPackage);
        }

        private void pbtnCoupon_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Coupon);
        }

        private void pbtnAddPoint_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Point);
        }

        private void pbtnShoppingCard_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.ShoppingCard);
        }

        private void pbtnPassProduct_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.PassProduct);
        }

        private void pBtnCustomerLevel_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.CustomerLevel);
        }

        private void pbtnAddDeposit_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.AddDeposit);
        }

        private void pbtnEditTag_Click(object sender, EventArgs e)
        {
            // The tag, photo and partner buttons all send Default, so they open the same detail
            // entry.
            ShowDetail(CustomerDetailOperationType.Default);
        }

        private void pbPhoto_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Default);
        }

        private void pbtnDistributer_Click(object sender, EventArgs e)
        {
            ShowDetail(CustomerDetailOperationType.Default);
        }

        private void riCustomerMoney_Click(object sender, EventArgs e)
        {
            if (customer == null)
            {
                return;
            }
            // Clicking the balance asks for the member's balance details through
            // RequestCustomerEvent rather than the detail event the other buttons use.
            new RequestCustomerEvent().RaiseEvent(new RequestCustomerArgs { Customer = customer, SelectorStyle = CustomerOperationType.CustomerBalanceDetails, OwnerHandle = OwnerHandle });
        }

        private void pbtnExchange_Click(object sender, EventArgs e)
        {
            // The exchange page gets a fresh view model and not the member, so it opens even while
            // no member is shown.
            ShowPage(new ExchangeProductPage(new ExchangeProductViewModel()));
        }

        private void pBtnDiscountDetail_Click(object sender, EventArgs e)
        {
            if (customer != null)
            {
                // The discount page is the only ShowPage target here whose view model is given the
                // member.
                ShowPage(new CustomerDiscountPage(new ViewModels.Customers.CustomerLevel.CustomerDiscountViewModel(customer)));
            }
        }

        private void riLevel_Click(object sender, EventArgs e)
        {
            // Like the exchange page, the level list opens without the member and with no null
            // check.
            ShowPage(new CustomerLevelPage(new CustomerLevelViewModel()));
        }

        private void pBtnCustomerPrivilegeCard_Click(object sender, EventArgs e)
        {
            if (customer != null)
            {
                CustomerPrivilegeCardModuleEvent.Current.RaiseEvent(new CustomerPrivilegeCardModuleArgs(customer) { OwnerHandle = OwnerHandle });
            }
        }

        private void pbtnEdit_Click(object sender, EventArgs e)
        {
            if (customer != null)
            {
                CustomerModuleEvent.Current.RaiseEvent(new CustomerModuleArgs(customer, CustomerEntrance.Default) { OwnerHandle = OwnerHandle });
            }
        }

        private void pbtnBorrow_Click(object sender, EventArgs e)
        {
            if (customer != null)
            {
                // The same page serves both jobs: true opens borrowing and false, below, opens
                // repayment.
                ShowPage(new CustomerCreditPage(customer, true));
            }
        }

        private void pbtnRepay_Click(object sender, EventArgs e)
        {
            if (customer != null)
            {
                ShowPage(new CustomerCreditPage(customer, false));
            }
        }

        /// <summary>Takes out the member's deposits: the member's deposits read from the store, then frmTakeDeposit.</summary>
        private void pbtnTakeDeposit_Click(object sender, EventArgs e)
        {
            if (customer == null)
            {
                return;
            }
            var service = ObjectsContainer.GetObject<IProductDepositServices>();
            // A null result from the service is treated as an empty list, so the count check below
            // is enough.
            var deposits = service.QueryCustomerDeposit(new QueryCustomerProductDepositRequest { customerUid = customer.UId }) ?? new List<CustomerProductDepositItem>();
            // A member with no deposits gets a message and frmTakeDeposit is never opened.
            if (deposits.Count == 0)
            {
                AppMessageBox.Show("该会员没有寄存的商品！".Localize(), FormStartPosition.CenterScreen, null);
                return;
            }
            // The take-out form gets the member and their deposits, and is disposed after its
            // modal session.
            using (var frm = new frmTakeDeposit(deposits, customer))
            {
                frm.ShowDialogEx();
            }
        }

        private void picAddPet_Click(object sender, EventArgs e)
        {
            // The pet pages get new view models and not the member.
            ShowPage(new PetAddPage(new PetAddViewModel()));
        }

        private void petList_ItemClick(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // ItemSelectionChanged also fires when an item is deselected, so only a new selection
            // opens the detail page.
            if (e.IsSelected)
            {
                ShowPage(new PetDetailPage(new PetDetailViewModel()));
            }
        }

        /// <summary>The whole remark as a tooltip while the mouse is over the remark box (it may be longer than the box).</summary>
        private void wtxtRemark_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove fires on every pixel of movement, so the tooltip is reset only when the
            // remark text differs from what it shows.
            var text = wtxtRemark.Text ?? string.Empty;
            if (remarkToolTip.GetToolTip(wtxtRemark) != text)
            {
                remarkToolTip.SetToolTip(wtxtRemark, text);
            }
        }

        private void pbtnSure_Click(object sender, EventArgs e)
        {
            // With no member shown the button raises nothing, so subscribers always find Customer
            // set.
            if (customer != null)
            {
                CustomerSelected?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
