/*
 * Declares the checkout screen's controls as private fields, along with small nested sealed
 * classes that carry state from one step to the next. The screen's layout code fills the control
 * fields. The nested classes only hold references: the online-payment state holds the screen, its
 * payments and the amounts, and the other nested classes point to one another in a short chain. No
 * field here has an initializer, so every reference starts as null and every number starts as zero
 * until code assigns it.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// The checkout screen's members that no part holds: frmCashier.cs is its layout, frmCashier.xaml.cs
    /// the saving of a ticket (confirmTicket), frmCashier.CheckoutStep.cs and frmCashier.class.cs the state classes of
    /// its checkout and online payment steps. Written here from those files and the screens that call it.
    /// </summary>
    public partial class frmCashier
    {
        /// <summary>
        /// This is the usual Windows Forms container that a form's components can be registered in,
        /// so that they are disposed together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PosBar.PushButton _btnPaymenPanelClose;
        private System.Windows.Forms.ToolTip toolTip;
        private PosBar.PushButton pbtnShowDiscount;
        private System.Windows.Forms.LinkLabel lnklblTips;
        private System.Windows.Forms.Panel pnlBody;
        private PosBar.PushButton pbtnInvoice;
        private PosBar.PanelX pnlRemarkContainer;
        private PosBar.RepeaterItem repeaterItem1;
        private PosBar.WatermakTextBox wtxtNextReminderDay;
        private FenreLor.Controls.MetroLabel labDate;
        private PosBar.WatermakTextBox wtxtTicketRemark;
        private PosBar.PushButton pbtnConfRemark;
        private PosBar.PanelX pnlDiscountContainer;
        private PosBar.PanelX pnlDiscount;
        private PosBar.PanelX pblDiscount;
        private System.Windows.Forms.TextBox txtDiscount;
        private PosBar.PushButton pbtnZ95;
        private PosBar.PushButton pbtnZ90;
        private PosBar.PushButton pbtnZ85;
        private PosBar.PushButton pbtnZ75;
        private PosBar.PushButton pbtnZ60;
        private PosBar.PushButton pbtnZ0;
        private PosBar.PushButton pbtnCoupon;
        private PosBar.PushButton pbtnDiscount;
        private PosBar.PanelX pnlCoupon;
        private PosBar.Repeater rCoupon;
        private System.Windows.Forms.Label lblConsultation;
        private PosBar.PanelX pnlCouponCode;
        private PosBar.WatermakTextBox txtCouponCode;
        private PosBar.PushButton pbtnRemark;
        private PosBar.PanelX pnlContent;
        private System.Windows.Forms.Label lblBalance;
        /// <summary>
        /// The Container fields are declared next to the TextBox or Label that shares their name.
        /// cPayment1 sits beside txtPayment1, cTotalAmount beside txtTotalAmount, and cKeepChange
        /// beside its labels.
        /// </summary>
        private PosBar.Container cPayment1;
        private System.Windows.Forms.TextBox txtPayment1;
        private PosBar.PanelX pnlPaymentContainer;
        private PosBar.PanelX pnlPayment;
        private PosBar.Repeater rApplyCustomerPoint;
        private PosBar.RepeaterItem riCheckbox;
        private PosBar.Container cPayment2;
        private System.Windows.Forms.TextBox txtPayment2;
        private PosBar.Container cTotalAmount;
        private System.Windows.Forms.Label lblPassProductMoney;
        private System.Windows.Forms.TextBox txtTotalAmount;
        private PosBar.PushButton pbtnPaymentType;
        private PosBar.Container cKeepChange;
        private System.Windows.Forms.Label lblDumpMoney;
        private System.Windows.Forms.Label lblKeepChange;
        private PosBar.PanelX pnlKeyboard;
        // The WPF advertisement view and its Windows Forms host (InitializeComponent creates them) are held
        // as dynamic: the screen's type, and with it the checkout, then loads where WPF and its interop
        // assembly are missing (Mono), though the layout itself still needs them.
        private dynamic elementHost1;
        private dynamic adPromotionView1;
        private PosBar.PanelX pnlKeys;
        private PosBar.PushButton pbtnSure;
        private PosBar.PushButton pbtnComplete;
        /// <summary>
        /// The keypad keys are not declared in numeric order. Each field is tied to its key only by
        /// its name, so reordering these declarations changes nothing.
        /// </summary>
        private PosBar.PushButton pbtnOne;
        private PosBar.PushButton pbtnTwo;
        private PosBar.PushButton pbtnBackspace;
        private PosBar.PushButton pbtnFour;
        private PosBar.PushButton pbtnThreeHundred;
        private PosBar.PushButton pbtnFive;
        private PosBar.PushButton pbtnTwoHundred;
        private PosBar.PushButton pbtnSeven;
        private PosBar.PushButton pbtnHundred;
        private PosBar.PushButton pbtnThree;
        private PosBar.PushButton pbtnFifty;
        private PosBar.PushButton pbtnZero;
        private PosBar.PushButton pbtnDecimalPoint;
        private PosBar.PushButton pbtnEight;
        private PosBar.PushButton pbtnNine;
        private PosBar.PushButton pbtnZeroZero;
        private PosBar.PushButton pbtnSix;
        private PosBar.PanelX pMore;
        private System.Windows.Forms.Label lblTitle;
        private PosBar.Container cGuider;
        private System.Windows.Forms.TextBox txtGuider;
        private PosBar.Container cDeliver;
        private PosBar.PushButton pbtnDelivery;
        private PosBar.PushButton pbtnDine;
        private PosBar.PushButton pbtnTakeout;
        private PosBar.Container cLineUp;
        private System.Windows.Forms.TextBox txtLineUp;
        private PosBar.GoBackButton btnReturn;
        private FenreLor.Controls.MetroPanel metroPanel1;

        /// <summary>State of an online payment with a pay code (the screen, the payments, the code's result).</summary>
        private sealed class qu
        {
            /// <summary>
            /// This holds the screen itself, typed as frmCashier, so the payment state can reach
            /// back to the form that created it.
            /// </summary>
            public frmCashier ghd;
            public QuickCashier quickCashier;
            public int pmCode;
            /// <summary>
            /// The payments list is a reference, so it stays null until a list is assigned to it. A
            /// List does not copy on assignment, so this field and the screen can end up sharing
            /// one list.
            /// </summary>
            public List<TicketPayment> payments;
            public Customer tempCustomer;
            /// <summary>
            /// The total and the discount are decimal so that currency sums stay exact and do not
            /// pick up binary rounding error.
            /// </summary>
            public decimal totalAmount;
            public long ticketUId;
            public int currCodePayment;
            public decimal pDiscountAmount;
            /// <summary>
            /// The online payment result stays null until a response is stored. Code that reads it
            /// before the call returns must handle that case.
            /// </summary>
            public PaymentPayOnlineResponseModel sjResult;
        }

        /// <summary>
        /// Holds nothing but a single qy reference.
        /// </summary>
        private sealed class qv
        {
            public qy ghg;
        }

        /// <summary>
        /// Holds nothing but a single qx reference. With qx it forms a chain that reaches an order
        /// history record.
        /// </summary>
        private sealed class qw
        {
            public qx ghi;
        }

        private sealed class qx
        {
            /// <summary>
            /// Pairs an order history record with a qz reference, so both can be passed around as
            /// one object.
            /// </summary>
            public OrderOperateHistory orderOperateHistoryModel;
            public qz ghk;
        }

        private sealed partial class qy
        {
            public rb ghm;
            /// <summary>
            /// This message string is null until it is set, so any code that shows it has to allow
            /// for null.
            /// </summary>
            public string msg;
        }
    }
}
