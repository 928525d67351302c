/*
 * Builds the member screen layout: card search, member details, recharge keypad.
 */
using PosCheckout;
using PeltaLin.UIKit;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch
{
    public partial class frmMember : BaseForm
    {
        /// <summary>
        /// Hidden pass-card panel shares the recharge panel's spot.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pnlContent = new PosBar.PanelX();
            this.pnlCustomerNumber = new PosBar.PanelX();
            this.pbtnReadIC = new PosBar.PushButton();
            this.pbClearText = new System.Windows.Forms.PictureBox();
            this.txtCustomerNumber = new PosBar.WatermakTextBox();
            this.btnCustomerChoose = new PosBar.PushButton();
            this.pnlCustomerPassProduct = new PosBar.PanelX();
            this.pbtnBackCard = new PosBar.PushButton();
            this.pnlTicketPage = new PosBar.PanelX();
            this.pbtnUnionPayBuyPass = new PosBar.PushButton();
            this.pbtnBuyPassProd = new PosBar.PushButton();
            this.pbtnTicketPrev = new PosBar.PushButton();
            this.pbtnClosePassProduct = new PosBar.PushButton();
            this.pbtnTicketNext = new PosBar.PushButton();
            this.rCustomerPassProduct = new PosBar.Repeater();
            this.pnlInfo = new PosBar.PanelX();
            this.riAddr = new PosBar.RepeaterItem();
            this.lblAddr = new System.Windows.Forms.Label();
            this.riBirthDay = new PosBar.RepeaterItem();
            this.lblBirthDayVal = new System.Windows.Forms.Label();
            this.riMobile = new PosBar.RepeaterItem();
            this.lblMobileVal = new System.Windows.Forms.Label();
            this.riPassProduct = new PosBar.RepeaterItem();
            this.pbtnShowPassProduct = new PosBar.PushButton();
            this.lblPassProduct = new System.Windows.Forms.Label();
            this.riName = new PosBar.RepeaterItem();
            this.lblNameVal = new System.Windows.Forms.Label();
            this.riPoint = new PosBar.RepeaterItem();
            this.pbtnExCharge = new PosBar.PushButton();
            this.lblPointVal = new System.Windows.Forms.Label();
            this.riCoupon = new PosBar.RepeaterItem();
            this.pbtnCoupon = new PosBar.PushButton();
            this.lblCoupon = new System.Windows.Forms.Label();
            this.riCustomerDiscount = new PosBar.RepeaterItem();
            this.lblCustomerDiscount = new System.Windows.Forms.Label();
            this.riCustomerNumber = new PosBar.RepeaterItem();
            this.lblCustomerNumber = new System.Windows.Forms.Label();
            this.pbtnTicketHistory = new PosBar.PushButton();
            this.riBalance = new PosBar.RepeaterItem();
            this.pbtnRecharge = new PosBar.PushButton();
            this.lblMoney = new System.Windows.Forms.Label();
            this.txtRemark = new System.Windows.Forms.TextBox();
            this.pnlRight = new PosBar.PanelX();
            this.ucNumericKeypad = new ucNumericKeypad();
            this.pbtnBuyProductPass = new PosBar.PushButton();
            this.pbtnTransfer = new PosBar.PushButton();
            this.pbtnUnionPay = new PosBar.PushButton();
            this.pbtnWxPay = new PosBar.PushButton();
            this.pbtnAlipay = new PosBar.PushButton();
            this.pbtnCash = new PosBar.PushButton();
            this.pnlRecharge = new PosBar.PanelX();
            this.lblGift = new System.Windows.Forms.Label();
            this.lblMoneySign = new System.Windows.Forms.Label();
            this.txtGift = new System.Windows.Forms.TextBox();
            this.txtCharge = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnReturn = new PosBar.GoBackButton();
            this.pbtnEditCustomer = new PosBar.PushButton();
            this.pbtnTips = new PosBar.PushButton();
            this.pnlBody.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlCustomerNumber.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClearText)).BeginInit();
            this.pnlCustomerPassProduct.SuspendLayout();
            this.pnlInfo.SuspendLayout();
            this.riAddr.SuspendLayout();
            this.riBirthDay.SuspendLayout();
            this.riMobile.SuspendLayout();
            this.riPassProduct.SuspendLayout();
            this.riName.SuspendLayout();
            this.riPoint.SuspendLayout();
            this.riCoupon.SuspendLayout();
            this.riCustomerDiscount.SuspendLayout();
            this.riCustomerNumber.SuspendLayout();
            this.riBalance.SuspendLayout();
            this.pnlRight.SuspendLayout();
            this.pnlRecharge.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlBody.Controls.Add(this.pnlContent);
            this.pnlBody.Location = new System.Drawing.Point(0, 100);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(1024, 668);
            this.pnlBody.TabIndex = 0;
            this.pnlBody.TabStop = true;
            // 
            // pnlContent
            // 
            this.pnlContent.BaseColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.pnlContent.BorderBottom = 1F;
            this.pnlContent.BorderColor = System.Drawing.Color.FromArgb(185, 138, 84);
            this.pnlContent.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlContent.BorderLeft = 1F;
            this.pnlContent.BorderRight = 1F;
            this.pnlContent.BorderTop = 1F;
            this.pnlContent.Controls.Add(this.pnlCustomerNumber);
            this.pnlContent.Controls.Add(this.pnlCustomerPassProduct);
            this.pnlContent.Controls.Add(this.pnlInfo);
            this.pnlContent.Controls.Add(this.pnlRight);
            this.pnlContent.ForeColor = System.Drawing.Color.FromArgb(103, 101, 102);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new System.Drawing.Point(127, 18);
            this.pnlContent.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Opacity = 220;
            this.pnlContent.Size = new System.Drawing.Size(740, 588);
            this.pnlContent.TabIndex = 0;
            this.pnlContent.TabStop = false;
            // 
            // pnlCustomerNumber
            // 
            this.pnlCustomerNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCustomerNumber.BaseColor = System.Drawing.Color.FromArgb(241, 229, 216);
            this.pnlCustomerNumber.BorderBottom = 1F;
            this.pnlCustomerNumber.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.pnlCustomerNumber.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCustomerNumber.BorderLeft = 0F;
            this.pnlCustomerNumber.BorderRight = 0F;
            this.pnlCustomerNumber.BorderTop = 0F;
            this.pnlCustomerNumber.Controls.Add(this.pbtnReadIC);
            this.pnlCustomerNumber.Controls.Add(this.pbClearText);
            this.pnlCustomerNumber.Controls.Add(this.txtCustomerNumber);
            this.pnlCustomerNumber.Controls.Add(this.btnCustomerChoose);
            this.pnlCustomerNumber.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlCustomerNumber.Image = null;
            this.pnlCustomerNumber.IsInnerBorder = false;
            this.pnlCustomerNumber.Location = new System.Drawing.Point(1, 1);
            this.pnlCustomerNumber.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCustomerNumber.Name = "pnlCustomerNumber";
            this.pnlCustomerNumber.Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.pnlCustomerNumber.Size = new System.Drawing.Size(738, 60);
            this.pnlCustomerNumber.TabIndex = 0;
            this.pnlCustomerNumber.TabStop = false;
            this.pnlCustomerNumber.Text = "卡号：";
            this.pnlCustomerNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnReadIC
            // 
            this.pbtnReadIC.BackColor = System.Drawing.Color.White;
            this.pbtnReadIC.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnReadIC.CheckText = null;
            this.pbtnReadIC.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnReadIC.Flag = ((long)(0));
            this.pbtnReadIC.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnReadIC.ForeColor = System.Drawing.Color.White;
            this.pbtnReadIC.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnReadIC.HalfFaceWidth = 0;
            this.pbtnReadIC.HeadLined = false;
            this.pbtnReadIC.Image = null;
            this.pbtnReadIC.KeepMessage = null;
            this.pbtnReadIC.Location = new System.Drawing.Point(491, 13);
            this.pbtnReadIC.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnReadIC.Name = "pbtnReadIC";
            this.pbtnReadIC.OverColor = null;
            this.pbtnReadIC.Radius = 30;
            this.pbtnReadIC.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnReadIC.Size = new System.Drawing.Size(30, 30);
            this.pbtnReadIC.TabIndex = 0;
            this.pbtnReadIC.TabStop = false;
            this.pbtnReadIC.Text = "IC";
            this.pbtnReadIC.Visible = false;
            this.pbtnReadIC.Click += new System.EventHandler(this.pbtnReadIC_Click);
            // 
            // pbClearText
            // 
            this.pbClearText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbClearText.Image = global::PosTouch.Properties.Resources.clearText;
            this.pbClearText.Location = new System.Drawing.Point(526, 16);
            this.pbClearText.Name = "pbClearText";
            this.pbClearText.Size = new System.Drawing.Size(24, 24);
            this.pbClearText.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbClearText.TabIndex = 1;
            this.pbClearText.TabStop = false;
            this.pbClearText.Click += new System.EventHandler(this.pbClearText_Click);
            // 
            // txtCustomerNumber
            // 
            this.txtCustomerNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomerNumber.BackColor = System.Drawing.Color.White;
            this.txtCustomerNumber.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCustomerNumber.Flag = ((long)(0));
            this.txtCustomerNumber.Location = new System.Drawing.Point(107, 13);
            this.txtCustomerNumber.Name = "txtCustomerNumber";
            this.txtCustomerNumber.Size = new System.Drawing.Size(408, 31);
            this.txtCustomerNumber.TabIndex = 0;
            this.txtCustomerNumber.WaterText = "请输入卡号、手机、会员姓名";
            this.txtCustomerNumber.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtCustomerNumber_MouseClick);
            // 
            // btnCustomerChoose
            // 
            this.btnCustomerChoose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCustomerChoose.Bordered = false;
            this.btnCustomerChoose.CheckText = null;
            this.btnCustomerChoose.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.btnCustomerChoose.Flag = ((long)(0));
            this.btnCustomerChoose.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnCustomerChoose.ForeColor = System.Drawing.Color.White;
            this.btnCustomerChoose.GradualAlign = PosBar.GradualMethod.Hollow;
            this.btnCustomerChoose.HalfFaceWidth = 0;
            this.btnCustomerChoose.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.btnCustomerChoose.HeadLined = false;
            this.btnCustomerChoose.Image = null;
            this.btnCustomerChoose.KeepMessage = null;
            this.btnCustomerChoose.Location = new System.Drawing.Point(558, 0);
            this.btnCustomerChoose.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnCustomerChoose.Name = "btnCustomerChoose";
            this.btnCustomerChoose.OverColor = null;
            this.btnCustomerChoose.Radius = 0;
            this.btnCustomerChoose.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.btnCustomerChoose.Size = new System.Drawing.Size(180, 59);
            this.btnCustomerChoose.TabIndex = 0;
            this.btnCustomerChoose.TabStop = false;
            this.btnCustomerChoose.Text = "搜索";
            this.btnCustomerChoose.Click += new System.EventHandler(this.btnCustomerChoose_Click);
            // 
            // pnlCustomerPassProduct
            // 
            this.pnlCustomerPassProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCustomerPassProduct.BaseColor = System.Drawing.Color.Empty;
            this.pnlCustomerPassProduct.BorderBottom = 0F;
            this.pnlCustomerPassProduct.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.pnlCustomerPassProduct.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCustomerPassProduct.BorderLeft = 0F;
            this.pnlCustomerPassProduct.BorderRight = 0F;
            this.pnlCustomerPassProduct.BorderTop = 0F;
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnBackCard);
            this.pnlCustomerPassProduct.Controls.Add(this.pnlTicketPage);
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnUnionPayBuyPass);
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnBuyPassProd);
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnTicketPrev);
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnClosePassProduct);
            this.pnlCustomerPassProduct.Controls.Add(this.pbtnTicketNext);
            this.pnlCustomerPassProduct.Controls.Add(this.rCustomerPassProduct);
            this.pnlCustomerPassProduct.Image = null;
            this.pnlCustomerPassProduct.IsInnerBorder = false;
            this.pnlCustomerPassProduct.Location = new System.Drawing.Point(391, 61);
            this.pnlCustomerPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCustomerPassProduct.Name = "pnlCustomerPassProduct";
            this.pnlCustomerPassProduct.Size = new System.Drawing.Size(346, 524);
            this.pnlCustomerPassProduct.TabIndex = 0;
            this.pnlCustomerPassProduct.TabStop = false;
            this.pnlCustomerPassProduct.Visible = false;
            // 
            // pbtnBackCard
            // 
            this.pbtnBackCard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnBackCard.BorderColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnBackCard.CheckText = null;
            this.pbtnBackCard.FirstGradualColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnBackCard.Flag = ((long)(0));
            this.pbtnBackCard.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnBackCard.ForeColor = System.Drawing.Color.White;
            this.pbtnBackCard.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnBackCard.HalfFaceWidth = 0;
            this.pbtnBackCard.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnBackCard.HeadLined = false;
            this.pbtnBackCard.Image = null;
            this.pbtnBackCard.KeepMessage = null;
            this.pbtnBackCard.Location = new System.Drawing.Point(256, 7);
            this.pbtnBackCard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBackCard.Name = "pbtnBackCard";
            this.pbtnBackCard.OverColor = null;
            this.pbtnBackCard.Radius = 2;
            this.pbtnBackCard.SecondGradualColor = System.Drawing.Color.FromArgb(166, 159, 135);
            this.pbtnBackCard.Size = new System.Drawing.Size(74, 30);
            this.pbtnBackCard.TabIndex = 0;
            this.pbtnBackCard.TabStop = false;
            this.pbtnBackCard.Text = "退 卡";
            this.pbtnBackCard.Click += new System.EventHandler(this.pbtnBackCard_Click);
            // 
            // pnlTicketPage
            // 
            this.pnlTicketPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTicketPage.BackColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pnlTicketPage.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlTicketPage.BorderBottom = 1F;
            this.pnlTicketPage.BorderColor = System.Drawing.Color.FromArgb(115, 177, 61);
            this.pnlTicketPage.BorderColor2 = System.Drawing.Color.FromArgb(148, 205, 100);
            this.pnlTicketPage.BorderLeft = 1F;
            this.pnlTicketPage.BorderRight = 1F;
            this.pnlTicketPage.BorderTop = 1F;
            this.pnlTicketPage.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlTicketPage.ForeColor = System.Drawing.Color.White;
            this.pnlTicketPage.Image = null;
            this.pnlTicketPage.IsInnerBorder = true;
            this.pnlTicketPage.Location = new System.Drawing.Point(101, 478);
            this.pnlTicketPage.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTicketPage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTicketPage.Name = "pnlTicketPage";
            this.pnlTicketPage.Size = new System.Drawing.Size(57, 40);
            this.pnlTicketPage.TabIndex = 1;
            this.pnlTicketPage.TabStop = false;
            this.pnlTicketPage.Text = "1/1";
            this.pnlTicketPage.Visible = false;
            // 
            // pbtnUnionPayBuyPass
            // 
            this.pbtnUnionPayBuyPass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnUnionPayBuyPass.BorderColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnUnionPayBuyPass.CheckText = null;
            this.pbtnUnionPayBuyPass.FirstGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnUnionPayBuyPass.Flag = ((long)(1));
            this.pbtnUnionPayBuyPass.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnUnionPayBuyPass.ForeColor = System.Drawing.Color.White;
            this.pbtnUnionPayBuyPass.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnUnionPayBuyPass.HalfFaceWidth = 0;
            this.pbtnUnionPayBuyPass.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnUnionPayBuyPass.HeadLined = false;
            this.pbtnUnionPayBuyPass.Image = null;
            this.pbtnUnionPayBuyPass.KeepMessage = null;
            this.pbtnUnionPayBuyPass.Location = new System.Drawing.Point(20, 7);
            this.pbtnUnionPayBuyPass.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnUnionPayBuyPass.Name = "pbtnUnionPayBuyPass";
            this.pbtnUnionPayBuyPass.OverColor = null;
            this.pbtnUnionPayBuyPass.Radius = 2;
            this.pbtnUnionPayBuyPass.SecondGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnUnionPayBuyPass.Size = new System.Drawing.Size(112, 30);
            this.pbtnUnionPayBuyPass.TabIndex = 0;
            this.pbtnUnionPayBuyPass.TabStop = false;
            this.pbtnUnionPayBuyPass.Text = "银联购买次卡";
            this.pbtnUnionPayBuyPass.Click += new System.EventHandler(this.pbtnBuyPassProd_Click);
            // 
            // pbtnBuyPassProd
            // 
            this.pbtnBuyPassProd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnBuyPassProd.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnBuyPassProd.CheckText = null;
            this.pbtnBuyPassProd.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnBuyPassProd.Flag = ((long)(0));
            this.pbtnBuyPassProd.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnBuyPassProd.ForeColor = System.Drawing.Color.White;
            this.pbtnBuyPassProd.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnBuyPassProd.HalfFaceWidth = 0;
            this.pbtnBuyPassProd.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnBuyPassProd.HeadLined = false;
            this.pbtnBuyPassProd.Image = null;
            this.pbtnBuyPassProd.KeepMessage = null;
            this.pbtnBuyPassProd.Location = new System.Drawing.Point(138, 7);
            this.pbtnBuyPassProd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBuyPassProd.Name = "pbtnBuyPassProd";
            this.pbtnBuyPassProd.OverColor = null;
            this.pbtnBuyPassProd.Radius = 2;
            this.pbtnBuyPassProd.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnBuyPassProd.Size = new System.Drawing.Size(112, 30);
            this.pbtnBuyPassProd.TabIndex = 0;
            this.pbtnBuyPassProd.TabStop = false;
            this.pbtnBuyPassProd.Text = "现金购买次卡";
            this.pbtnBuyPassProd.Click += new System.EventHandler(this.pbtnBuyPassProd_Click);
            // 
            // pbtnTicketPrev
            // 
            this.pbtnTicketPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTicketPrev.BorderColor = System.Drawing.Color.FromArgb(115, 177, 61);
            this.pbtnTicketPrev.CheckText = null;
            this.pbtnTicketPrev.FirstGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnTicketPrev.Flag = ((long)(0));
            this.pbtnTicketPrev.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTicketPrev.ForeColor = System.Drawing.Color.White;
            this.pbtnTicketPrev.GeneralColor = System.Drawing.SystemColors.Control;
            this.pbtnTicketPrev.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnTicketPrev.HalfFaceWidth = 0;
            this.pbtnTicketPrev.HeadLined = false;
            this.pbtnTicketPrev.Image = global::PosTouch.Properties.Resources.prev;
            this.pbtnTicketPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnTicketPrev.ImageOffset = 5;
            this.pbtnTicketPrev.KeepMessage = null;
            this.pbtnTicketPrev.Location = new System.Drawing.Point(19, 478);
            this.pbtnTicketPrev.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnTicketPrev.Name = "pbtnTicketPrev";
            this.pbtnTicketPrev.OverColor = null;
            this.pbtnTicketPrev.SecondGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnTicketPrev.Size = new System.Drawing.Size(84, 40);
            this.pbtnTicketPrev.TabIndex = 0;
            this.pbtnTicketPrev.TabStop = false;
            this.pbtnTicketPrev.Text = "上一页";
            this.pbtnTicketPrev.Visible = false;
            this.pbtnTicketPrev.Click += new System.EventHandler(this.pbtnTicketPrev_Click);
            // 
            // pbtnClosePassProduct
            // 
            this.pbtnClosePassProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnClosePassProduct.BackColor = System.Drawing.Color.White;
            this.pbtnClosePassProduct.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnClosePassProduct.CheckText = null;
            this.pbtnClosePassProduct.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnClosePassProduct.Flag = ((long)(0));
            this.pbtnClosePassProduct.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnClosePassProduct.ForeColor = System.Drawing.Color.White;
            this.pbtnClosePassProduct.GeneralColor = System.Drawing.SystemColors.Control;
            this.pbtnClosePassProduct.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnClosePassProduct.HalfFaceWidth = 0;
            this.pbtnClosePassProduct.HeadLined = false;
            this.pbtnClosePassProduct.Image = null;
            this.pbtnClosePassProduct.KeepMessage = null;
            this.pbtnClosePassProduct.Location = new System.Drawing.Point(261, 478);
            this.pbtnClosePassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnClosePassProduct.Name = "pbtnClosePassProduct";
            this.pbtnClosePassProduct.OverColor = null;
            this.pbtnClosePassProduct.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnClosePassProduct.Size = new System.Drawing.Size(69, 40);
            this.pbtnClosePassProduct.TabIndex = 0;
            this.pbtnClosePassProduct.TabStop = false;
            this.pbtnClosePassProduct.Text = "返回";
            this.pbtnClosePassProduct.Click += new System.EventHandler(this.pbtnRecharge_Click);
            // 
            // pbtnTicketNext
            // 
            this.pbtnTicketNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTicketNext.BorderColor = System.Drawing.Color.FromArgb(115, 177, 61);
            this.pbtnTicketNext.CheckText = null;
            this.pbtnTicketNext.FirstGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnTicketNext.Flag = ((long)(0));
            this.pbtnTicketNext.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTicketNext.ForeColor = System.Drawing.Color.White;
            this.pbtnTicketNext.GeneralColor = System.Drawing.SystemColors.Control;
            this.pbtnTicketNext.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnTicketNext.HalfFaceWidth = 0;
            this.pbtnTicketNext.HeadLined = false;
            this.pbtnTicketNext.Image = global::PosTouch.Properties.Resources.next;
            this.pbtnTicketNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnTicketNext.ImageOffset = 5;
            this.pbtnTicketNext.KeepMessage = null;
            this.pbtnTicketNext.Location = new System.Drawing.Point(156, 478);
            this.pbtnTicketNext.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnTicketNext.Name = "pbtnTicketNext";
            this.pbtnTicketNext.OverColor = null;
            this.pbtnTicketNext.SecondGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnTicketNext.Size = new System.Drawing.Size(84, 40);
            this.pbtnTicketNext.TabIndex = 0;
            this.pbtnTicketNext.TabStop = false;
            this.pbtnTicketNext.Text = "下一页";
            this.pbtnTicketNext.Visible = false;
            this.pbtnTicketNext.Click += new System.EventHandler(this.pbtnTicketNext_Click);
            // 
            // rCustomerPassProduct
            // 
            this.rCustomerPassProduct.BaseItem = null;
            this.rCustomerPassProduct.BorderBottom = 0F;
            this.rCustomerPassProduct.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.rCustomerPassProduct.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.rCustomerPassProduct.BorderLeft = 0F;
            this.rCustomerPassProduct.BorderRight = 0F;
            this.rCustomerPassProduct.BorderTop = 1F;
            this.rCustomerPassProduct.DataSource = null;
            this.rCustomerPassProduct.Image = null;
            this.rCustomerPassProduct.IsInnerBorder = false;
            this.rCustomerPassProduct.Location = new System.Drawing.Point(0, 43);
            this.rCustomerPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rCustomerPassProduct.Name = "rCustomerPassProduct";
            this.rCustomerPassProduct.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.rCustomerPassProduct.PageSize = 11;
            this.rCustomerPassProduct.Size = new System.Drawing.Size(345, 426);
            this.rCustomerPassProduct.TabIndex = 0;
            this.rCustomerPassProduct.TabStop = false;
            this.rCustomerPassProduct.Text = "该会员还没有次卡";
            this.rCustomerPassProduct.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlInfo
            // 
            this.pnlInfo.BaseColor = System.Drawing.Color.Empty;
            this.pnlInfo.BorderBottom = 0F;
            this.pnlInfo.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.pnlInfo.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlInfo.BorderLeft = 0F;
            this.pnlInfo.BorderRight = 1F;
            this.pnlInfo.BorderTop = 0F;
            this.pnlInfo.Controls.Add(this.riAddr);
            this.pnlInfo.Controls.Add(this.riBirthDay);
            this.pnlInfo.Controls.Add(this.riMobile);
            this.pnlInfo.Controls.Add(this.riPassProduct);
            this.pnlInfo.Controls.Add(this.riName);
            this.pnlInfo.Controls.Add(this.riPoint);
            this.pnlInfo.Controls.Add(this.riCoupon);
            this.pnlInfo.Controls.Add(this.riCustomerDiscount);
            this.pnlInfo.Controls.Add(this.riCustomerNumber);
            this.pnlInfo.Controls.Add(this.riBalance);
            this.pnlInfo.Controls.Add(this.txtRemark);
            this.pnlInfo.Image = null;
            this.pnlInfo.IsInnerBorder = false;
            this.pnlInfo.Location = new System.Drawing.Point(1, 62);
            this.pnlInfo.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(390, 524);
            this.pnlInfo.TabIndex = 0;
            this.pnlInfo.TabStop = false;
            // 
            // riAddr
            // 
            this.riAddr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riAddr.BaseColor = System.Drawing.Color.Empty;
            this.riAddr.BorderBottom = 1F;
            this.riAddr.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riAddr.BorderColor2 = System.Drawing.Color.Empty;
            this.riAddr.BorderLeft = 0F;
            this.riAddr.BorderRight = 0F;
            this.riAddr.BorderTop = 0F;
            this.riAddr.Controls.Add(this.lblAddr);
            this.riAddr.Flag = ((long)(0));
            this.riAddr.Image = null;
            this.riAddr.IsInnerBorder = true;
            this.riAddr.Location = new System.Drawing.Point(0, 363);
            this.riAddr.Lx = 0;
            this.riAddr.Ly = 0;
            this.riAddr.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riAddr.Name = "riAddr";
            this.riAddr.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riAddr.Size = new System.Drawing.Size(389, 40);
            this.riAddr.TabIndex = 1;
            this.riAddr.TabStop = false;
            this.riAddr.Text = "地址：";
            this.riAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAddr
            // 
            this.lblAddr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAddr.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblAddr.ForeColor = System.Drawing.Color.FromArgb(134, 136, 135);
            this.lblAddr.Location = new System.Drawing.Point(87, 4);
            this.lblAddr.Name = "lblAddr";
            this.lblAddr.Size = new System.Drawing.Size(294, 31);
            this.lblAddr.TabIndex = 1;
            this.lblAddr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riBirthDay
            // 
            this.riBirthDay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riBirthDay.BaseColor = System.Drawing.Color.Empty;
            this.riBirthDay.BorderBottom = 1F;
            this.riBirthDay.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riBirthDay.BorderColor2 = System.Drawing.Color.Empty;
            this.riBirthDay.BorderLeft = 0F;
            this.riBirthDay.BorderRight = 0F;
            this.riBirthDay.BorderTop = 0F;
            this.riBirthDay.Controls.Add(this.lblBirthDayVal);
            this.riBirthDay.Flag = ((long)(0));
            this.riBirthDay.Image = null;
            this.riBirthDay.IsInnerBorder = true;
            this.riBirthDay.Location = new System.Drawing.Point(0, 323);
            this.riBirthDay.Lx = 0;
            this.riBirthDay.Ly = 0;
            this.riBirthDay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riBirthDay.Name = "riBirthDay";
            this.riBirthDay.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riBirthDay.Size = new System.Drawing.Size(389, 40);
            this.riBirthDay.TabIndex = 1;
            this.riBirthDay.TabStop = false;
            this.riBirthDay.Text = "生日：";
            this.riBirthDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBirthDayVal
            // 
            this.lblBirthDayVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBirthDayVal.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblBirthDayVal.ForeColor = System.Drawing.Color.FromArgb(134, 136, 135);
            this.lblBirthDayVal.Location = new System.Drawing.Point(83, 4);
            this.lblBirthDayVal.Name = "lblBirthDayVal";
            this.lblBirthDayVal.Size = new System.Drawing.Size(298, 31);
            this.lblBirthDayVal.TabIndex = 1;
            this.lblBirthDayVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riMobile
            // 
            this.riMobile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riMobile.BaseColor = System.Drawing.Color.Empty;
            this.riMobile.BorderBottom = 1F;
            this.riMobile.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riMobile.BorderColor2 = System.Drawing.Color.Empty;
            this.riMobile.BorderLeft = 0F;
            this.riMobile.BorderRight = 0F;
            this.riMobile.BorderTop = 0F;
            this.riMobile.Controls.Add(this.lblMobileVal);
            this.riMobile.Flag = ((long)(0));
            this.riMobile.Image = null;
            this.riMobile.IsInnerBorder = true;
            this.riMobile.Location = new System.Drawing.Point(0, 283);
            this.riMobile.Lx = 0;
            this.riMobile.Ly = 0;
            this.riMobile.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riMobile.Name = "riMobile";
            this.riMobile.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riMobile.Size = new System.Drawing.Size(389, 40);
            this.riMobile.TabIndex = 1;
            this.riMobile.TabStop = false;
            this.riMobile.Text = "手机：";
            this.riMobile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblMobileVal
            // 
            this.lblMobileVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMobileVal.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblMobileVal.ForeColor = System.Drawing.Color.FromArgb(134, 136, 135);
            this.lblMobileVal.Location = new System.Drawing.Point(79, 4);
            this.lblMobileVal.Name = "lblMobileVal";
            this.lblMobileVal.Size = new System.Drawing.Size(302, 31);
            this.lblMobileVal.TabIndex = 1;
            this.lblMobileVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riPassProduct
            // 
            this.riPassProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riPassProduct.BaseColor = System.Drawing.Color.Empty;
            this.riPassProduct.BorderBottom = 1F;
            this.riPassProduct.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riPassProduct.BorderColor2 = System.Drawing.Color.Empty;
            this.riPassProduct.BorderLeft = 0F;
            this.riPassProduct.BorderRight = 0F;
            this.riPassProduct.BorderTop = 0F;
            this.riPassProduct.Controls.Add(this.pbtnShowPassProduct);
            this.riPassProduct.Controls.Add(this.lblPassProduct);
            this.riPassProduct.Flag = ((long)(0));
            this.riPassProduct.Image = null;
            this.riPassProduct.IsInnerBorder = true;
            this.riPassProduct.Location = new System.Drawing.Point(0, 123);
            this.riPassProduct.Lx = 0;
            this.riPassProduct.Ly = 0;
            this.riPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riPassProduct.Name = "riPassProduct";
            this.riPassProduct.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riPassProduct.Size = new System.Drawing.Size(389, 40);
            this.riPassProduct.TabIndex = 1;
            this.riPassProduct.TabStop = false;
            this.riPassProduct.Text = "次卡：";
            this.riPassProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnShowPassProduct
            // 
            this.pbtnShowPassProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnShowPassProduct.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnShowPassProduct.CheckText = null;
            this.pbtnShowPassProduct.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnShowPassProduct.Flag = ((long)(0));
            this.pbtnShowPassProduct.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnShowPassProduct.ForeColor = System.Drawing.Color.White;
            this.pbtnShowPassProduct.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnShowPassProduct.HalfFaceWidth = 0;
            this.pbtnShowPassProduct.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnShowPassProduct.HeadLined = false;
            this.pbtnShowPassProduct.Image = null;
            this.pbtnShowPassProduct.KeepMessage = null;
            this.pbtnShowPassProduct.Location = new System.Drawing.Point(296, 4);
            this.pbtnShowPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnShowPassProduct.Name = "pbtnShowPassProduct";
            this.pbtnShowPassProduct.OverColor = null;
            this.pbtnShowPassProduct.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnShowPassProduct.Size = new System.Drawing.Size(85, 30);
            this.pbtnShowPassProduct.TabIndex = 0;
            this.pbtnShowPassProduct.TabStop = false;
            this.pbtnShowPassProduct.Text = "查 看";
            this.pbtnShowPassProduct.Visible = false;
            this.pbtnShowPassProduct.Click += new System.EventHandler(this.pbtnShowPassProduct_Click);
            // 
            // lblPassProduct
            // 
            this.lblPassProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPassProduct.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblPassProduct.ForeColor = System.Drawing.Color.FromArgb(134, 136, 135);
            this.lblPassProduct.Location = new System.Drawing.Point(75, 4);
            this.lblPassProduct.Name = "lblPassProduct";
            this.lblPassProduct.Size = new System.Drawing.Size(211, 31);
            this.lblPassProduct.TabIndex = 0;
            this.lblPassProduct.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riName
            // 
            this.riName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riName.BaseColor = System.Drawing.Color.Empty;
            this.riName.BorderBottom = 1F;
            this.riName.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riName.BorderColor2 = System.Drawing.Color.Empty;
            this.riName.BorderLeft = 0F;
            this.riName.BorderRight = 0F;
            this.riName.BorderTop = 0F;
            this.riName.Controls.Add(this.lblNameVal);
            this.riName.Flag = ((long)(0));
            this.riName.Image = null;
            this.riName.IsInnerBorder = true;
            this.riName.Location = new System.Drawing.Point(0, 243);
            this.riName.Lx = 0;
            this.riName.Ly = 0;
            this.riName.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riName.Name = "riName";
            this.riName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riName.Size = new System.Drawing.Size(389, 40);
            this.riName.TabIndex = 1;
            this.riName.TabStop = false;
            this.riName.Text = "姓名：";
            this.riName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNameVal
            // 
            this.lblNameVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblNameVal.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblNameVal.ForeColor = System.Drawing.Color.FromArgb(134, 136, 135);
            this.lblNameVal.Location = new System.Drawing.Point(83, 4);
            this.lblNameVal.Name = "lblNameVal";
            this.lblNameVal.Size = new System.Drawing.Size(298, 31);
            this.lblNameVal.TabIndex = 0;
            this.lblNameVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riPoint
            // 
            this.riPoint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riPoint.BaseColor = System.Drawing.Color.Empty;
            this.riPoint.BorderBottom = 1F;
            this.riPoint.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riPoint.BorderColor2 = System.Drawing.Color.Empty;
            this.riPoint.BorderLeft = 0F;
            this.riPoint.BorderRight = 0F;
            this.riPoint.BorderTop = 0F;
            this.riPoint.Controls.Add(this.pbtnExCharge);
            this.riPoint.Controls.Add(this.lblPointVal);
            this.riPoint.Flag = ((long)(0));
            this.riPoint.Image = null;
            this.riPoint.IsInnerBorder = true;
            this.riPoint.Location = new System.Drawing.Point(0, 83);
            this.riPoint.Lx = 0;
            this.riPoint.Ly = 0;
            this.riPoint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riPoint.Name = "riPoint";
            this.riPoint.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riPoint.Size = new System.Drawing.Size(389, 40);
            this.riPoint.TabIndex = 1;
            this.riPoint.TabStop = false;
            this.riPoint.Text = "积分：";
            this.riPoint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnExCharge
            // 
            this.pbtnExCharge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnExCharge.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnExCharge.CheckText = null;
            this.pbtnExCharge.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnExCharge.Flag = ((long)(0));
            this.pbtnExCharge.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnExCharge.ForeColor = System.Drawing.Color.White;
            this.pbtnExCharge.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnExCharge.HalfFaceWidth = 0;
            this.pbtnExCharge.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnExCharge.HeadLined = false;
            this.pbtnExCharge.Image = null;
            this.pbtnExCharge.KeepMessage = null;
            this.pbtnExCharge.Location = new System.Drawing.Point(296, 4);
            this.pbtnExCharge.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnExCharge.Name = "pbtnExCharge";
            this.pbtnExCharge.OverColor = null;
            this.pbtnExCharge.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnExCharge.Size = new System.Drawing.Size(85, 30);
            this.pbtnExCharge.TabIndex = 0;
            this.pbtnExCharge.TabStop = false;
            this.pbtnExCharge.Text = "兑 换";
            this.pbtnExCharge.Visible = false;
            this.pbtnExCharge.Click += new System.EventHandler(this.pnlExCharge_Click);
            // 
            // lblPointVal
            // 
            this.lblPointVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPointVal.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblPointVal.ForeColor = System.Drawing.Color.FromArgb(208, 95, 109);
            this.lblPointVal.Location = new System.Drawing.Point(75, 4);
            this.lblPointVal.Name = "lblPointVal";
            this.lblPointVal.Size = new System.Drawing.Size(211, 31);
            this.lblPointVal.TabIndex = 0;
            this.lblPointVal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riCoupon
            // 
            this.riCoupon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riCoupon.BaseColor = System.Drawing.Color.Empty;
            this.riCoupon.BorderBottom = 1F;
            this.riCoupon.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riCoupon.BorderColor2 = System.Drawing.Color.Empty;
            this.riCoupon.BorderLeft = 0F;
            this.riCoupon.BorderRight = 0F;
            this.riCoupon.BorderTop = 0F;
            this.riCoupon.Controls.Add(this.pbtnCoupon);
            this.riCoupon.Controls.Add(this.lblCoupon);
            this.riCoupon.Flag = ((long)(0));
            this.riCoupon.Image = null;
            this.riCoupon.IsInnerBorder = true;
            this.riCoupon.Location = new System.Drawing.Point(0, 163);
            this.riCoupon.Lx = 0;
            this.riCoupon.Ly = 0;
            this.riCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCoupon.Name = "riCoupon";
            this.riCoupon.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riCoupon.Size = new System.Drawing.Size(389, 40);
            this.riCoupon.TabIndex = 0;
            this.riCoupon.TabStop = false;
            this.riCoupon.Text = "优惠券：";
            this.riCoupon.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnCoupon
            // 
            this.pbtnCoupon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnCoupon.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.CheckText = null;
            this.pbtnCoupon.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.Flag = ((long)(0));
            this.pbtnCoupon.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCoupon.ForeColor = System.Drawing.Color.White;
            this.pbtnCoupon.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnCoupon.HalfFaceWidth = 0;
            this.pbtnCoupon.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnCoupon.HeadLined = false;
            this.pbtnCoupon.Image = null;
            this.pbtnCoupon.KeepMessage = null;
            this.pbtnCoupon.Location = new System.Drawing.Point(296, 4);
            this.pbtnCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCoupon.Name = "pbtnCoupon";
            this.pbtnCoupon.OverColor = null;
            this.pbtnCoupon.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.Size = new System.Drawing.Size(85, 30);
            this.pbtnCoupon.TabIndex = 0;
            this.pbtnCoupon.TabStop = false;
            this.pbtnCoupon.Text = "查 看";
            this.pbtnCoupon.Visible = false;
            this.pbtnCoupon.Click += new System.EventHandler(this.pbtnCoupon_Click);
            // 
            // lblCoupon
            // 
            this.lblCoupon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCoupon.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCoupon.ForeColor = System.Drawing.Color.FromArgb(208, 95, 109);
            this.lblCoupon.Location = new System.Drawing.Point(91, 4);
            this.lblCoupon.Name = "lblCoupon";
            this.lblCoupon.Size = new System.Drawing.Size(195, 31);
            this.lblCoupon.TabIndex = 0;
            this.lblCoupon.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riCustomerDiscount
            // 
            this.riCustomerDiscount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riCustomerDiscount.BaseColor = System.Drawing.Color.Empty;
            this.riCustomerDiscount.BorderBottom = 1F;
            this.riCustomerDiscount.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riCustomerDiscount.BorderColor2 = System.Drawing.Color.Empty;
            this.riCustomerDiscount.BorderLeft = 0F;
            this.riCustomerDiscount.BorderRight = 0F;
            this.riCustomerDiscount.BorderTop = 0F;
            this.riCustomerDiscount.Controls.Add(this.lblCustomerDiscount);
            this.riCustomerDiscount.Flag = ((long)(0));
            this.riCustomerDiscount.Image = null;
            this.riCustomerDiscount.IsInnerBorder = true;
            this.riCustomerDiscount.Location = new System.Drawing.Point(0, 203);
            this.riCustomerDiscount.Lx = 0;
            this.riCustomerDiscount.Ly = 0;
            this.riCustomerDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCustomerDiscount.Name = "riCustomerDiscount";
            this.riCustomerDiscount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riCustomerDiscount.Size = new System.Drawing.Size(389, 40);
            this.riCustomerDiscount.TabIndex = 0;
            this.riCustomerDiscount.TabStop = false;
            this.riCustomerDiscount.Text = "折扣：";
            this.riCustomerDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCustomerDiscount
            // 
            this.lblCustomerDiscount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCustomerDiscount.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCustomerDiscount.ForeColor = System.Drawing.Color.FromArgb(208, 95, 109);
            this.lblCustomerDiscount.Location = new System.Drawing.Point(79, 4);
            this.lblCustomerDiscount.Name = "lblCustomerDiscount";
            this.lblCustomerDiscount.Size = new System.Drawing.Size(302, 31);
            this.lblCustomerDiscount.TabIndex = 0;
            this.lblCustomerDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riCustomerNumber
            // 
            this.riCustomerNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riCustomerNumber.BaseColor = System.Drawing.Color.Empty;
            this.riCustomerNumber.BorderBottom = 1F;
            this.riCustomerNumber.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riCustomerNumber.BorderColor2 = System.Drawing.Color.Empty;
            this.riCustomerNumber.BorderLeft = 0F;
            this.riCustomerNumber.BorderRight = 0F;
            this.riCustomerNumber.BorderTop = 0F;
            this.riCustomerNumber.Controls.Add(this.lblCustomerNumber);
            this.riCustomerNumber.Controls.Add(this.pbtnTicketHistory);
            this.riCustomerNumber.Flag = ((long)(0));
            this.riCustomerNumber.Image = null;
            this.riCustomerNumber.IsInnerBorder = true;
            this.riCustomerNumber.Location = new System.Drawing.Point(0, 3);
            this.riCustomerNumber.Lx = 0;
            this.riCustomerNumber.Ly = 0;
            this.riCustomerNumber.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCustomerNumber.Name = "riCustomerNumber";
            this.riCustomerNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riCustomerNumber.Size = new System.Drawing.Size(389, 40);
            this.riCustomerNumber.TabIndex = 0;
            this.riCustomerNumber.TabStop = false;
            this.riCustomerNumber.Text = "卡号：";
            this.riCustomerNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCustomerNumber
            // 
            this.lblCustomerNumber.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCustomerNumber.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblCustomerNumber.ForeColor = System.Drawing.Color.FromArgb(208, 95, 109);
            this.lblCustomerNumber.Location = new System.Drawing.Point(75, 2);
            this.lblCustomerNumber.Name = "lblCustomerNumber";
            this.lblCustomerNumber.Size = new System.Drawing.Size(211, 31);
            this.lblCustomerNumber.TabIndex = 0;
            this.lblCustomerNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pbtnTicketHistory
            // 
            this.pbtnTicketHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTicketHistory.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTicketHistory.CheckText = null;
            this.pbtnTicketHistory.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTicketHistory.Flag = ((long)(0));
            this.pbtnTicketHistory.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTicketHistory.ForeColor = System.Drawing.Color.White;
            this.pbtnTicketHistory.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnTicketHistory.HalfFaceWidth = 0;
            this.pbtnTicketHistory.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnTicketHistory.HeadLined = false;
            this.pbtnTicketHistory.Image = null;
            this.pbtnTicketHistory.KeepMessage = null;
            this.pbtnTicketHistory.Location = new System.Drawing.Point(296, 3);
            this.pbtnTicketHistory.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTicketHistory.Name = "pbtnTicketHistory";
            this.pbtnTicketHistory.OverColor = null;
            this.pbtnTicketHistory.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTicketHistory.Size = new System.Drawing.Size(85, 30);
            this.pbtnTicketHistory.TabIndex = 0;
            this.pbtnTicketHistory.TabStop = false;
            this.pbtnTicketHistory.Text = "历 史";
            this.pbtnTicketHistory.Visible = false;
            this.pbtnTicketHistory.Click += new System.EventHandler(this.pbtnTicketHistory_Click);
            // 
            // riBalance
            // 
            this.riBalance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riBalance.BaseColor = System.Drawing.Color.Empty;
            this.riBalance.BorderBottom = 1F;
            this.riBalance.BorderColor = System.Drawing.Color.FromArgb(231, 214, 198);
            this.riBalance.BorderColor2 = System.Drawing.Color.Empty;
            this.riBalance.BorderLeft = 0F;
            this.riBalance.BorderRight = 0F;
            this.riBalance.BorderTop = 0F;
            this.riBalance.Controls.Add(this.pbtnRecharge);
            this.riBalance.Controls.Add(this.lblMoney);
            this.riBalance.Flag = ((long)(0));
            this.riBalance.Image = null;
            this.riBalance.IsInnerBorder = true;
            this.riBalance.Location = new System.Drawing.Point(0, 43);
            this.riBalance.Lx = 0;
            this.riBalance.Ly = 0;
            this.riBalance.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riBalance.Name = "riBalance";
            this.riBalance.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riBalance.Size = new System.Drawing.Size(389, 40);
            this.riBalance.TabIndex = 1;
            this.riBalance.TabStop = false;
            this.riBalance.Text = "余额：";
            this.riBalance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnRecharge
            // 
            this.pbtnRecharge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnRecharge.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecharge.CheckText = null;
            this.pbtnRecharge.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecharge.Flag = ((long)(0));
            this.pbtnRecharge.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRecharge.ForeColor = System.Drawing.Color.White;
            this.pbtnRecharge.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnRecharge.HalfFaceWidth = 0;
            this.pbtnRecharge.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnRecharge.HeadLined = false;
            this.pbtnRecharge.Image = null;
            this.pbtnRecharge.KeepMessage = null;
            this.pbtnRecharge.Location = new System.Drawing.Point(296, 4);
            this.pbtnRecharge.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRecharge.Name = "pbtnRecharge";
            this.pbtnRecharge.OverColor = null;
            this.pbtnRecharge.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnRecharge.Size = new System.Drawing.Size(85, 30);
            this.pbtnRecharge.TabIndex = 0;
            this.pbtnRecharge.TabStop = false;
            this.pbtnRecharge.Text = "充 值";
            this.pbtnRecharge.Visible = false;
            this.pbtnRecharge.Click += new System.EventHandler(this.pbtnRecharge_Click);
            // 
            // lblMoney
            // 
            this.lblMoney.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMoney.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblMoney.ForeColor = System.Drawing.Color.FromArgb(208, 95, 109);
            this.lblMoney.Location = new System.Drawing.Point(79, 4);
            this.lblMoney.Name = "lblMoney";
            this.lblMoney.Size = new System.Drawing.Size(207, 31);
            this.lblMoney.TabIndex = 0;
            this.lblMoney.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtRemark
            // 
            this.txtRemark.BackColor = System.Drawing.Color.White;
            this.txtRemark.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtRemark.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtRemark.ForeColor = System.Drawing.Color.FromArgb(103, 101, 102);
            this.txtRemark.Location = new System.Drawing.Point(10, 414);
            this.txtRemark.Multiline = true;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.ReadOnly = true;
            this.txtRemark.Size = new System.Drawing.Size(370, 100);
            this.txtRemark.TabIndex = 0;
            this.txtRemark.TabStop = false;
            this.txtRemark.Text = "备注";
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRight.BaseColor = System.Drawing.Color.Empty;
            this.pnlRight.BorderBottom = 0F;
            this.pnlRight.BorderColor = System.Drawing.Color.Empty;
            this.pnlRight.BorderColor2 = System.Drawing.Color.Empty;
            this.pnlRight.BorderLeft = 0F;
            this.pnlRight.BorderRight = 0F;
            this.pnlRight.BorderTop = 0F;
            this.pnlRight.Controls.Add(this.ucNumericKeypad);
            this.pnlRight.Controls.Add(this.pbtnBuyProductPass);
            this.pnlRight.Controls.Add(this.pbtnTransfer);
            this.pnlRight.Controls.Add(this.pbtnUnionPay);
            this.pnlRight.Controls.Add(this.pbtnWxPay);
            this.pnlRight.Controls.Add(this.pbtnAlipay);
            this.pnlRight.Controls.Add(this.pbtnCash);
            this.pnlRight.Controls.Add(this.pnlRecharge);
            this.pnlRight.Image = null;
            this.pnlRight.IsInnerBorder = false;
            this.pnlRight.Location = new System.Drawing.Point(391, 61);
            this.pnlRight.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(346, 524);
            this.pnlRight.TabIndex = 0;
            this.pnlRight.TabStop = false;
            // 
            // ucNumericKeypad
            // 
            this.ucNumericKeypad.BackColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.ucNumericKeypad.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.ucNumericKeypad.Location = new System.Drawing.Point(16, 236);
            this.ucNumericKeypad.Name = "ucNumericKeypad";
            this.ucNumericKeypad.Size = new System.Drawing.Size(312, 267);
            this.ucNumericKeypad.TabIndex = 0;
            this.ucNumericKeypad.TabStop = false;
            // 
            // pbtnBuyProductPass
            // 
            this.pbtnBuyProductPass.BorderColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnBuyProductPass.CheckText = null;
            this.pbtnBuyProductPass.FirstGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnBuyProductPass.Flag = ((long)(0));
            this.pbtnBuyProductPass.ForeColor = System.Drawing.Color.White;
            this.pbtnBuyProductPass.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnBuyProductPass.HalfFaceWidth = 0;
            this.pbtnBuyProductPass.HeadLineColor = System.Drawing.Color.FromArgb(165, 213, 129);
            this.pbtnBuyProductPass.Image = null;
            this.pbtnBuyProductPass.KeepMessage = null;
            this.pbtnBuyProductPass.Location = new System.Drawing.Point(16, 159);
            this.pbtnBuyProductPass.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBuyProductPass.Name = "pbtnBuyProductPass";
            this.pbtnBuyProductPass.OverColor = null;
            this.pbtnBuyProductPass.Radius = 2;
            this.pbtnBuyProductPass.SecondGradualColor = System.Drawing.Color.FromArgb(132, 196, 76);
            this.pbtnBuyProductPass.Size = new System.Drawing.Size(311, 60);
            this.pbtnBuyProductPass.TabIndex = 0;
            this.pbtnBuyProductPass.TabStop = false;
            this.pbtnBuyProductPass.Tag = "";
            this.pbtnBuyProductPass.Text = "购买次卡";
            this.pbtnBuyProductPass.Click += new System.EventHandler(this.pbtnBuyProductPass_Click);
            // 
            // pbtnTransfer
            // 
            this.pbtnTransfer.Bordered = false;
            this.pbtnTransfer.CheckText = null;
            this.pbtnTransfer.FirstGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnTransfer.Flag = ((long)(0));
            this.pbtnTransfer.ForeColor = System.Drawing.Color.White;
            this.pbtnTransfer.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnTransfer.HalfFaceWidth = 0;
            this.pbtnTransfer.Image = null;
            this.pbtnTransfer.KeepMessage = null;
            this.pbtnTransfer.Location = new System.Drawing.Point(259, 84);
            this.pbtnTransfer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTransfer.Name = "pbtnTransfer";
            this.pbtnTransfer.OverColor = null;
            this.pbtnTransfer.Radius = 2;
            this.pbtnTransfer.SecondGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnTransfer.Size = new System.Drawing.Size(68, 60);
            this.pbtnTransfer.TabIndex = 0;
            this.pbtnTransfer.TabStop = false;
            this.pbtnTransfer.Tag = "1376285462371437378";
            this.pbtnTransfer.Text = "卡对卡充值";
            this.pbtnTransfer.TextDirection = ((PosBar.TextDirections)(((PosBar.TextDirections.Left | PosBar.TextDirections.Top) 
            | PosBar.TextDirections.Bottom)));
            this.pbtnTransfer.Click += new System.EventHandler(this.pbtnTransfer_Click);
            // 
            // pbtnUnionPay
            // 
            this.pbtnUnionPay.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnUnionPay.CheckText = null;
            this.pbtnUnionPay.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnUnionPay.Flag = ((long)(0));
            this.pbtnUnionPay.ForeColor = System.Drawing.Color.White;
            this.pbtnUnionPay.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnUnionPay.HalfFaceWidth = 0;
            this.pbtnUnionPay.HeadLineColor = System.Drawing.Color.FromArgb(72, 182, 219);
            this.pbtnUnionPay.Image = null;
            this.pbtnUnionPay.KeepMessage = null;
            this.pbtnUnionPay.Location = new System.Drawing.Point(140, 84);
            this.pbtnUnionPay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnUnionPay.Name = "pbtnUnionPay";
            this.pbtnUnionPay.OverColor = null;
            this.pbtnUnionPay.Radius = 2;
            this.pbtnUnionPay.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnUnionPay.Size = new System.Drawing.Size(110, 60);
            this.pbtnUnionPay.TabIndex = 0;
            this.pbtnUnionPay.TabStop = false;
            this.pbtnUnionPay.Tag = "1376285462371437378";
            this.pbtnUnionPay.Text = "银联充值";
            this.pbtnUnionPay.Click += new System.EventHandler(this.pbtnUnionPay_Click);
            // 
            // pbtnWxPay
            // 
            this.pbtnWxPay.BorderColor = System.Drawing.Color.FromArgb(163, 216, 210);
            this.pbtnWxPay.CheckText = null;
            this.pbtnWxPay.FirstGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnWxPay.Flag = ((long)(0));
            this.pbtnWxPay.ForeColor = System.Drawing.Color.White;
            this.pbtnWxPay.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnWxPay.HalfFaceWidth = 0;
            this.pbtnWxPay.Image = null;
            this.pbtnWxPay.KeepMessage = null;
            this.pbtnWxPay.Location = new System.Drawing.Point(176, 159);
            this.pbtnWxPay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnWxPay.Name = "pbtnWxPay";
            this.pbtnWxPay.OverColor = null;
            this.pbtnWxPay.Radius = 2;
            this.pbtnWxPay.SecondGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnWxPay.Size = new System.Drawing.Size(80, 60);
            this.pbtnWxPay.TabIndex = 0;
            this.pbtnWxPay.TabStop = false;
            this.pbtnWxPay.Tag = "";
            this.pbtnWxPay.Text = "微信充值";
            this.pbtnWxPay.TextDirection = ((PosBar.TextDirections)(((PosBar.TextDirections.Left | PosBar.TextDirections.Top) 
            | PosBar.TextDirections.Bottom)));
            this.pbtnWxPay.Visible = false;
            this.pbtnWxPay.Click += new System.EventHandler(this.pbtnWxPay_Click);
            // 
            // pbtnAlipay
            // 
            this.pbtnAlipay.BorderColor = System.Drawing.Color.FromArgb(163, 216, 210);
            this.pbtnAlipay.CheckText = null;
            this.pbtnAlipay.FirstGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnAlipay.Flag = ((long)(0));
            this.pbtnAlipay.ForeColor = System.Drawing.Color.White;
            this.pbtnAlipay.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnAlipay.HalfFaceWidth = 0;
            this.pbtnAlipay.Image = null;
            this.pbtnAlipay.KeepMessage = null;
            this.pbtnAlipay.Location = new System.Drawing.Point(262, 159);
            this.pbtnAlipay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnAlipay.Name = "pbtnAlipay";
            this.pbtnAlipay.OverColor = null;
            this.pbtnAlipay.Radius = 2;
            this.pbtnAlipay.SecondGradualColor = System.Drawing.Color.FromArgb(131, 201, 197);
            this.pbtnAlipay.Size = new System.Drawing.Size(66, 60);
            this.pbtnAlipay.TabIndex = 0;
            this.pbtnAlipay.TabStop = false;
            this.pbtnAlipay.Tag = "";
            this.pbtnAlipay.Text = "支付宝充值";
            this.pbtnAlipay.TextDirection = ((PosBar.TextDirections)(((PosBar.TextDirections.Left | PosBar.TextDirections.Top) 
            | PosBar.TextDirections.Bottom)));
            this.pbtnAlipay.Visible = false;
            this.pbtnAlipay.Click += new System.EventHandler(this.pbtnAlipay_Click);
            // 
            // pbtnCash
            // 
            this.pbtnCash.BorderColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCash.CheckText = null;
            this.pbtnCash.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCash.Flag = ((long)(0));
            this.pbtnCash.ForeColor = System.Drawing.Color.White;
            this.pbtnCash.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnCash.HalfFaceWidth = 0;
            this.pbtnCash.HeadLineColor = System.Drawing.Color.FromArgb(72, 182, 219);
            this.pbtnCash.Image = null;
            this.pbtnCash.KeepMessage = null;
            this.pbtnCash.Location = new System.Drawing.Point(16, 84);
            this.pbtnCash.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCash.Name = "pbtnCash";
            this.pbtnCash.OverColor = null;
            this.pbtnCash.Radius = 2;
            this.pbtnCash.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCash.Size = new System.Drawing.Size(115, 60);
            this.pbtnCash.TabIndex = 0;
            this.pbtnCash.TabStop = false;
            this.pbtnCash.Tag = "1376285462371437378";
            this.pbtnCash.Text = "现金充值";
            this.pbtnCash.Click += new System.EventHandler(this.pbtnCash_Click);
            // 
            // pnlRecharge
            // 
            this.pnlRecharge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlRecharge.BaseColor = System.Drawing.Color.Empty;
            this.pnlRecharge.BorderBottom = 0F;
            this.pnlRecharge.BorderColor = System.Drawing.Color.Empty;
            this.pnlRecharge.BorderColor2 = System.Drawing.Color.Empty;
            this.pnlRecharge.BorderLeft = 0F;
            this.pnlRecharge.BorderRight = 0F;
            this.pnlRecharge.BorderTop = 0F;
            this.pnlRecharge.Controls.Add(this.lblGift);
            this.pnlRecharge.Controls.Add(this.lblMoneySign);
            this.pnlRecharge.Controls.Add(this.txtGift);
            this.pnlRecharge.Controls.Add(this.txtCharge);
            this.pnlRecharge.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.pnlRecharge.Image = null;
            this.pnlRecharge.IsInnerBorder = false;
            this.pnlRecharge.Location = new System.Drawing.Point(16, 14);
            this.pnlRecharge.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlRecharge.Name = "pnlRecharge";
            this.pnlRecharge.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlRecharge.Size = new System.Drawing.Size(312, 57);
            this.pnlRecharge.TabIndex = 0;
            this.pnlRecharge.TabStop = false;
            this.pnlRecharge.Text = "充值：";
            this.pnlRecharge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblGift
            // 
            this.lblGift.AutoSize = true;
            this.lblGift.Location = new System.Drawing.Point(183, 19);
            this.lblGift.Name = "lblGift";
            this.lblGift.Size = new System.Drawing.Size(34, 16);
            this.lblGift.TabIndex = 0;
            this.lblGift.Text = "送:";
            // 
            // lblMoneySign
            // 
            this.lblMoneySign.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblMoneySign.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.lblMoneySign.Location = new System.Drawing.Point(68, 11);
            this.lblMoneySign.Name = "lblMoneySign";
            this.lblMoneySign.Size = new System.Drawing.Size(22, 28);
            this.lblMoneySign.TabIndex = 0;
            this.lblMoneySign.Text = "¥";
            this.lblMoneySign.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtGift
            // 
            this.txtGift.BackColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.txtGift.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtGift.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtGift.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtGift.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtGift.Location = new System.Drawing.Point(223, 10);
            this.txtGift.Name = "txtGift";
            this.txtGift.Size = new System.Drawing.Size(77, 35);
            this.txtGift.TabIndex = 2;
            this.txtGift.Text = "0.00";
            this.txtGift.Click += new System.EventHandler(this.txtGift_Click);
            // 
            // txtCharge
            // 
            this.txtCharge.BackColor = System.Drawing.Color.FromArgb(254, 254, 254);
            this.txtCharge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCharge.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtCharge.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtCharge.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtCharge.Location = new System.Drawing.Point(91, 10);
            this.txtCharge.MaxLength = 8;
            this.txtCharge.Name = "txtCharge";
            this.txtCharge.Size = new System.Drawing.Size(86, 35);
            this.txtCharge.TabIndex = 1;
            this.txtCharge.Click += new System.EventHandler(this.txtCharge_Click);
            this.txtCharge.TextChanged += new System.EventHandler(this.txtCharge_TextChanged);
            this.txtCharge.Leave += new System.EventHandler(this.txtCharge_Leave);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(446, 33);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(147, 33);
            this.lblTitle.TabIndex = 30;
            this.lblTitle.Text = "会员信息";
            // 
            // btnReturn
            // 
            this.btnReturn.BackColor = System.Drawing.Color.Transparent;
            this.btnReturn.ColorBase = System.Drawing.Color.FromArgb(186, 209, 240);
            this.btnReturn.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 59, 66, 76);
            this.btnReturn.ColorOn = System.Drawing.Color.FromArgb(186, 209, 240);
            this.btnReturn.ColorOnStroke = System.Drawing.Color.FromArgb(100, 59, 66, 76);
            this.btnReturn.ColorPress = System.Drawing.Color.FromArgb(255, 128, 0);
            this.btnReturn.ColorPressStroke = System.Drawing.Color.FromArgb(128, 64, 0);
            this.btnReturn.FadingSpeed = 0;
            this.btnReturn.Flag = ((long)(0));
            this.btnReturn.ForeColor = System.Drawing.Color.White;
            this.btnReturn.Image = global::PosTouch.Properties.Resources.goback;
            this.btnReturn.Location = new System.Drawing.Point(0, 0);
            this.btnReturn.MaxImageSize = new System.Drawing.Point(31, 26);
            this.btnReturn.MenuPos = new System.Drawing.Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = PosBar.ShowBase.Radius;
            this.btnReturn.Size = new System.Drawing.Size(122, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.btnReturn.Click += new System.EventHandler(this.imgbtnReturn_Click);
            // 
            // pbtnEditCustomer
            // 
            this.pbtnEditCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnEditCustomer.CheckText = null;
            this.pbtnEditCustomer.FirstGradualColor = System.Drawing.Color.FromArgb(251, 150, 0);
            this.pbtnEditCustomer.Flag = ((long)(0));
            this.pbtnEditCustomer.ForeColor = System.Drawing.Color.White;
            this.pbtnEditCustomer.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnEditCustomer.HalfFaceWidth = 0;
            this.pbtnEditCustomer.HeadLineColor = System.Drawing.Color.FromArgb(146, 139, 125);
            this.pbtnEditCustomer.HeadLined = false;
            this.pbtnEditCustomer.Image = null;
            this.pbtnEditCustomer.KeepMessage = null;
            this.pbtnEditCustomer.Location = new System.Drawing.Point(779, 29);
            this.pbtnEditCustomer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnEditCustomer.Name = "pbtnEditCustomer";
            this.pbtnEditCustomer.OverColor = null;
            this.pbtnEditCustomer.SecondGradualColor = System.Drawing.Color.FromArgb(251, 150, 0);
            this.pbtnEditCustomer.Size = new System.Drawing.Size(112, 42);
            this.pbtnEditCustomer.TabIndex = 0;
            this.pbtnEditCustomer.TabStop = false;
            this.pbtnEditCustomer.Tag = "1369619075620716937";
            this.pbtnEditCustomer.Text = "编辑信息";
            this.pbtnEditCustomer.Visible = false;
            this.pbtnEditCustomer.Click += new System.EventHandler(this.pbtnEditCustomer_Click);
            // 
            // pbtnTips
            // 
            this.pbtnTips.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTips.Bordered = false;
            this.pbtnTips.CheckText = null;
            this.pbtnTips.FirstGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTips.Flag = ((long)(0));
            this.pbtnTips.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTips.ForeColor = System.Drawing.Color.White;
            this.pbtnTips.GradualAlign = PosBar.GradualMethod.Hollow;
            this.pbtnTips.HalfFaceWidth = 0;
            this.pbtnTips.HeadLined = false;
            this.pbtnTips.Image = global::PosTouch.Properties.Resources.info;
            this.pbtnTips.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnTips.KeepMessage = null;
            this.pbtnTips.Location = new System.Drawing.Point(940, 38);
            this.pbtnTips.MaxImageSize = new System.Drawing.Point(24, 24);
            this.pbtnTips.Name = "pbtnTips";
            this.pbtnTips.OverColor = null;
            this.pbtnTips.SecondGradualColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnTips.Size = new System.Drawing.Size(70, 24);
            this.pbtnTips.TabIndex = 32;
            this.pbtnTips.TabStop = false;
            this.pbtnTips.Text = "设置";
            this.pbtnTips.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnTips.Click += new System.EventHandler(this.pbtnTips_Click);
            // 
            // frmMember
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.pbtnTips);
            this.Controls.Add(this.pbtnEditCustomer);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.pnlBody);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmMember";
            this.Text = "会员信息";
            this.Load += new System.EventHandler(this.frmMember_Load);
            this.Shown += new System.EventHandler(this.frmMember_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMember_KeyDown);
            this.pnlBody.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.pnlCustomerNumber.ResumeLayout(false);
            this.pnlCustomerNumber.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbClearText)).EndInit();
            this.pnlCustomerPassProduct.ResumeLayout(false);
            this.pnlInfo.ResumeLayout(false);
            this.pnlInfo.PerformLayout();
            this.riAddr.ResumeLayout(false);
            this.riBirthDay.ResumeLayout(false);
            this.riMobile.ResumeLayout(false);
            this.riPassProduct.ResumeLayout(false);
            this.riName.ResumeLayout(false);
            this.riPoint.ResumeLayout(false);
            this.riCoupon.ResumeLayout(false);
            this.riCustomerDiscount.ResumeLayout(false);
            this.riCustomerNumber.ResumeLayout(false);
            this.riBalance.ResumeLayout(false);
            this.pnlRight.ResumeLayout(false);
            this.pnlRecharge.ResumeLayout(false);
            this.pnlRecharge.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
