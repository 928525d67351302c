/*
 * Builds the payment screen's controls, wiring the discount, coupon, remark and keypad buttons to
 * the form's click and text-change handlers.
 */
namespace PosTouch
{
    using PosBar;
    using PosCheckout;
    using PeltaLin;
    using PeltaLin.Domain;
    using PeltaLin.Persistence;
    using System;
    using System.Collections.Concurrent;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows;
    using System.Windows.Forms;

    public partial class frmCashier : BaseForm, IEnableSearch
    {
        /// <summary>
        /// Layout is suspended on the containers while children and properties are set, then
        /// resumed so each position applies once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._btnPaymenPanelClose = new PosBar.PushButton();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbtnShowDiscount = new PosBar.PushButton();
            this.lnklblTips = new System.Windows.Forms.LinkLabel();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pbtnInvoice = new PosBar.PushButton();
            this.pnlRemarkContainer = new PosBar.PanelX();
            this.repeaterItem1 = new PosBar.RepeaterItem();
            this.wtxtNextReminderDay = new PosBar.WatermakTextBox();
            this.labDate = new FenreLor.Controls.MetroLabel();
            this.wtxtTicketRemark = new PosBar.WatermakTextBox();
            this.pbtnConfRemark = new PosBar.PushButton();
            this.pnlDiscountContainer = new PosBar.PanelX();
            this.pnlDiscount = new PosBar.PanelX();
            this.pblDiscount = new PosBar.PanelX();
            this.txtDiscount = new System.Windows.Forms.TextBox();
            this.pbtnZ95 = new PosBar.PushButton();
            this.pbtnZ90 = new PosBar.PushButton();
            this.pbtnZ85 = new PosBar.PushButton();
            this.pbtnZ75 = new PosBar.PushButton();
            this.pbtnZ60 = new PosBar.PushButton();
            this.pbtnZ0 = new PosBar.PushButton();
            this.pbtnCoupon = new PosBar.PushButton();
            this.pbtnDiscount = new PosBar.PushButton();
            this.pnlCoupon = new PosBar.PanelX();
            this.rCoupon = new PosBar.Repeater();
            this.lblConsultation = new System.Windows.Forms.Label();
            this.pnlCouponCode = new PosBar.PanelX();
            this.txtCouponCode = new PosBar.WatermakTextBox();
            this.pbtnRemark = new PosBar.PushButton();
            this.pnlContent = new PosBar.PanelX();
            this.lblBalance = new System.Windows.Forms.Label();
            this.cPayment1 = new PosBar.Container();
            this.txtPayment1 = new System.Windows.Forms.TextBox();
            this.pnlPaymentContainer = new PosBar.PanelX();
            this.pnlPayment = new PosBar.PanelX();
            this.rApplyCustomerPoint = new PosBar.Repeater();
            this.riCheckbox = new PosBar.RepeaterItem();
            this.cPayment2 = new PosBar.Container();
            this.txtPayment2 = new System.Windows.Forms.TextBox();
            this.cTotalAmount = new PosBar.Container();
            this.lblPassProductMoney = new System.Windows.Forms.Label();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
            this.pbtnPaymentType = new PosBar.PushButton();
            this.cKeepChange = new PosBar.Container();
            this.lblDumpMoney = new System.Windows.Forms.Label();
            this.lblKeepChange = new System.Windows.Forms.Label();
            this.pnlKeyboard = new PosBar.PanelX();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.adPromotionView1 = new ADPromotionView();
            this.pnlKeys = new PosBar.PanelX();
            this.pbtnSure = new PosBar.PushButton();
            this.pbtnComplete = new PosBar.PushButton();
            this.pbtnOne = new PosBar.PushButton();
            this.pbtnTwo = new PosBar.PushButton();
            this.pbtnBackspace = new PosBar.PushButton();
            this.pbtnFour = new PosBar.PushButton();
            this.pbtnThreeHundred = new PosBar.PushButton();
            this.pbtnFive = new PosBar.PushButton();
            this.pbtnTwoHundred = new PosBar.PushButton();
            this.pbtnSeven = new PosBar.PushButton();
            this.pbtnHundred = new PosBar.PushButton();
            this.pbtnThree = new PosBar.PushButton();
            this.pbtnFifty = new PosBar.PushButton();
            this.pbtnZero = new PosBar.PushButton();
            this.pbtnDecimalPoint = new PosBar.PushButton();
            this.pbtnEight = new PosBar.PushButton();
            this.pbtnNine = new PosBar.PushButton();
            this.pbtnZeroZero = new PosBar.PushButton();
            this.pbtnSix = new PosBar.PushButton();
            this.pMore = new PosBar.PanelX();
            PosBar.PushButton pbtnZ80 = new PosBar.PushButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.cGuider = new PosBar.Container();
            this.txtGuider = new System.Windows.Forms.TextBox();
            this.cDeliver = new PosBar.Container();
            this.pbtnDelivery = new PosBar.PushButton();
            this.pbtnDine = new PosBar.PushButton();
            this.pbtnTakeout = new PosBar.PushButton();
            this.cLineUp = new PosBar.Container();
            this.txtLineUp = new System.Windows.Forms.TextBox();
            this.btnReturn = new PosBar.GoBackButton();
            PosBar.PushButton pbtnZ70 = new PosBar.PushButton();
            PosBar.PushButton pbtnZ50 = new PosBar.PushButton();
            PosBar.PushButton pbtnWipeZero = new PosBar.PushButton();
            PosBar.PushButton btnMore = new PosBar.PushButton();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.pnlBody.SuspendLayout();
            this.pnlRemarkContainer.SuspendLayout();
            this.repeaterItem1.SuspendLayout();
            this.pnlDiscountContainer.SuspendLayout();
            this.pnlDiscount.SuspendLayout();
            this.pblDiscount.SuspendLayout();
            this.pnlCoupon.SuspendLayout();
            this.pnlCouponCode.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.cPayment1.SuspendLayout();
            this.pnlPaymentContainer.SuspendLayout();
            this.rApplyCustomerPoint.SuspendLayout();
            this.cPayment2.SuspendLayout();
            this.cTotalAmount.SuspendLayout();
            this.cKeepChange.SuspendLayout();
            this.pnlKeyboard.SuspendLayout();
            this.pnlKeys.SuspendLayout();
            this.cGuider.SuspendLayout();
            this.cDeliver.SuspendLayout();
            this.cLineUp.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnPaymenPanelClose
            // 
            this._btnPaymenPanelClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this._btnPaymenPanelClose.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this._btnPaymenPanelClose.CheckText = null;
            this._btnPaymenPanelClose.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this._btnPaymenPanelClose.Flag = 0;
            this._btnPaymenPanelClose.ForeColor = System.Drawing.Color.White;
            this._btnPaymenPanelClose.GeneralColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this._btnPaymenPanelClose.GradualAlign = PosBar.GradualMethod.Horizontal;
            this._btnPaymenPanelClose.Gradualed = false;
            this._btnPaymenPanelClose.HalfFaceWidth = 0;
            this._btnPaymenPanelClose.HeadLined = false;
            this._btnPaymenPanelClose.Image = null;
            this._btnPaymenPanelClose.IsEnableColor = true;
            this._btnPaymenPanelClose.KeepMessage = null;
            this._btnPaymenPanelClose.Location = new System.Drawing.Point(901, 64);
            this._btnPaymenPanelClose.MaxImageSize = new System.Drawing.Point(0, 0);
            this._btnPaymenPanelClose.Name = "_btnPaymenPanelClose";
            this._btnPaymenPanelClose.OverColor = null;
            this._btnPaymenPanelClose.Radius = 2;
            this._btnPaymenPanelClose.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this._btnPaymenPanelClose.Size = new System.Drawing.Size(119, 38);
            this._btnPaymenPanelClose.TabIndex = 6;
            this._btnPaymenPanelClose.TabStop = false;
            this._btnPaymenPanelClose.Tag = "70";
            this._btnPaymenPanelClose.Text = "收起";
            this._btnPaymenPanelClose.Visible = false;
            this._btnPaymenPanelClose.Click += new System.EventHandler(this.pushButton1_Click);
            // 
            // pbtnShowDiscount
            // 
            this.pbtnShowDiscount.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnShowDiscount.CheckText = null;
            this.pbtnShowDiscount.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnShowDiscount.Flag = 0;
            this.pbtnShowDiscount.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnShowDiscount.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnShowDiscount.GeneralColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnShowDiscount.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnShowDiscount.HalfFaceWidth = 0;
            this.pbtnShowDiscount.HeadLined = false;
            this.pbtnShowDiscount.Image = null;
            this.pbtnShowDiscount.IsEnableColor = true;
            this.pbtnShowDiscount.KeepMessage = null;
            this.pbtnShowDiscount.Location = new System.Drawing.Point(0, 23);
            this.pbtnShowDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnShowDiscount.Name = "pbtnShowDiscount";
            this.pbtnShowDiscount.OverColor = null;
            this.pbtnShowDiscount.Radius = 2;
            this.pbtnShowDiscount.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnShowDiscount.Size = new System.Drawing.Size(40, 95);
            this.pbtnShowDiscount.TabIndex = 0;
            this.pbtnShowDiscount.TabStop = false;
            this.pbtnShowDiscount.Tag = "";
            this.pbtnShowDiscount.Text = "折扣优惠";
            this.pbtnShowDiscount.TextDirection = PosBar.TextDirections.Up;
            this.toolTip.SetToolTip(this.pbtnShowDiscount, "快捷键 Ctrl+D");
            this.pbtnShowDiscount.Click += new System.EventHandler(this.pbtnShowDiscount_Click);
            // 
            // lnklblTips
            // 
            this.lnklblTips.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnklblTips.Image = global::PosTouch.Properties.Resources.info;
            this.lnklblTips.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnklblTips.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnklblTips.LinkColor = System.Drawing.Color.White;
            this.lnklblTips.Location = new System.Drawing.Point(938, 35);
            this.lnklblTips.Name = "lnklblTips";
            this.lnklblTips.Size = new System.Drawing.Size(73, 30);
            this.lnklblTips.TabIndex = 0;
            this.lnklblTips.TabStop = true;
            this.lnklblTips.Text = "设置";
            this.lnklblTips.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lnklblTips.VisitedLinkColor = System.Drawing.Color.White;
            this.lnklblTips.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnklblTips_LinkClicked);
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.Controls.Add(this.pnlRemarkContainer);
            this.pnlBody.Controls.Add(this.pnlDiscountContainer);
            this.pnlBody.Controls.Add(this.pbtnShowDiscount);
            this.pnlBody.Controls.Add(this.pbtnRemark);
            this.pnlBody.Controls.Add(this.pnlContent);
            this.pnlBody.Controls.Add(this.pnlKeyboard);
            this.pnlBody.Controls.Add(this.pMore);
            this.pnlBody.Controls.Add(this.pbtnInvoice);
            this.pnlBody.Location = new System.Drawing.Point(0, 101);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(1024, 667);
            this.pnlBody.TabIndex = 0;
            // 
            // pbtnInvoice
            // 
            this.pbtnInvoice.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnInvoice.CheckText = null;
            this.pbtnInvoice.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnInvoice.Flag = 0;
            this.pbtnInvoice.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnInvoice.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnInvoice.GeneralColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnInvoice.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnInvoice.HalfFaceWidth = 0;
            this.pbtnInvoice.HeadLined = false;
            this.pbtnInvoice.Image = null;
            this.pbtnInvoice.IsEnableColor = true;
            this.pbtnInvoice.KeepMessage = null;
            this.pbtnInvoice.Location = new System.Drawing.Point(0, 190);
            this.pbtnInvoice.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnInvoice.Name = "pbtnInvoice";
            this.pbtnInvoice.OverColor = null;
            this.pbtnInvoice.Radius = 2;
            this.pbtnInvoice.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnInvoice.Size = new System.Drawing.Size(40, 60);
            this.pbtnInvoice.TabIndex = 4;
            this.pbtnInvoice.TabStop = false;
            this.pbtnInvoice.Tag = "";
            this.pbtnInvoice.Text = "开票";
            this.pbtnInvoice.TextDirection = PosBar.TextDirections.Up;
            this.pbtnInvoice.Visible = false;
            this.pbtnInvoice.Click += new System.EventHandler(this.pbtnInvoice_Click);
            // 
            // pnlRemarkContainer
            // 
            this.pnlRemarkContainer.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlRemarkContainer.BorderBottom = 1F;
            this.pnlRemarkContainer.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pnlRemarkContainer.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlRemarkContainer.BorderLeft = 0F;
            this.pnlRemarkContainer.BorderRight = 1F;
            this.pnlRemarkContainer.BorderTop = 0F;
            this.pnlRemarkContainer.Controls.Add(this.repeaterItem1);
            this.pnlRemarkContainer.Controls.Add(this.labDate);
            this.pnlRemarkContainer.Controls.Add(this.wtxtTicketRemark);
            this.pnlRemarkContainer.Controls.Add(this.pbtnConfRemark);
            this.pnlRemarkContainer.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pnlRemarkContainer.Image = null;
            this.pnlRemarkContainer.IsInnerBorder = false;
            this.pnlRemarkContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlRemarkContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlRemarkContainer.Name = "pnlRemarkContainer";
            this.pnlRemarkContainer.ShowTextWith = 0;
            this.pnlRemarkContainer.Size = new System.Drawing.Size(230, 372);
            this.pnlRemarkContainer.TabIndex = 0;
            this.pnlRemarkContainer.TabStop = false;
            this.pnlRemarkContainer.Visible = false;
            // 
            // repeaterItem1
            // 
            this.repeaterItem1.BorderBottom = 1F;
            this.repeaterItem1.BorderColor = System.Drawing.Color.FromArgb(204, 204, 204);
            this.repeaterItem1.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.repeaterItem1.BorderLeft = 0F;
            this.repeaterItem1.BorderRight = 0F;
            this.repeaterItem1.BorderTop = 0F;
            this.repeaterItem1.Controls.Add(this.wtxtNextReminderDay);
            this.repeaterItem1.Flag = 0;
            this.repeaterItem1.Image = null;
            this.repeaterItem1.IsInnerBorder = false;
            this.repeaterItem1.Location = new System.Drawing.Point(115, 16);
            this.repeaterItem1.Lx = 0;
            this.repeaterItem1.Ly = 0;
            this.repeaterItem1.MaxImageSize = new System.Drawing.Point(0, 0);
            this.repeaterItem1.Name = "repeaterItem1";
            this.repeaterItem1.ShowTextWith = 0;
            this.repeaterItem1.Size = new System.Drawing.Size(110, 23);
            this.repeaterItem1.TabIndex = 4;
            this.repeaterItem1.TabStop = false;
            // 
            // wtxtNextReminderDay
            // 
            this.wtxtNextReminderDay.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtNextReminderDay.DisablePaste = false;
            this.wtxtNextReminderDay.Flag = ((long)(0));
            this.wtxtNextReminderDay.Location = new System.Drawing.Point(0, 1);
            this.wtxtNextReminderDay.Name = "wtxtNextReminderDay";
            this.wtxtNextReminderDay.Size = new System.Drawing.Size(110, 16);
            this.wtxtNextReminderDay.TabIndex = 4;
            this.wtxtNextReminderDay.WaterText = "请输入回访天数";
            this.wtxtNextReminderDay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.wtxtNextReminderDay_KeyPress);
            // 
            // labDate
            // 
            this.labDate.AutoSize = true;
            this.labDate.Border = new System.Windows.Forms.Padding(0);
            this.labDate.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labDate.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.labDate.Icon = null;
            this.labDate.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labDate.Location = new System.Drawing.Point(10, 18);
            this.labDate.Name = "labDate";
            this.labDate.Size = new System.Drawing.Size(98, 14);
            this.labDate.TabIndex = 5;
            this.labDate.Text = "预计几天后回访";
            // 
            // wtxtTicketRemark
            // 
            this.wtxtTicketRemark.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.wtxtTicketRemark.DisablePaste = false;
            this.wtxtTicketRemark.Flag = ((long)(0));
            this.wtxtTicketRemark.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.wtxtTicketRemark.Location = new System.Drawing.Point(12, 45);
            this.wtxtTicketRemark.MaxLength = 100;
            this.wtxtTicketRemark.Multiline = true;
            this.wtxtTicketRemark.Name = "wtxtTicketRemark";
            this.wtxtTicketRemark.Size = new System.Drawing.Size(204, 276);
            this.wtxtTicketRemark.TabIndex = 0;
            this.wtxtTicketRemark.WaterText = "请在此填写单据备注";
            // 
            // pbtnConfRemark
            // 
            this.pbtnConfRemark.BorderColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnConfRemark.CheckText = null;
            this.pbtnConfRemark.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnConfRemark.Flag = 0;
            this.pbtnConfRemark.ForeColor = System.Drawing.Color.White;
            this.pbtnConfRemark.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnConfRemark.HalfFaceWidth = 0;
            this.pbtnConfRemark.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnConfRemark.HeadLined = false;
            this.pbtnConfRemark.Image = null;
            this.pbtnConfRemark.IsEnableColor = true;
            this.pbtnConfRemark.KeepMessage = null;
            this.pbtnConfRemark.Location = new System.Drawing.Point(130, 331);
            this.pbtnConfRemark.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnConfRemark.Name = "pbtnConfRemark";
            this.pbtnConfRemark.OverColor = null;
            this.pbtnConfRemark.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnConfRemark.Size = new System.Drawing.Size(85, 32);
            this.pbtnConfRemark.TabIndex = 0;
            this.pbtnConfRemark.TabStop = false;
            this.pbtnConfRemark.Text = "确认[ESC]";
            this.pbtnConfRemark.Click += new System.EventHandler(this.pbtnConfRemark_Click);
            // 
            // pnlDiscountContainer
            // 
            this.pnlDiscountContainer.BackColor = System.Drawing.Color.White;
            this.pnlDiscountContainer.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlDiscountContainer.BorderBottom = 1F;
            this.pnlDiscountContainer.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pnlDiscountContainer.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlDiscountContainer.BorderLeft = 0F;
            this.pnlDiscountContainer.BorderRight = 1F;
            this.pnlDiscountContainer.BorderTop = 0F;
            this.pnlDiscountContainer.Controls.Add(this.pnlDiscount);
            this.pnlDiscountContainer.Controls.Add(this.pbtnCoupon);
            this.pnlDiscountContainer.Controls.Add(this.pbtnDiscount);
            this.pnlDiscountContainer.Controls.Add(this.pnlCoupon);
            this.pnlDiscountContainer.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlDiscountContainer.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            this.pnlDiscountContainer.Image = null;
            this.pnlDiscountContainer.IsInnerBorder = false;
            this.pnlDiscountContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.Name = "pnlDiscountContainer";
            this.pnlDiscountContainer.ShowTextWith = 0;
            this.pnlDiscountContainer.Size = new System.Drawing.Size(304, 372);
            this.pnlDiscountContainer.TabIndex = 3;
            this.pnlDiscountContainer.TabStop = false;
            this.pnlDiscountContainer.Visible = false;
            // 
            // pnlDiscount
            // 
            this.pnlDiscount.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlDiscount.BorderBottom = 0F;
            this.pnlDiscount.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlDiscount.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlDiscount.BorderLeft = 0F;
            this.pnlDiscount.BorderRight = 0F;
            this.pnlDiscount.BorderTop = 0F;
            this.pnlDiscount.Controls.Add(this.pblDiscount);
            this.pnlDiscount.Controls.Add(this.pbtnZ95);
            this.pnlDiscount.Controls.Add(this.pbtnZ90);
            this.pnlDiscount.Controls.Add(this.pbtnZ85);
            this.pnlDiscount.Controls.Add(pbtnZ80);
            this.pnlDiscount.Controls.Add(this.pbtnZ75);
            this.pnlDiscount.Controls.Add(pbtnZ70);
            this.pnlDiscount.Controls.Add(this.pbtnZ60);
            this.pnlDiscount.Controls.Add(pbtnZ50);
            this.pnlDiscount.Controls.Add(this.pbtnZ0);
            this.pnlDiscount.Controls.Add(pbtnWipeZero);
            this.pnlDiscount.Image = null;
            this.pnlDiscount.IsInnerBorder = false;
            this.pnlDiscount.Location = new System.Drawing.Point(12, 64);
            this.pnlDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDiscount.Name = "pnlDiscount";
            this.pnlDiscount.ShowTextWith = 0;
            this.pnlDiscount.Size = new System.Drawing.Size(277, 287);
            this.pnlDiscount.TabIndex = 0;
            this.pnlDiscount.TabStop = false;
            // 
            // pblDiscount
            // 
            this.pblDiscount.BaseColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pblDiscount.BorderBottom = 0F;
            this.pblDiscount.BorderColor = System.Drawing.Color.DarkGray;
            this.pblDiscount.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pblDiscount.BorderLeft = 0F;
            this.pblDiscount.BorderRight = 0F;
            this.pblDiscount.BorderTop = 0F;
            this.pblDiscount.Controls.Add(this.txtDiscount);
            this.pblDiscount.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pblDiscount.ForeColor = System.Drawing.Color.White;
            this.pblDiscount.Image = null;
            this.pblDiscount.IsInnerBorder = false;
            this.pblDiscount.Location = new System.Drawing.Point(7, 7);
            this.pblDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pblDiscount.Name = "pblDiscount";
            this.pblDiscount.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.pblDiscount.Radius = 6;
            this.pblDiscount.ShowTextWith = 0;
            this.pblDiscount.Size = new System.Drawing.Size(263, 53);
            this.pblDiscount.TabIndex = 0;
            this.pblDiscount.TabStop = false;
            this.pblDiscount.Text = "%";
            this.pblDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDiscount
            // 
            this.txtDiscount.BackColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.txtDiscount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDiscount.ForeColor = System.Drawing.Color.White;
            this.txtDiscount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtDiscount.Location = new System.Drawing.Point(14, 11);
            this.txtDiscount.MaxLength = 10;
            this.txtDiscount.Name = "txtDiscount";
            this.txtDiscount.Size = new System.Drawing.Size(210, 28);
            this.txtDiscount.TabIndex = 0;
            this.txtDiscount.TabStop = false;
            this.txtDiscount.Text = "100";
            this.txtDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDiscount.Click += new System.EventHandler(this.txtDiscount_Click);
            this.txtDiscount.TextChanged += new System.EventHandler(this.txtDiscount_TextChanged);
            this.txtDiscount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sureEditCoupon_KeyPress);
            // 
            // pbtnZ95
            // 
            this.pbtnZ95.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ95.CheckText = null;
            this.pbtnZ95.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ95.Flag = 0;
            this.pbtnZ95.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ95.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ95.Gradualed = false;
            this.pbtnZ95.HalfFaceWidth = 0;
            this.pbtnZ95.HeadLined = false;
            this.pbtnZ95.Image = null;
            this.pbtnZ95.IsEnableColor = true;
            this.pbtnZ95.KeepMessage = null;
            this.pbtnZ95.Location = new System.Drawing.Point(7, 71);
            this.pbtnZ95.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ95.Name = "pbtnZ95";
            this.pbtnZ95.OverColor = null;
            this.pbtnZ95.Radius = 2;
            this.pbtnZ95.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ95.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ95.TabIndex = 0;
            this.pbtnZ95.TabStop = false;
            this.pbtnZ95.Tag = "95";
            this.pbtnZ95.Text = "95 折";
            this.pbtnZ95.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ90
            // 
            this.pbtnZ90.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ90.CheckText = null;
            this.pbtnZ90.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ90.Flag = 0;
            this.pbtnZ90.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ90.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ90.Gradualed = false;
            this.pbtnZ90.HalfFaceWidth = 0;
            this.pbtnZ90.HeadLined = false;
            this.pbtnZ90.Image = null;
            this.pbtnZ90.IsEnableColor = true;
            this.pbtnZ90.KeepMessage = null;
            this.pbtnZ90.Location = new System.Drawing.Point(148, 71);
            this.pbtnZ90.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ90.Name = "pbtnZ90";
            this.pbtnZ90.OverColor = null;
            this.pbtnZ90.Radius = 2;
            this.pbtnZ90.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ90.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ90.TabIndex = 1;
            this.pbtnZ90.TabStop = false;
            this.pbtnZ90.Tag = "90";
            this.pbtnZ90.Text = "9 折";
            this.pbtnZ90.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ85
            // 
            this.pbtnZ85.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ85.CheckText = null;
            this.pbtnZ85.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ85.Flag = 0;
            this.pbtnZ85.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ85.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ85.Gradualed = false;
            this.pbtnZ85.HalfFaceWidth = 0;
            this.pbtnZ85.HeadLined = false;
            this.pbtnZ85.Image = null;
            this.pbtnZ85.IsEnableColor = true;
            this.pbtnZ85.KeepMessage = null;
            this.pbtnZ85.Location = new System.Drawing.Point(7, 116);
            this.pbtnZ85.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ85.Name = "pbtnZ85";
            this.pbtnZ85.OverColor = null;
            this.pbtnZ85.Radius = 2;
            this.pbtnZ85.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ85.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ85.TabIndex = 0;
            this.pbtnZ85.TabStop = false;
            this.pbtnZ85.Tag = "85";
            this.pbtnZ85.Text = "85 折";
            this.pbtnZ85.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ75
            // 
            this.pbtnZ75.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ75.CheckText = null;
            this.pbtnZ75.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ75.Flag = 0;
            this.pbtnZ75.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ75.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ75.Gradualed = false;
            this.pbtnZ75.HalfFaceWidth = 0;
            this.pbtnZ75.HeadLined = false;
            this.pbtnZ75.Image = null;
            this.pbtnZ75.IsEnableColor = true;
            this.pbtnZ75.KeepMessage = null;
            this.pbtnZ75.Location = new System.Drawing.Point(7, 162);
            this.pbtnZ75.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ75.Name = "pbtnZ75";
            this.pbtnZ75.OverColor = null;
            this.pbtnZ75.Radius = 2;
            this.pbtnZ75.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ75.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ75.TabIndex = 0;
            this.pbtnZ75.TabStop = false;
            this.pbtnZ75.Tag = "75";
            this.pbtnZ75.Text = "75 折";
            this.pbtnZ75.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ60
            // 
            this.pbtnZ60.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ60.CheckText = null;
            this.pbtnZ60.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ60.Flag = 0;
            this.pbtnZ60.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ60.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ60.Gradualed = false;
            this.pbtnZ60.HalfFaceWidth = 0;
            this.pbtnZ60.HeadLined = false;
            this.pbtnZ60.Image = null;
            this.pbtnZ60.IsEnableColor = true;
            this.pbtnZ60.KeepMessage = null;
            this.pbtnZ60.Location = new System.Drawing.Point(7, 206);
            this.pbtnZ60.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ60.Name = "pbtnZ60";
            this.pbtnZ60.OverColor = null;
            this.pbtnZ60.Radius = 2;
            this.pbtnZ60.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ60.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ60.TabIndex = 0;
            this.pbtnZ60.TabStop = false;
            this.pbtnZ60.Tag = "60";
            this.pbtnZ60.Text = "6 折";
            this.pbtnZ60.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ0
            // 
            this.pbtnZ0.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ0.CheckText = null;
            this.pbtnZ0.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ0.Flag = 0;
            this.pbtnZ0.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            this.pbtnZ0.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ0.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZ0.Gradualed = false;
            this.pbtnZ0.HalfFaceWidth = 0;
            this.pbtnZ0.HeadLined = false;
            this.pbtnZ0.Image = null;
            this.pbtnZ0.IsEnableColor = true;
            this.pbtnZ0.KeepMessage = null;
            this.pbtnZ0.Location = new System.Drawing.Point(7, 251);
            this.pbtnZ0.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZ0.Name = "pbtnZ0";
            this.pbtnZ0.OverColor = null;
            this.pbtnZ0.Radius = 2;
            this.pbtnZ0.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ0.Size = new System.Drawing.Size(122, 34);
            this.pbtnZ0.TabIndex = 0;
            this.pbtnZ0.TabStop = false;
            this.pbtnZ0.Tag = "0";
            this.pbtnZ0.Text = " 免单";
            this.pbtnZ0.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnCoupon
            // 
            this.pbtnCoupon.BackColor = System.Drawing.Color.White;
            this.pbtnCoupon.BorderColor = System.Drawing.Color.DarkGray;
            this.pbtnCoupon.Bordered = false;
            this.pbtnCoupon.CheckText = null;
            this.pbtnCoupon.FirstGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnCoupon.Flag = 0;
            this.pbtnCoupon.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCoupon.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnCoupon.HalfFaceWidth = 0;
            this.pbtnCoupon.HeadLined = false;
            this.pbtnCoupon.Image = null;
            this.pbtnCoupon.IsEnableColor = true;
            this.pbtnCoupon.KeepMessage = null;
            this.pbtnCoupon.Location = new System.Drawing.Point(0, 0);
            this.pbtnCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCoupon.Name = "pbtnCoupon";
            this.pbtnCoupon.OverColor = null;
            this.pbtnCoupon.Radius = 0;
            this.pbtnCoupon.SecondGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnCoupon.Size = new System.Drawing.Size(150, 58);
            this.pbtnCoupon.TabIndex = 0;
            this.pbtnCoupon.TabStop = false;
            this.pbtnCoupon.Text = "优惠券核销";
            this.pbtnCoupon.Click += new System.EventHandler(this.pbtnCoupon_Click);
            // 
            // pbtnDiscount
            // 
            this.pbtnDiscount.Bordered = false;
            this.pbtnDiscount.CheckText = null;
            this.pbtnDiscount.FirstGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnDiscount.Flag = 0;
            this.pbtnDiscount.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnDiscount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDiscount.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnDiscount.Gradualed = false;
            this.pbtnDiscount.HalfFaceWidth = 0;
            this.pbtnDiscount.HeadLined = false;
            this.pbtnDiscount.Image = null;
            this.pbtnDiscount.IsEnableColor = true;
            this.pbtnDiscount.KeepMessage = null;
            this.pbtnDiscount.Location = new System.Drawing.Point(153, 0);
            this.pbtnDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDiscount.Name = "pbtnDiscount";
            this.pbtnDiscount.OverColor = null;
            this.pbtnDiscount.Radius = 0;
            this.pbtnDiscount.SecondGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnDiscount.Size = new System.Drawing.Size(152, 58);
            this.pbtnDiscount.TabIndex = 0;
            this.pbtnDiscount.TabStop = false;
            this.pbtnDiscount.Tag = "1356752344715408820";
            this.pbtnDiscount.Text = "整单折扣";
            this.pbtnDiscount.Click += new System.EventHandler(this.pbtnDiscount_Click);
            // 
            // pnlCoupon
            // 
            this.pnlCoupon.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlCoupon.BorderBottom = 0F;
            this.pnlCoupon.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlCoupon.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCoupon.BorderLeft = 0F;
            this.pnlCoupon.BorderRight = 0F;
            this.pnlCoupon.BorderTop = 0F;
            this.pnlCoupon.Controls.Add(this.rCoupon);
            this.pnlCoupon.Controls.Add(this.lblConsultation);
            this.pnlCoupon.Controls.Add(this.pnlCouponCode);
            this.pnlCoupon.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlCoupon.Image = null;
            this.pnlCoupon.IsInnerBorder = false;
            this.pnlCoupon.Location = new System.Drawing.Point(0, 58);
            this.pnlCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCoupon.Name = "pnlCoupon";
            this.pnlCoupon.ShowTextWith = 0;
            this.pnlCoupon.Size = new System.Drawing.Size(303, 310);
            this.pnlCoupon.TabIndex = 0;
            this.pnlCoupon.TabStop = false;
            this.pnlCoupon.Visible = false;
            // 
            // rCoupon
            // 
            this.rCoupon.BaseItem = null;
            this.rCoupon.BorderBottom = 0F;
            this.rCoupon.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.rCoupon.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.rCoupon.BorderLeft = 0F;
            this.rCoupon.BorderRight = 0F;
            this.rCoupon.BorderTop = 0F;
            this.rCoupon.DataSource = null;
            this.rCoupon.Image = null;
            this.rCoupon.IsInnerBorder = false;
            this.rCoupon.Location = new System.Drawing.Point(6, 70);
            this.rCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rCoupon.Name = "rCoupon";
            this.rCoupon.PageSize = 10;
            this.rCoupon.ShowTextWith = 0;
            this.rCoupon.Size = new System.Drawing.Size(290, 220);
            this.rCoupon.TabIndex = 0;
            this.rCoupon.TabStop = false;
            // 
            // lblConsultation
            // 
            this.lblConsultation.AutoSize = true;
            this.lblConsultation.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblConsultation.ForeColor = System.Drawing.Color.Red;
            this.lblConsultation.Location = new System.Drawing.Point(3, 293);
            this.lblConsultation.Name = "lblConsultation";
            this.lblConsultation.Size = new System.Drawing.Size(246, 12);
            this.lblConsultation.TabIndex = 2;
            this.lblConsultation.Text = "* 如需定制优惠券请咨询：400-000-0000";
            // 
            // pnlCouponCode
            // 
            this.pnlCouponCode.BaseColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pnlCouponCode.BorderBottom = 1F;
            this.pnlCouponCode.BorderColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pnlCouponCode.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCouponCode.BorderLeft = 1F;
            this.pnlCouponCode.BorderRight = 1F;
            this.pnlCouponCode.BorderTop = 1F;
            this.pnlCouponCode.Controls.Add(this.metroPanel1);
            this.pnlCouponCode.Controls.Add(this.txtCouponCode);
            this.pnlCouponCode.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlCouponCode.ForeColor = System.Drawing.Color.White;
            this.pnlCouponCode.Image = null;
            this.pnlCouponCode.IsInnerBorder = false;
            this.pnlCouponCode.Location = new System.Drawing.Point(19, 13);
            this.pnlCouponCode.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCouponCode.Name = "pnlCouponCode";
            this.pnlCouponCode.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.pnlCouponCode.Radius = 6;
            this.pnlCouponCode.ShowTextWith = 0;
            this.pnlCouponCode.Size = new System.Drawing.Size(263, 53);
            this.pnlCouponCode.TabIndex = 0;
            this.pnlCouponCode.TabStop = false;
            // 
            // txtCouponCode
            // 
            this.txtCouponCode.BackColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.txtCouponCode.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCouponCode.DisablePaste = false;
            this.txtCouponCode.Flag = ((long)(0));
            this.txtCouponCode.ForeColor = System.Drawing.Color.White;
            this.txtCouponCode.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtCouponCode.Location = new System.Drawing.Point(5, 13);
            this.txtCouponCode.MaxLength = 30;
            this.txtCouponCode.Name = "txtCouponCode";
            this.txtCouponCode.Size = new System.Drawing.Size(252, 28);
            this.txtCouponCode.TabIndex = 0;
            this.txtCouponCode.TabStop = false;
            this.txtCouponCode.WaterColor = System.Drawing.Color.FromArgb(181, 219, 148);
            this.txtCouponCode.WaterText = "扫描或输入优惠券号";
            this.txtCouponCode.Click += new System.EventHandler(this.txtCouponCode_Click);
            // 
            // pbtnRemark
            // 
            this.pbtnRemark.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnRemark.CheckText = null;
            this.pbtnRemark.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnRemark.Flag = 0;
            this.pbtnRemark.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRemark.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnRemark.GeneralColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnRemark.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnRemark.HalfFaceWidth = 0;
            this.pbtnRemark.HeadLined = false;
            this.pbtnRemark.Image = null;
            this.pbtnRemark.IsEnableColor = true;
            this.pbtnRemark.KeepMessage = null;
            this.pbtnRemark.Location = new System.Drawing.Point(0, 117);
            this.pbtnRemark.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRemark.Name = "pbtnRemark";
            this.pbtnRemark.OverColor = null;
            this.pbtnRemark.Radius = 2;
            this.pbtnRemark.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnRemark.Size = new System.Drawing.Size(40, 60);
            this.pbtnRemark.TabIndex = 0;
            this.pbtnRemark.TabStop = false;
            this.pbtnRemark.Tag = "";
            this.pbtnRemark.Text = "备注";
            this.pbtnRemark.TextDirection = PosBar.TextDirections.Up;
            this.pbtnRemark.Click += new System.EventHandler(this.pbtnRemark_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.BaseColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.pnlContent.BorderBottom = 0F;
            this.pnlContent.BorderColor = System.Drawing.Color.FromArgb(254, 251, 247);
            this.pnlContent.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlContent.BorderLeft = 0F;
            this.pnlContent.BorderRight = 0F;
            this.pnlContent.BorderTop = 0F;
            this.pnlContent.Controls.Add(btnMore);
            this.pnlContent.Controls.Add(this.lblBalance);
            this.pnlContent.Controls.Add(this.cPayment1);
            this.pnlContent.Controls.Add(this.pnlPaymentContainer);
            this.pnlContent.Controls.Add(this.rApplyCustomerPoint);
            this.pnlContent.Controls.Add(this.cPayment2);
            this.pnlContent.Controls.Add(this.cTotalAmount);
            this.pnlContent.Controls.Add(this.pbtnPaymentType);
            this.pnlContent.Controls.Add(this.cKeepChange);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new System.Drawing.Point(139, 20);
            this.pnlContent.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = 0;
            this.pnlContent.Size = new System.Drawing.Size(743, 346);
            this.pnlContent.TabIndex = 0;
            this.pnlContent.TabStop = false;
            // 
            // lblBalance
            // 
            this.lblBalance.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblBalance.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.lblBalance.Location = new System.Drawing.Point(252, 321);
            this.lblBalance.Name = "lblBalance";
            this.lblBalance.Size = new System.Drawing.Size(331, 22);
            this.lblBalance.TabIndex = 4;
            this.lblBalance.Text = "当前余额：¥0.00 消费后余额：¥0.00";
            this.lblBalance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblBalance.Visible = false;
            // 
            // cPayment1
            // 
            this.cPayment1.BorderBottom = 1F;
            this.cPayment1.BorderColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.cPayment1.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cPayment1.BorderLeft = 1F;
            this.cPayment1.BorderRight = 1F;
            this.cPayment1.BorderTop = 1F;
            this.cPayment1.Controls.Add(this.txtPayment1);
            this.cPayment1.Flag = 0;
            this.cPayment1.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cPayment1.ForeColor = System.Drawing.Color.White;
            this.cPayment1.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(203, 99, 110));
            this.cPayment1.HalfFaceWidth = 106;
            this.cPayment1.Image = null;
            this.cPayment1.IsInnerBorder = false;
            this.cPayment1.Location = new System.Drawing.Point(3, 108);
            this.cPayment1.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cPayment1.Name = "cPayment1";
            this.cPayment1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cPayment1.Radius = 2;
            this.cPayment1.ShowTextWith = 0;
            this.cPayment1.Size = new System.Drawing.Size(580, 95);
            this.cPayment1.TabIndex = 0;
            this.cPayment1.TabStop = false;
            this.cPayment1.Text = "收款：";
            this.cPayment1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cPayment1.Click += new System.EventHandler(this.cPayment1_Click);
            // 
            // txtPayment1
            // 
            this.txtPayment1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPayment1.BackColor = System.Drawing.Color.White;
            this.txtPayment1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPayment1.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtPayment1.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.txtPayment1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPayment1.Location = new System.Drawing.Point(138, 30);
            this.txtPayment1.MaxLength = 8;
            this.txtPayment1.Name = "txtPayment1";
            this.txtPayment1.Size = new System.Drawing.Size(426, 30);
            this.txtPayment1.TabIndex = 0;
            this.txtPayment1.Text = "0";
            this.txtPayment1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPayment1.Click += new System.EventHandler(this.txtPayment1_Click);
            this.txtPayment1.TextChanged += new System.EventHandler(this.txtPayment1_TextChanged);
            this.txtPayment1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPayment1_KeyPress);
            // 
            // pnlPaymentContainer
            // 
            this.pnlPaymentContainer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPaymentContainer.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlPaymentContainer.BorderBottom = 0F;
            this.pnlPaymentContainer.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pnlPaymentContainer.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlPaymentContainer.BorderLeft = 0F;
            this.pnlPaymentContainer.BorderRight = 0F;
            this.pnlPaymentContainer.BorderTop = 0F;
            this.pnlPaymentContainer.Controls.Add(this.pnlPayment);
            this.pnlPaymentContainer.Image = null;
            this.pnlPaymentContainer.IsInnerBorder = false;
            this.pnlPaymentContainer.Location = new System.Drawing.Point(590, 3);
            this.pnlPaymentContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlPaymentContainer.Name = "pnlPaymentContainer";
            this.pnlPaymentContainer.ShowTextWith = 0;
            this.pnlPaymentContainer.Size = new System.Drawing.Size(150, 305);
            this.pnlPaymentContainer.TabIndex = 0;
            this.pnlPaymentContainer.TabStop = false;
            // 
            // pnlPayment
            // 
            this.pnlPayment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPayment.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlPayment.BorderBottom = 0F;
            this.pnlPayment.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pnlPayment.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlPayment.BorderLeft = 0F;
            this.pnlPayment.BorderRight = 0F;
            this.pnlPayment.BorderTop = 0F;
            this.pnlPayment.Image = null;
            this.pnlPayment.IsInnerBorder = false;
            this.pnlPayment.Location = new System.Drawing.Point(0, 0);
            this.pnlPayment.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlPayment.Name = "pnlPayment";
            this.pnlPayment.ShowTextWith = 0;
            this.pnlPayment.Size = new System.Drawing.Size(150, 305);
            this.pnlPayment.TabIndex = 0;
            this.pnlPayment.TabStop = false;
            // 
            // rApplyCustomerPoint
            // 
            this.rApplyCustomerPoint.BaseItem = null;
            this.rApplyCustomerPoint.BorderBottom = 1F;
            this.rApplyCustomerPoint.BorderColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.rApplyCustomerPoint.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.rApplyCustomerPoint.BorderLeft = 1F;
            this.rApplyCustomerPoint.BorderRight = 1F;
            this.rApplyCustomerPoint.BorderTop = 1F;
            this.rApplyCustomerPoint.Controls.Add(this.riCheckbox);
            this.rApplyCustomerPoint.DataSource = null;
            this.rApplyCustomerPoint.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.rApplyCustomerPoint.ForeColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.rApplyCustomerPoint.Image = null;
            this.rApplyCustomerPoint.IsInnerBorder = false;
            this.rApplyCustomerPoint.Location = new System.Drawing.Point(3, 314);
            this.rApplyCustomerPoint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rApplyCustomerPoint.Name = "rApplyCustomerPoint";
            this.rApplyCustomerPoint.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.rApplyCustomerPoint.Radius = 6;
            this.rApplyCustomerPoint.ShowTextWith = 0;
            this.rApplyCustomerPoint.Size = new System.Drawing.Size(166, 32);
            this.rApplyCustomerPoint.TabIndex = 0;
            this.rApplyCustomerPoint.TabStop = false;
            this.rApplyCustomerPoint.Text = "5000积分抵扣500元";
            this.rApplyCustomerPoint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.rApplyCustomerPoint.Visible = false;
            this.rApplyCustomerPoint.Click += new System.EventHandler(this.rApplyCustomerPoint_Click);
            // 
            // riCheckbox
            // 
            this.riCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.riCheckbox.BorderBottom = 0F;
            this.riCheckbox.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.riCheckbox.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.riCheckbox.BorderLeft = 0F;
            this.riCheckbox.BorderRight = 0F;
            this.riCheckbox.BorderTop = 0F;
            this.riCheckbox.Flag = 0;
            this.riCheckbox.Image = global::PosTouch.Properties.Resources.tunchecked;
            this.riCheckbox.IsInnerBorder = false;
            this.riCheckbox.Location = new System.Drawing.Point(136, 1);
            this.riCheckbox.Lx = 0;
            this.riCheckbox.Ly = 0;
            this.riCheckbox.MaxImageSize = new System.Drawing.Point(16, 16);
            this.riCheckbox.Name = "riCheckbox";
            this.riCheckbox.ShowTextWith = 0;
            this.riCheckbox.Size = new System.Drawing.Size(28, 30);
            this.riCheckbox.TabIndex = 0;
            this.riCheckbox.TabStop = false;
            this.riCheckbox.Click += new System.EventHandler(this.riCheckbox_Click);
            // 
            // cPayment2
            // 
            this.cPayment2.BorderBottom = 1F;
            this.cPayment2.BorderColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.cPayment2.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cPayment2.BorderLeft = 1F;
            this.cPayment2.BorderRight = 1F;
            this.cPayment2.BorderTop = 1F;
            this.cPayment2.Controls.Add(this.txtPayment2);
            this.cPayment2.Flag = 0;
            this.cPayment2.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cPayment2.ForeColor = System.Drawing.Color.White;
            this.cPayment2.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(203, 99, 110));
            this.cPayment2.HalfFaceWidth = 106;
            this.cPayment2.Image = null;
            this.cPayment2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cPayment2.ImageOffset = 10;
            this.cPayment2.IsInnerBorder = false;
            this.cPayment2.Location = new System.Drawing.Point(298, 108);
            this.cPayment2.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cPayment2.Name = "cPayment2";
            this.cPayment2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cPayment2.Radius = 2;
            this.cPayment2.ShowTextWith = 0;
            this.cPayment2.Size = new System.Drawing.Size(285, 95);
            this.cPayment2.TabIndex = 0;
            this.cPayment2.TabStop = false;
            this.cPayment2.Text = "收款：¥";
            this.cPayment2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cPayment2.Visible = false;
            this.cPayment2.Click += new System.EventHandler(this.cPayment2_Click);
            // 
            // txtPayment2
            // 
            this.txtPayment2.BackColor = System.Drawing.Color.White;
            this.txtPayment2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPayment2.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.txtPayment2.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPayment2.Location = new System.Drawing.Point(138, 30);
            this.txtPayment2.MaxLength = 8;
            this.txtPayment2.Name = "txtPayment2";
            this.txtPayment2.Size = new System.Drawing.Size(131, 30);
            this.txtPayment2.TabIndex = 1;
            this.txtPayment2.Text = "0";
            this.txtPayment2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPayment2.Click += new System.EventHandler(this.txtPayment2_Click);
            this.txtPayment2.TextChanged += new System.EventHandler(this.txtPayment2_TextChanged);
            // 
            // cTotalAmount
            // 
            this.cTotalAmount.BorderBottom = 1F;
            this.cTotalAmount.BorderColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.cTotalAmount.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cTotalAmount.BorderLeft = 1F;
            this.cTotalAmount.BorderRight = 1F;
            this.cTotalAmount.BorderTop = 1F;
            this.cTotalAmount.Controls.Add(this.lblPassProductMoney);
            this.cTotalAmount.Controls.Add(this.txtTotalAmount);
            this.cTotalAmount.Flag = 0;
            this.cTotalAmount.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTotalAmount.ForeColor = System.Drawing.Color.White;
            this.cTotalAmount.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cTotalAmount.HalfFaceWidth = 106;
            this.cTotalAmount.Image = global::PosTouch.Properties.Resources.pen;
            this.cTotalAmount.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cTotalAmount.ImageOffset = 10;
            this.cTotalAmount.IsInnerBorder = false;
            this.cTotalAmount.Location = new System.Drawing.Point(3, 3);
            this.cTotalAmount.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cTotalAmount.Name = "cTotalAmount";
            this.cTotalAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cTotalAmount.Radius = 2;
            this.cTotalAmount.ShowTextWith = 0;
            this.cTotalAmount.Size = new System.Drawing.Size(580, 95);
            this.cTotalAmount.TabIndex = 0;
            this.cTotalAmount.TabStop = false;
            this.cTotalAmount.Text = "总额：";
            this.cTotalAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cTotalAmount.Click += new System.EventHandler(this.pnlTotalAmount_Click);
            // 
            // lblPassProductMoney
            // 
            this.lblPassProductMoney.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPassProductMoney.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblPassProductMoney.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.lblPassProductMoney.Location = new System.Drawing.Point(372, 66);
            this.lblPassProductMoney.Name = "lblPassProductMoney";
            this.lblPassProductMoney.Size = new System.Drawing.Size(200, 22);
            this.lblPassProductMoney.TabIndex = 0;
            this.lblPassProductMoney.Text = "(次卡消费：¥0)";
            this.lblPassProductMoney.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPassProductMoney.Visible = false;
            // 
            // txtTotalAmount
            // 
            this.txtTotalAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTotalAmount.BackColor = System.Drawing.Color.White;
            this.txtTotalAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTotalAmount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtTotalAmount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtTotalAmount.Location = new System.Drawing.Point(138, 31);
            this.txtTotalAmount.MaxLength = 8;
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.Size = new System.Drawing.Size(405, 30);
            this.txtTotalAmount.TabIndex = 2;
            this.txtTotalAmount.Tag = "1356752337446494220";
            this.txtTotalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalAmount.Click += new System.EventHandler(this.pnlTotalAmount_Click);
            this.txtTotalAmount.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtPayment_MouseClick);
            this.txtTotalAmount.ReadOnlyChanged += new System.EventHandler(this.txtTotalAmount_ReadOnlyChanged);
            this.txtTotalAmount.TextChanged += new System.EventHandler(this.txtTotalAmount_TextChanged);
            // 
            // pbtnPaymentType
            // 
            this.pbtnPaymentType.CheckText = " ";
            this.pbtnPaymentType.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnPaymentType.Flag = 0;
            this.pbtnPaymentType.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnPaymentType.ForeColor = System.Drawing.Color.White;
            this.pbtnPaymentType.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            this.pbtnPaymentType.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnPaymentType.Gradualed = false;
            this.pbtnPaymentType.HalfFaceWidth = 0;
            this.pbtnPaymentType.HeadLined = false;
            this.pbtnPaymentType.Image = null;
            this.pbtnPaymentType.IsEnableColor = true;
            this.pbtnPaymentType.KeepMessage = null;
            this.pbtnPaymentType.Location = new System.Drawing.Point(590, 314);
            this.pbtnPaymentType.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnPaymentType.Name = "pbtnPaymentType";
            this.pbtnPaymentType.OverColor = null;
            this.pbtnPaymentType.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.pbtnPaymentType.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnPaymentType.Size = new System.Drawing.Size(70, 30);
            this.pbtnPaymentType.TabIndex = 0;
            this.pbtnPaymentType.TabStop = false;
            this.pbtnPaymentType.Text = "组合  ";
            this.pbtnPaymentType.Click += new System.EventHandler(this.pbtnPaymentType_Click);
            // 
            // cKeepChange
            // 
            this.cKeepChange.BorderBottom = 1F;
            this.cKeepChange.BorderColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.cKeepChange.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cKeepChange.BorderLeft = 1F;
            this.cKeepChange.BorderRight = 1F;
            this.cKeepChange.BorderTop = 1F;
            this.cKeepChange.Controls.Add(this.lblDumpMoney);
            this.cKeepChange.Controls.Add(this.lblKeepChange);
            this.cKeepChange.Flag = 0;
            this.cKeepChange.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cKeepChange.ForeColor = System.Drawing.Color.White;
            this.cKeepChange.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cKeepChange.HalfFaceWidth = 106;
            this.cKeepChange.Image = null;
            this.cKeepChange.IsInnerBorder = false;
            this.cKeepChange.Location = new System.Drawing.Point(3, 213);
            this.cKeepChange.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cKeepChange.Name = "cKeepChange";
            this.cKeepChange.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cKeepChange.Radius = 2;
            this.cKeepChange.ShowTextWith = 0;
            this.cKeepChange.Size = new System.Drawing.Size(580, 95);
            this.cKeepChange.TabIndex = 0;
            this.cKeepChange.TabStop = false;
            this.cKeepChange.Text = "找零：";
            this.cKeepChange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDumpMoney
            // 
            this.lblDumpMoney.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDumpMoney.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblDumpMoney.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.lblDumpMoney.Location = new System.Drawing.Point(372, 64);
            this.lblDumpMoney.Name = "lblDumpMoney";
            this.lblDumpMoney.Size = new System.Drawing.Size(200, 22);
            this.lblDumpMoney.TabIndex = 3;
            this.lblDumpMoney.Text = "(转存金额：¥0)";
            this.lblDumpMoney.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblDumpMoney.Visible = false;
            // 
            // lblKeepChange
            // 
            this.lblKeepChange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepChange.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblKeepChange.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
            this.lblKeepChange.Location = new System.Drawing.Point(138, 30);
            this.lblKeepChange.Name = "lblKeepChange";
            this.lblKeepChange.Size = new System.Drawing.Size(434, 34);
            this.lblKeepChange.TabIndex = 0;
            this.lblKeepChange.Text = "0";
            this.lblKeepChange.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlKeyboard
            // 
            this.pnlKeyboard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlKeyboard.BackColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pnlKeyboard.BaseColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.pnlKeyboard.BorderBottom = 2F;
            this.pnlKeyboard.BorderColor = System.Drawing.Color.FromArgb(0, 153, 204);
            this.pnlKeyboard.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlKeyboard.BorderLeft = 0F;
            this.pnlKeyboard.BorderRight = 0F;
            this.pnlKeyboard.BorderTop = 5F;
            this.pnlKeyboard.Controls.Add(this.pnlKeys);
            this.pnlKeyboard.Controls.Add(this.elementHost1);
            this.pnlKeyboard.Image = null;
            this.pnlKeyboard.IsInnerBorder = false;
            this.pnlKeyboard.Location = new System.Drawing.Point(0, 372);
            this.pnlKeyboard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlKeyboard.Name = "pnlKeyboard";
            this.pnlKeyboard.ShowTextWith = 0;
            this.pnlKeyboard.Size = new System.Drawing.Size(1023, 294);
            this.pnlKeyboard.TabIndex = 0;
            this.pnlKeyboard.TabStop = false;
            // 
            // elementHost1
            // 
            this.elementHost1.BackColor = System.Drawing.Color.Transparent;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Left;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(96, 294);
            this.elementHost1.TabIndex = 21;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.adPromotionView1;
            // 
            // pnlKeys
            // 
            this.pnlKeys.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlKeys.BorderBottom = 0F;
            this.pnlKeys.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pnlKeys.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlKeys.BorderLeft = 0F;
            this.pnlKeys.BorderRight = 0F;
            this.pnlKeys.BorderTop = 0F;
            this.pnlKeys.Controls.Add(this.pbtnSure);
            this.pnlKeys.Controls.Add(this.pbtnComplete);
            this.pnlKeys.Controls.Add(this.pbtnOne);
            this.pnlKeys.Controls.Add(this.pbtnTwo);
            this.pnlKeys.Controls.Add(this.pbtnBackspace);
            this.pnlKeys.Controls.Add(this.pbtnFour);
            this.pnlKeys.Controls.Add(this.pbtnThreeHundred);
            this.pnlKeys.Controls.Add(this.pbtnFive);
            this.pnlKeys.Controls.Add(this.pbtnTwoHundred);
            this.pnlKeys.Controls.Add(this.pbtnSeven);
            this.pnlKeys.Controls.Add(this.pbtnHundred);
            this.pnlKeys.Controls.Add(this.pbtnThree);
            this.pnlKeys.Controls.Add(this.pbtnFifty);
            this.pnlKeys.Controls.Add(this.pbtnZero);
            this.pnlKeys.Controls.Add(this.pbtnDecimalPoint);
            this.pnlKeys.Controls.Add(this.pbtnEight);
            this.pnlKeys.Controls.Add(this.pbtnNine);
            this.pnlKeys.Controls.Add(this.pbtnZeroZero);
            this.pnlKeys.Controls.Add(this.pbtnSix);
            this.pnlKeys.Image = null;
            this.pnlKeys.IsInnerBorder = false;
            this.pnlKeys.Location = new System.Drawing.Point(139, 10);
            this.pnlKeys.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlKeys.Name = "pnlKeys";
            this.pnlKeys.ShowTextWith = 0;
            this.pnlKeys.Size = new System.Drawing.Size(743, 276);
            this.pnlKeys.TabIndex = 20;
            this.pnlKeys.TabStop = false;
            // 
            // pbtnSure
            // 
            this.pbtnSure.Bordered = false;
            this.pbtnSure.CheckText = null;
            this.pbtnSure.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnSure.Flag = 0;
            this.pbtnSure.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSure.ForeColor = System.Drawing.Color.White;
            this.pbtnSure.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnSure.HalfFaceWidth = 0;
            this.pbtnSure.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnSure.Image = null;
            this.pbtnSure.IsEnableColor = true;
            this.pbtnSure.KeepMessage = null;
            this.pbtnSure.Location = new System.Drawing.Point(602, 71);
            this.pbtnSure.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSure.Name = "pbtnSure";
            this.pbtnSure.OverColor = null;
            this.pbtnSure.Radius = 2;
            this.pbtnSure.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnSure.Size = new System.Drawing.Size(138, 202);
            this.pbtnSure.TabIndex = 0;
            this.pbtnSure.TabStop = false;
            this.pbtnSure.Text = "确认";
            this.pbtnSure.Click += new System.EventHandler(this.pbtnSure_Click);
            // 
            // pbtnComplete
            // 
            this.pbtnComplete.Bordered = false;
            this.pbtnComplete.CheckText = null;
            this.pbtnComplete.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnComplete.Flag = 0;
            this.pbtnComplete.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnComplete.ForeColor = System.Drawing.Color.White;
            this.pbtnComplete.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnComplete.HalfFaceWidth = 0;
            this.pbtnComplete.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnComplete.Image = null;
            this.pbtnComplete.IsEnableColor = true;
            this.pbtnComplete.KeepMessage = null;
            this.pbtnComplete.Location = new System.Drawing.Point(602, 71);
            this.pbtnComplete.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnComplete.Name = "pbtnComplete";
            this.pbtnComplete.OverColor = null;
            this.pbtnComplete.Radius = 2;
            this.pbtnComplete.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnComplete.Size = new System.Drawing.Size(138, 200);
            this.pbtnComplete.TabIndex = 0;
            this.pbtnComplete.TabStop = false;
            this.pbtnComplete.Text = "完成";
            this.pbtnComplete.Visible = false;
            this.pbtnComplete.Click += new System.EventHandler(this.pbtnComplete_Click);
            // 
            // pbtnOne
            // 
            this.pbtnOne.Bordered = false;
            this.pbtnOne.CheckText = null;
            this.pbtnOne.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnOne.Flag = 0;
            this.pbtnOne.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnOne.ForeColor = System.Drawing.Color.White;
            this.pbtnOne.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnOne.HalfFaceWidth = 0;
            this.pbtnOne.Image = null;
            this.pbtnOne.IsEnableColor = true;
            this.pbtnOne.KeepMessage = null;
            this.pbtnOne.Location = new System.Drawing.Point(3, 3);
            this.pbtnOne.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnOne.Name = "pbtnOne";
            this.pbtnOne.OverColor = null;
            this.pbtnOne.Radius = 2;
            this.pbtnOne.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnOne.Size = new System.Drawing.Size(141, 63);
            this.pbtnOne.TabIndex = 0;
            this.pbtnOne.TabStop = false;
            this.pbtnOne.Text = "1";
            this.pbtnOne.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnTwo
            // 
            this.pbtnTwo.Bordered = false;
            this.pbtnTwo.CheckText = null;
            this.pbtnTwo.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnTwo.Flag = 0;
            this.pbtnTwo.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTwo.ForeColor = System.Drawing.Color.White;
            this.pbtnTwo.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnTwo.HalfFaceWidth = 0;
            this.pbtnTwo.Image = null;
            this.pbtnTwo.IsEnableColor = true;
            this.pbtnTwo.KeepMessage = null;
            this.pbtnTwo.Location = new System.Drawing.Point(152, 3);
            this.pbtnTwo.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTwo.Name = "pbtnTwo";
            this.pbtnTwo.OverColor = null;
            this.pbtnTwo.Radius = 2;
            this.pbtnTwo.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnTwo.Size = new System.Drawing.Size(142, 63);
            this.pbtnTwo.TabIndex = 0;
            this.pbtnTwo.TabStop = false;
            this.pbtnTwo.Text = "2";
            this.pbtnTwo.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnBackspace
            // 
            this.pbtnBackspace.Bordered = false;
            this.pbtnBackspace.CheckText = null;
            this.pbtnBackspace.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnBackspace.Flag = 0;
            this.pbtnBackspace.ForeColor = System.Drawing.Color.White;
            this.pbtnBackspace.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnBackspace.HalfFaceWidth = 0;
            this.pbtnBackspace.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnBackspace.Image = global::PosTouch.Properties.Resources.bksp;
            this.pbtnBackspace.IsEnableColor = true;
            this.pbtnBackspace.KeepMessage = null;
            this.pbtnBackspace.Location = new System.Drawing.Point(602, 3);
            this.pbtnBackspace.MaxImageSize = new System.Drawing.Point(42, 23);
            this.pbtnBackspace.Name = "pbtnBackspace";
            this.pbtnBackspace.OverColor = null;
            this.pbtnBackspace.Radius = 2;
            this.pbtnBackspace.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnBackspace.Size = new System.Drawing.Size(138, 63);
            this.pbtnBackspace.TabIndex = 0;
            this.pbtnBackspace.TabStop = false;
            this.pbtnBackspace.Click += new System.EventHandler(this.pbtnBackspace_Click);
            // 
            // pbtnFour
            // 
            this.pbtnFour.Bordered = false;
            this.pbtnFour.CheckText = null;
            this.pbtnFour.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnFour.Flag = 0;
            this.pbtnFour.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFour.ForeColor = System.Drawing.Color.White;
            this.pbtnFour.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnFour.HalfFaceWidth = 0;
            this.pbtnFour.Image = null;
            this.pbtnFour.IsEnableColor = true;
            this.pbtnFour.KeepMessage = null;
            this.pbtnFour.Location = new System.Drawing.Point(3, 72);
            this.pbtnFour.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnFour.Name = "pbtnFour";
            this.pbtnFour.OverColor = null;
            this.pbtnFour.Radius = 2;
            this.pbtnFour.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnFour.Size = new System.Drawing.Size(141, 63);
            this.pbtnFour.TabIndex = 0;
            this.pbtnFour.TabStop = false;
            this.pbtnFour.Text = "4";
            this.pbtnFour.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnThreeHundred
            // 
            this.pbtnThreeHundred.Bordered = false;
            this.pbtnThreeHundred.CheckText = null;
            this.pbtnThreeHundred.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnThreeHundred.Flag = 0;
            this.pbtnThreeHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnThreeHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnThreeHundred.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnThreeHundred.HalfFaceWidth = 0;
            this.pbtnThreeHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnThreeHundred.Image = null;
            this.pbtnThreeHundred.IsEnableColor = true;
            this.pbtnThreeHundred.KeepMessage = null;
            this.pbtnThreeHundred.Location = new System.Drawing.Point(454, 209);
            this.pbtnThreeHundred.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnThreeHundred.Name = "pbtnThreeHundred";
            this.pbtnThreeHundred.OverColor = null;
            this.pbtnThreeHundred.Radius = 2;
            this.pbtnThreeHundred.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnThreeHundred.Size = new System.Drawing.Size(138, 63);
            this.pbtnThreeHundred.TabIndex = 0;
            this.pbtnThreeHundred.TabStop = false;
            this.pbtnThreeHundred.Text = "300";
            this.pbtnThreeHundred.Click += new System.EventHandler(this.pbtnIntactCharge_Click);
            // 
            // pbtnFive
            // 
            this.pbtnFive.Bordered = false;
            this.pbtnFive.CheckText = null;
            this.pbtnFive.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnFive.Flag = 0;
            this.pbtnFive.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFive.ForeColor = System.Drawing.Color.White;
            this.pbtnFive.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnFive.HalfFaceWidth = 0;
            this.pbtnFive.Image = null;
            this.pbtnFive.IsEnableColor = true;
            this.pbtnFive.KeepMessage = null;
            this.pbtnFive.Location = new System.Drawing.Point(152, 72);
            this.pbtnFive.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnFive.Name = "pbtnFive";
            this.pbtnFive.OverColor = null;
            this.pbtnFive.Radius = 2;
            this.pbtnFive.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnFive.Size = new System.Drawing.Size(142, 63);
            this.pbtnFive.TabIndex = 0;
            this.pbtnFive.TabStop = false;
            this.pbtnFive.Text = "5";
            this.pbtnFive.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnTwoHundred
            // 
            this.pbtnTwoHundred.Bordered = false;
            this.pbtnTwoHundred.CheckText = null;
            this.pbtnTwoHundred.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnTwoHundred.Flag = 0;
            this.pbtnTwoHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTwoHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnTwoHundred.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnTwoHundred.HalfFaceWidth = 0;
            this.pbtnTwoHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnTwoHundred.Image = null;
            this.pbtnTwoHundred.IsEnableColor = true;
            this.pbtnTwoHundred.KeepMessage = null;
            this.pbtnTwoHundred.Location = new System.Drawing.Point(454, 140);
            this.pbtnTwoHundred.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTwoHundred.Name = "pbtnTwoHundred";
            this.pbtnTwoHundred.OverColor = null;
            this.pbtnTwoHundred.Radius = 2;
            this.pbtnTwoHundred.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnTwoHundred.Size = new System.Drawing.Size(138, 63);
            this.pbtnTwoHundred.TabIndex = 0;
            this.pbtnTwoHundred.TabStop = false;
            this.pbtnTwoHundred.Text = "200";
            this.pbtnTwoHundred.Click += new System.EventHandler(this.pbtnIntactCharge_Click);
            // 
            // pbtnSeven
            // 
            this.pbtnSeven.Bordered = false;
            this.pbtnSeven.CheckText = null;
            this.pbtnSeven.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnSeven.Flag = 0;
            this.pbtnSeven.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSeven.ForeColor = System.Drawing.Color.White;
            this.pbtnSeven.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnSeven.HalfFaceWidth = 0;
            this.pbtnSeven.Image = null;
            this.pbtnSeven.IsEnableColor = true;
            this.pbtnSeven.KeepMessage = null;
            this.pbtnSeven.Location = new System.Drawing.Point(3, 141);
            this.pbtnSeven.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSeven.Name = "pbtnSeven";
            this.pbtnSeven.OverColor = null;
            this.pbtnSeven.Radius = 2;
            this.pbtnSeven.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnSeven.Size = new System.Drawing.Size(141, 63);
            this.pbtnSeven.TabIndex = 0;
            this.pbtnSeven.TabStop = false;
            this.pbtnSeven.Text = "7";
            this.pbtnSeven.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnHundred
            // 
            this.pbtnHundred.Bordered = false;
            this.pbtnHundred.CheckText = null;
            this.pbtnHundred.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnHundred.Flag = 0;
            this.pbtnHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnHundred.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnHundred.HalfFaceWidth = 0;
            this.pbtnHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnHundred.Image = null;
            this.pbtnHundred.IsEnableColor = true;
            this.pbtnHundred.KeepMessage = null;
            this.pbtnHundred.Location = new System.Drawing.Point(454, 71);
            this.pbtnHundred.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnHundred.Name = "pbtnHundred";
            this.pbtnHundred.OverColor = null;
            this.pbtnHundred.Radius = 2;
            this.pbtnHundred.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnHundred.Size = new System.Drawing.Size(138, 63);
            this.pbtnHundred.TabIndex = 0;
            this.pbtnHundred.TabStop = false;
            this.pbtnHundred.Text = "100";
            this.pbtnHundred.Click += new System.EventHandler(this.pbtnIntactCharge_Click);
            // 
            // pbtnThree
            // 
            this.pbtnThree.Bordered = false;
            this.pbtnThree.CheckText = null;
            this.pbtnThree.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnThree.Flag = 0;
            this.pbtnThree.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnThree.ForeColor = System.Drawing.Color.White;
            this.pbtnThree.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnThree.HalfFaceWidth = 0;
            this.pbtnThree.Image = null;
            this.pbtnThree.IsEnableColor = true;
            this.pbtnThree.KeepMessage = null;
            this.pbtnThree.Location = new System.Drawing.Point(303, 3);
            this.pbtnThree.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnThree.Name = "pbtnThree";
            this.pbtnThree.OverColor = null;
            this.pbtnThree.Radius = 2;
            this.pbtnThree.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnThree.Size = new System.Drawing.Size(142, 63);
            this.pbtnThree.TabIndex = 0;
            this.pbtnThree.TabStop = false;
            this.pbtnThree.Text = "3";
            this.pbtnThree.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnFifty
            // 
            this.pbtnFifty.Bordered = false;
            this.pbtnFifty.CheckText = null;
            this.pbtnFifty.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnFifty.Flag = 0;
            this.pbtnFifty.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFifty.ForeColor = System.Drawing.Color.White;
            this.pbtnFifty.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnFifty.HalfFaceWidth = 0;
            this.pbtnFifty.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnFifty.Image = null;
            this.pbtnFifty.IsEnableColor = true;
            this.pbtnFifty.KeepMessage = null;
            this.pbtnFifty.Location = new System.Drawing.Point(454, 2);
            this.pbtnFifty.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnFifty.Name = "pbtnFifty";
            this.pbtnFifty.OverColor = null;
            this.pbtnFifty.Radius = 2;
            this.pbtnFifty.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnFifty.Size = new System.Drawing.Size(138, 63);
            this.pbtnFifty.TabIndex = 0;
            this.pbtnFifty.TabStop = false;
            this.pbtnFifty.Text = "50";
            this.pbtnFifty.Click += new System.EventHandler(this.pbtnIntactCharge_Click);
            // 
            // pbtnZero
            // 
            this.pbtnZero.Bordered = false;
            this.pbtnZero.CheckText = null;
            this.pbtnZero.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnZero.Flag = 0;
            this.pbtnZero.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZero.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZero.HalfFaceWidth = 0;
            this.pbtnZero.Image = null;
            this.pbtnZero.IsEnableColor = true;
            this.pbtnZero.KeepMessage = null;
            this.pbtnZero.Location = new System.Drawing.Point(3, 210);
            this.pbtnZero.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZero.Name = "pbtnZero";
            this.pbtnZero.OverColor = null;
            this.pbtnZero.Radius = 2;
            this.pbtnZero.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnZero.Size = new System.Drawing.Size(141, 63);
            this.pbtnZero.TabIndex = 0;
            this.pbtnZero.TabStop = false;
            this.pbtnZero.Text = "0";
            this.pbtnZero.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnDecimalPoint
            // 
            this.pbtnDecimalPoint.Bordered = false;
            this.pbtnDecimalPoint.CheckText = null;
            this.pbtnDecimalPoint.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnDecimalPoint.Flag = 0;
            this.pbtnDecimalPoint.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnDecimalPoint.ForeColor = System.Drawing.Color.White;
            this.pbtnDecimalPoint.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnDecimalPoint.HalfFaceWidth = 0;
            this.pbtnDecimalPoint.Image = null;
            this.pbtnDecimalPoint.IsEnableColor = true;
            this.pbtnDecimalPoint.KeepMessage = null;
            this.pbtnDecimalPoint.Location = new System.Drawing.Point(303, 210);
            this.pbtnDecimalPoint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDecimalPoint.Name = "pbtnDecimalPoint";
            this.pbtnDecimalPoint.OverColor = null;
            this.pbtnDecimalPoint.Radius = 2;
            this.pbtnDecimalPoint.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnDecimalPoint.Size = new System.Drawing.Size(142, 63);
            this.pbtnDecimalPoint.TabIndex = 0;
            this.pbtnDecimalPoint.TabStop = false;
            this.pbtnDecimalPoint.Text = ".";
            this.pbtnDecimalPoint.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnEight
            // 
            this.pbtnEight.Bordered = false;
            this.pbtnEight.CheckText = null;
            this.pbtnEight.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnEight.Flag = 0;
            this.pbtnEight.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnEight.ForeColor = System.Drawing.Color.White;
            this.pbtnEight.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnEight.HalfFaceWidth = 0;
            this.pbtnEight.Image = null;
            this.pbtnEight.IsEnableColor = true;
            this.pbtnEight.KeepMessage = null;
            this.pbtnEight.Location = new System.Drawing.Point(152, 141);
            this.pbtnEight.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnEight.Name = "pbtnEight";
            this.pbtnEight.OverColor = null;
            this.pbtnEight.Radius = 2;
            this.pbtnEight.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnEight.Size = new System.Drawing.Size(142, 63);
            this.pbtnEight.TabIndex = 0;
            this.pbtnEight.TabStop = false;
            this.pbtnEight.Text = "8";
            this.pbtnEight.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnNine
            // 
            this.pbtnNine.Bordered = false;
            this.pbtnNine.CheckText = null;
            this.pbtnNine.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnNine.Flag = 0;
            this.pbtnNine.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnNine.ForeColor = System.Drawing.Color.White;
            this.pbtnNine.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnNine.HalfFaceWidth = 0;
            this.pbtnNine.Image = null;
            this.pbtnNine.IsEnableColor = true;
            this.pbtnNine.KeepMessage = null;
            this.pbtnNine.Location = new System.Drawing.Point(303, 141);
            this.pbtnNine.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnNine.Name = "pbtnNine";
            this.pbtnNine.OverColor = null;
            this.pbtnNine.Radius = 2;
            this.pbtnNine.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnNine.Size = new System.Drawing.Size(142, 63);
            this.pbtnNine.TabIndex = 0;
            this.pbtnNine.TabStop = false;
            this.pbtnNine.Text = "9";
            this.pbtnNine.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnZeroZero
            // 
            this.pbtnZeroZero.Bordered = false;
            this.pbtnZeroZero.CheckText = null;
            this.pbtnZeroZero.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnZeroZero.Flag = 0;
            this.pbtnZeroZero.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnZeroZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZeroZero.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnZeroZero.HalfFaceWidth = 0;
            this.pbtnZeroZero.Image = null;
            this.pbtnZeroZero.IsEnableColor = true;
            this.pbtnZeroZero.KeepMessage = null;
            this.pbtnZeroZero.Location = new System.Drawing.Point(152, 210);
            this.pbtnZeroZero.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnZeroZero.Name = "pbtnZeroZero";
            this.pbtnZeroZero.OverColor = null;
            this.pbtnZeroZero.Radius = 2;
            this.pbtnZeroZero.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnZeroZero.Size = new System.Drawing.Size(142, 63);
            this.pbtnZeroZero.TabIndex = 0;
            this.pbtnZeroZero.TabStop = false;
            this.pbtnZeroZero.Text = "00";
            this.pbtnZeroZero.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pbtnSix
            // 
            this.pbtnSix.Bordered = false;
            this.pbtnSix.CheckText = null;
            this.pbtnSix.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnSix.Flag = 0;
            this.pbtnSix.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSix.ForeColor = System.Drawing.Color.White;
            this.pbtnSix.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnSix.HalfFaceWidth = 0;
            this.pbtnSix.Image = null;
            this.pbtnSix.IsEnableColor = true;
            this.pbtnSix.KeepMessage = null;
            this.pbtnSix.Location = new System.Drawing.Point(303, 72);
            this.pbtnSix.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSix.Name = "pbtnSix";
            this.pbtnSix.OverColor = null;
            this.pbtnSix.Radius = 2;
            this.pbtnSix.SecondGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnSix.Size = new System.Drawing.Size(142, 63);
            this.pbtnSix.TabIndex = 0;
            this.pbtnSix.TabStop = false;
            this.pbtnSix.Text = "6";
            this.pbtnSix.Click += new System.EventHandler(this.pbtnCharge_Click);
            // 
            // pMore
            // 
            this.pMore.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pMore.BaseColor = System.Drawing.SystemColors.Control;
            this.pMore.BorderBottom = 2F;
            this.pMore.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pMore.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pMore.BorderLeft = 2F;
            this.pMore.BorderRight = 2F;
            this.pMore.BorderTop = 2F;
            this.pMore.Image = null;
            this.pMore.IsInnerBorder = false;
            this.pMore.Location = new System.Drawing.Point(371, 0);
            this.pMore.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pMore.Name = "pMore";
            this.pMore.ShowTextWith = 0;
            this.pMore.Size = new System.Drawing.Size(650, 325);
            this.pMore.TabIndex = 1;
            this.pMore.TabStop = false;
            this.pMore.Visible = false;
            this.pMore.VisibleChanged += new System.EventHandler(this.pMore_VisibleChanged);
            // 
            // pbtnZ80
            // 
            pbtnZ80.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnZ80.CheckText = null;
            pbtnZ80.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ80.Flag = 0;
            pbtnZ80.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ80.GradualAlign = PosBar.GradualMethod.Horizontal;
            pbtnZ80.Gradualed = false;
            pbtnZ80.HalfFaceWidth = 0;
            pbtnZ80.HeadLined = false;
            pbtnZ80.Image = null;
            pbtnZ80.IsEnableColor = true;
            pbtnZ80.KeepMessage = null;
            pbtnZ80.Location = new System.Drawing.Point(148, 116);
            pbtnZ80.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnZ80.Name = "pbtnZ80";
            pbtnZ80.OverColor = null;
            pbtnZ80.Radius = 2;
            pbtnZ80.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ80.Size = new System.Drawing.Size(122, 34);
            pbtnZ80.TabIndex = 1;
            pbtnZ80.TabStop = false;
            pbtnZ80.Tag = "80";
            pbtnZ80.Text = "8 折";
            pbtnZ80.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(453, 33);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(81, 33);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "收款";
            // 
            // cGuider
            // 
            this.cGuider.BorderBottom = 1F;
            this.cGuider.BorderColor = System.Drawing.Color.White;
            this.cGuider.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cGuider.BorderLeft = 1F;
            this.cGuider.BorderRight = 1F;
            this.cGuider.BorderTop = 1F;
            this.cGuider.Controls.Add(this.txtGuider);
            this.cGuider.Flag = 0;
            this.cGuider.ForeColor = System.Drawing.Color.White;
            this.cGuider.HalfFaceColor = null;
            this.cGuider.HalfFaceWidth = 60;
            this.cGuider.Image = null;
            this.cGuider.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cGuider.ImageOffset = 10;
            this.cGuider.IsInnerBorder = false;
            this.cGuider.Location = new System.Drawing.Point(142, 31);
            this.cGuider.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cGuider.Name = "cGuider";
            this.cGuider.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.cGuider.Radius = 2;
            this.cGuider.ShowTextWith = 0;
            this.cGuider.Size = new System.Drawing.Size(61, 40);
            this.cGuider.TabIndex = 0;
            this.cGuider.TabStop = false;
            this.cGuider.Text = "导购：";
            this.cGuider.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cGuider.Click += new System.EventHandler(this.cGuider_Click);
            // 
            // txtGuider
            // 
            this.txtGuider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtGuider.BackColor = System.Drawing.Color.White;
            this.txtGuider.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtGuider.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtGuider.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtGuider.Location = new System.Drawing.Point(66, 9);
            this.txtGuider.MaxLength = 30;
            this.txtGuider.Name = "txtGuider";
            this.txtGuider.ReadOnly = true;
            this.txtGuider.Size = new System.Drawing.Size(0, 21);
            this.txtGuider.TabIndex = 0;
            this.txtGuider.TabStop = false;
            this.txtGuider.Click += new System.EventHandler(this.cGuider_Click);
            // 
            // cDeliver
            // 
            this.cDeliver.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cDeliver.BorderBottom = 1F;
            this.cDeliver.BorderColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.cDeliver.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cDeliver.BorderLeft = 1F;
            this.cDeliver.BorderRight = 1F;
            this.cDeliver.BorderTop = 1F;
            this.cDeliver.Controls.Add(this.pbtnDelivery);
            this.cDeliver.Controls.Add(this.pbtnDine);
            this.cDeliver.Controls.Add(this.pbtnTakeout);
            this.cDeliver.Flag = 0;
            this.cDeliver.HalfFaceColor = null;
            this.cDeliver.HalfFaceWidth = 0;
            this.cDeliver.Image = null;
            this.cDeliver.IsInnerBorder = false;
            this.cDeliver.Location = new System.Drawing.Point(611, 30);
            this.cDeliver.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cDeliver.Name = "cDeliver";
            this.cDeliver.Radius = 2;
            this.cDeliver.ShowTextWith = 0;
            this.cDeliver.Size = new System.Drawing.Size(184, 40);
            this.cDeliver.TabIndex = 0;
            this.cDeliver.TabStop = false;
            // 
            // pbtnDelivery
            // 
            this.pbtnDelivery.BackColor = System.Drawing.Color.White;
            this.pbtnDelivery.Bordered = false;
            this.pbtnDelivery.CheckText = null;
            this.pbtnDelivery.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDelivery.Flag = 0;
            this.pbtnDelivery.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
            this.pbtnDelivery.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnDelivery.Gradualed = false;
            this.pbtnDelivery.HalfFaceWidth = 0;
            this.pbtnDelivery.HeadLined = false;
            this.pbtnDelivery.Image = null;
            this.pbtnDelivery.IsEnableColor = true;
            this.pbtnDelivery.KeepMessage = null;
            this.pbtnDelivery.Location = new System.Drawing.Point(123, 1);
            this.pbtnDelivery.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDelivery.Name = "pbtnDelivery";
            this.pbtnDelivery.OverColor = null;
            this.pbtnDelivery.Radius = 0;
            this.pbtnDelivery.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDelivery.Size = new System.Drawing.Size(60, 38);
            this.pbtnDelivery.TabIndex = 0;
            this.pbtnDelivery.TabStop = false;
            this.pbtnDelivery.Text = "外送";
            this.pbtnDelivery.Click += new System.EventHandler(this.pbtnDelivery_Click);
            // 
            // pbtnDine
            // 
            this.pbtnDine.Bordered = false;
            this.pbtnDine.CheckText = null;
            this.pbtnDine.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDine.Flag = 0;
            this.pbtnDine.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnDine.ForeColor = System.Drawing.Color.White;
            this.pbtnDine.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnDine.HalfFaceWidth = 0;
            this.pbtnDine.HeadLined = false;
            this.pbtnDine.Image = null;
            this.pbtnDine.IsEnableColor = true;
            this.pbtnDine.KeepMessage = null;
            this.pbtnDine.Location = new System.Drawing.Point(62, 1);
            this.pbtnDine.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDine.Name = "pbtnDine";
            this.pbtnDine.OverColor = null;
            this.pbtnDine.Radius = 0;
            this.pbtnDine.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDine.Size = new System.Drawing.Size(60, 38);
            this.pbtnDine.TabIndex = 0;
            this.pbtnDine.TabStop = false;
            this.pbtnDine.Text = "堂食";
            this.pbtnDine.Click += new System.EventHandler(this.pbtnDine_Click);
            // 
            // pbtnTakeout
            // 
            this.pbtnTakeout.BackColor = System.Drawing.Color.White;
            this.pbtnTakeout.Bordered = false;
            this.pbtnTakeout.CheckText = null;
            this.pbtnTakeout.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTakeout.Flag = 0;
            this.pbtnTakeout.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
            this.pbtnTakeout.GradualAlign = PosBar.GradualMethod.Horizontal;
            this.pbtnTakeout.Gradualed = false;
            this.pbtnTakeout.HalfFaceWidth = 0;
            this.pbtnTakeout.HeadLined = false;
            this.pbtnTakeout.Image = null;
            this.pbtnTakeout.IsEnableColor = true;
            this.pbtnTakeout.KeepMessage = null;
            this.pbtnTakeout.Location = new System.Drawing.Point(1, 1);
            this.pbtnTakeout.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTakeout.Name = "pbtnTakeout";
            this.pbtnTakeout.OverColor = null;
            this.pbtnTakeout.Radius = 0;
            this.pbtnTakeout.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTakeout.Size = new System.Drawing.Size(60, 38);
            this.pbtnTakeout.TabIndex = 0;
            this.pbtnTakeout.TabStop = false;
            this.pbtnTakeout.Text = "外带";
            this.pbtnTakeout.Click += new System.EventHandler(this.pbtnTakeout_Click);
            // 
            // cLineUp
            // 
            this.cLineUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cLineUp.BorderBottom = 1F;
            this.cLineUp.BorderColor = System.Drawing.Color.White;
            this.cLineUp.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cLineUp.BorderLeft = 1F;
            this.cLineUp.BorderRight = 1F;
            this.cLineUp.BorderTop = 1F;
            this.cLineUp.Controls.Add(this.txtLineUp);
            this.cLineUp.Flag = 0;
            this.cLineUp.ForeColor = System.Drawing.Color.White;
            this.cLineUp.HalfFaceColor = null;
            this.cLineUp.HalfFaceWidth = 60;
            this.cLineUp.Image = null;
            this.cLineUp.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cLineUp.ImageOffset = 10;
            this.cLineUp.IsInnerBorder = false;
            this.cLineUp.Location = new System.Drawing.Point(808, 30);
            this.cLineUp.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cLineUp.Name = "cLineUp";
            this.cLineUp.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.cLineUp.Radius = 2;
            this.cLineUp.ShowTextWith = 0;
            this.cLineUp.Size = new System.Drawing.Size(120, 40);
            this.cLineUp.TabIndex = 0;
            this.cLineUp.TabStop = false;
            this.cLineUp.Text = "牌号：";
            this.cLineUp.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cLineUp.Click += new System.EventHandler(this.cLineUp_Click);
            this.cLineUp.DoubleClick += new System.EventHandler(this.cLineUp_DoubleClick);
            // 
            // txtLineUp
            // 
            this.txtLineUp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLineUp.BackColor = System.Drawing.Color.White;
            this.txtLineUp.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtLineUp.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtLineUp.Location = new System.Drawing.Point(66, 9);
            this.txtLineUp.MaxLength = 5;
            this.txtLineUp.Name = "txtLineUp";
            this.txtLineUp.Size = new System.Drawing.Size(47, 21);
            this.txtLineUp.TabIndex = 0;
            this.txtLineUp.TabStop = false;
            this.txtLineUp.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtLineUp_MouseClick);
            this.txtLineUp.TextChanged += new System.EventHandler(this.txtLineUp_TextChanged);
            // 
            // btnReturn
            // 
            this.btnReturn.BackColor = System.Drawing.Color.Transparent;
            this.btnReturn.ColorBase = System.Drawing.Color.FromArgb(186, 209, 240);
            this.btnReturn.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 59, 66, 76);
            this.btnReturn.ColorOn = System.Drawing.Color.Empty;
            this.btnReturn.ColorOnStroke = System.Drawing.Color.FromArgb(100, 153, 153, 153);
            this.btnReturn.ColorPress = System.Drawing.Color.FromArgb(255, 128, 0);
            this.btnReturn.ColorPressStroke = System.Drawing.Color.FromArgb(128, 64, 0);
            this.btnReturn.FadingSpeed = 0;
            this.btnReturn.Flag = 0;
            this.btnReturn.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnReturn.ForeColor = System.Drawing.Color.White;
            this.btnReturn.Image = global::PosTouch.Properties.Resources.goback;
            this.btnReturn.Location = new System.Drawing.Point(0, 0);
            this.btnReturn.MaxImageSize = new System.Drawing.Point(31, 26);
            this.btnReturn.MenuPos = new System.Drawing.Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = PosBar.ShowBase.Radio;
            this.btnReturn.Size = new System.Drawing.Size(122, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.btnReturn.Click += new System.EventHandler(this.imgbtnReturn_Click);
            // 
            // pbtnZ70
            // 
            pbtnZ70.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnZ70.CheckText = null;
            pbtnZ70.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ70.Flag = 0;
            pbtnZ70.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ70.GradualAlign = PosBar.GradualMethod.Horizontal;
            pbtnZ70.Gradualed = false;
            pbtnZ70.HalfFaceWidth = 0;
            pbtnZ70.HeadLined = false;
            pbtnZ70.Image = null;
            pbtnZ70.IsEnableColor = true;
            pbtnZ70.KeepMessage = null;
            pbtnZ70.Location = new System.Drawing.Point(148, 162);
            pbtnZ70.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnZ70.Name = "pbtnZ70";
            pbtnZ70.OverColor = null;
            pbtnZ70.Radius = 2;
            pbtnZ70.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ70.Size = new System.Drawing.Size(122, 34);
            pbtnZ70.TabIndex = 1;
            pbtnZ70.TabStop = false;
            pbtnZ70.Tag = "70";
            pbtnZ70.Text = "7 折";
            pbtnZ70.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnZ50
            // 
            pbtnZ50.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnZ50.CheckText = null;
            pbtnZ50.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ50.Flag = 0;
            pbtnZ50.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ50.GradualAlign = PosBar.GradualMethod.Horizontal;
            pbtnZ50.Gradualed = false;
            pbtnZ50.HalfFaceWidth = 0;
            pbtnZ50.HeadLined = false;
            pbtnZ50.Image = null;
            pbtnZ50.IsEnableColor = true;
            pbtnZ50.KeepMessage = null;
            pbtnZ50.Location = new System.Drawing.Point(148, 206);
            pbtnZ50.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnZ50.Name = "pbtnZ50";
            pbtnZ50.OverColor = null;
            pbtnZ50.Radius = 2;
            pbtnZ50.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ50.Size = new System.Drawing.Size(122, 34);
            pbtnZ50.TabIndex = 1;
            pbtnZ50.TabStop = false;
            pbtnZ50.Tag = "50";
            pbtnZ50.Text = "5 折";
            pbtnZ50.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // pbtnWipeZero
            // 
            pbtnWipeZero.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnWipeZero.CheckText = null;
            pbtnWipeZero.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnWipeZero.Flag = 0;
            pbtnWipeZero.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            pbtnWipeZero.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnWipeZero.GradualAlign = PosBar.GradualMethod.Horizontal;
            pbtnWipeZero.Gradualed = false;
            pbtnWipeZero.HalfFaceWidth = 0;
            pbtnWipeZero.HeadLined = false;
            pbtnWipeZero.Image = null;
            pbtnWipeZero.IsEnableColor = true;
            pbtnWipeZero.KeepMessage = null;
            pbtnWipeZero.Location = new System.Drawing.Point(148, 251);
            pbtnWipeZero.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnWipeZero.Name = "pbtnWipeZero";
            pbtnWipeZero.OverColor = null;
            pbtnWipeZero.Radius = 2;
            pbtnWipeZero.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnWipeZero.Size = new System.Drawing.Size(122, 34);
            pbtnWipeZero.TabIndex = 0;
            pbtnWipeZero.TabStop = false;
            pbtnWipeZero.Tag = "00";
            pbtnWipeZero.Text = "抹零";
            pbtnWipeZero.Click += new System.EventHandler(this.pbtnZ_Click);
            // 
            // btnMore
            // 
            btnMore.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            btnMore.CheckText = null;
            btnMore.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            btnMore.Flag = 0;
            btnMore.ForeColor = System.Drawing.Color.White;
            btnMore.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            btnMore.GradualAlign = PosBar.GradualMethod.Horizontal;
            btnMore.Gradualed = false;
            btnMore.HalfFaceWidth = 0;
            btnMore.HeadLined = false;
            btnMore.Image = null;
            btnMore.IsEnableColor = true;
            btnMore.KeepMessage = null;
            btnMore.Location = new System.Drawing.Point(663, 315);
            btnMore.MaxImageSize = new System.Drawing.Point(0, 0);
            btnMore.Name = "btnMore";
            btnMore.OverColor = null;
            btnMore.Radius = 2;
            btnMore.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            btnMore.Size = new System.Drawing.Size(79, 28);
            btnMore.TabIndex = 5;
            btnMore.TabStop = false;
            btnMore.Tag = "70";
            btnMore.Text = "更多支付";
            btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.White;
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Location = new System.Drawing.Point(210, 2);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(50, 50);
            this.metroPanel1.TabIndex = 1;
            // 
            // frmCashier
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this._btnPaymenPanelClose);
            this.Controls.Add(this.lnklblTips);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.cGuider);
            this.Controls.Add(this.cDeliver);
            this.Controls.Add(this.cLineUp);
            this.Controls.Add(this.btnReturn);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmCashier";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "收款";
            this.Activated += new System.EventHandler(this.frmCashier_Activated);
            this.Deactivate += new System.EventHandler(this.frmCashier_Deactivate);
            this.Load += new System.EventHandler(this.frmCashier_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCashier_KeyDown);
            this.pnlBody.ResumeLayout(false);
            this.pnlRemarkContainer.ResumeLayout(false);
            this.pnlRemarkContainer.PerformLayout();
            this.repeaterItem1.ResumeLayout(false);
            this.repeaterItem1.PerformLayout();
            this.pnlDiscountContainer.ResumeLayout(false);
            this.pnlDiscount.ResumeLayout(false);
            this.pblDiscount.ResumeLayout(false);
            this.pblDiscount.PerformLayout();
            this.pnlCoupon.ResumeLayout(false);
            this.pnlCoupon.PerformLayout();
            this.pnlCouponCode.ResumeLayout(false);
            this.pnlCouponCode.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.cPayment1.ResumeLayout(false);
            this.cPayment1.PerformLayout();
            this.pnlPaymentContainer.ResumeLayout(false);
            this.rApplyCustomerPoint.ResumeLayout(false);
            this.cPayment2.ResumeLayout(false);
            this.cPayment2.PerformLayout();
            this.cTotalAmount.ResumeLayout(false);
            this.cTotalAmount.PerformLayout();
            this.cKeepChange.ResumeLayout(false);
            this.pnlKeyboard.ResumeLayout(false);
            this.pnlKeys.ResumeLayout(false);
            this.cGuider.ResumeLayout(false);
            this.cGuider.PerformLayout();
            this.cDeliver.ResumeLayout(false);
            this.cLineUp.ResumeLayout(false);
            this.cLineUp.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
