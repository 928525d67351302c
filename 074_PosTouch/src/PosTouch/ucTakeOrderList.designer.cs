using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PosBar;
namespace PosTouch
{
    public partial class ucTakeOrderList : UserControl
    {
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.cmsServing = new global::System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiServeDishes = new global::System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new global::System.Windows.Forms.ToolStripSeparator();
            this.tsmiReturnDishes = new global::System.Windows.Forms.ToolStripMenuItem();
            this.tss = new global::System.Windows.Forms.ToolStripSeparator();
            this.tsmiUrgedDishes = new global::System.Windows.Forms.ToolStripMenuItem();
            this.pnlContent = new global::PosBar.PanelX();
            this.panelX3 = new global::PosBar.PanelX();
            this.pbtnClear = new global::PosBar.PushButton();
            this.sbSearch = new global::PosBar.SearchBar();
            this.txtSearch = new global::PosBar.WatermakTextBox();
            this.pbtnSearch = new global::PosBar.PushButton();
            this.pnlOrderDetail = new global::System.Windows.Forms.Panel();
            this.lblyifuqing = new global::System.Windows.Forms.Label();
            this.lblGuider = new global::System.Windows.Forms.Label();
            this.pRemarkEditor = new global::PosBar.PanelX();
            this.txtRemark = new global::System.Windows.Forms.TextBox();
            this.pnlEditPrice = new global::System.Windows.Forms.Panel();
            this.pbtnCancel = new global::PosBar.PushButton();
            this.pbtnSavePrice = new global::PosBar.PushButton();
            this.txtEditPrice = new global::System.Windows.Forms.TextBox();
            this.nKeyboard = new global::PosTouch.AppControl.ucNumeric();
            this.lblCustomer = new global::System.Windows.Forms.Label();
            this.label5 = new global::System.Windows.Forms.Label();
            this.pCustomerDetails = new global::PosBar.PanelX();
            this.pDetails = new global::PosBar.PanelX();
            this.pCustomer = new global::PosBar.PanelX();
            this.panelX6 = new global::PosBar.PanelX();
            this.lblLevel = new global::System.Windows.Forms.Label();
            this.label4 = new global::System.Windows.Forms.Label();
            this.panelX5 = new global::PosBar.PanelX();
            this.lblCustomerTel = new global::System.Windows.Forms.Label();
            this.label3 = new global::System.Windows.Forms.Label();
            this.panelX4 = new global::PosBar.PanelX();
            this.lblCustomerName = new global::System.Windows.Forms.Label();
            this.label2 = new global::System.Windows.Forms.Label();
            this.panelX2 = new global::PosBar.PanelX();
            this.pbtnEdit = new global::PosBar.PushButton();
            this.pbtnServe = new global::PosBar.PushButton();
            this.pbtnHangOrderItemPrev = new global::PosBar.PushButton();
            this.pbtnHangOrderItemNext = new global::PosBar.PushButton();
            this.pbtnSplitCancel = new global::PosBar.PushButton();
            this.pbtnSplitOk = new global::PosBar.PushButton();
            this.pbtnTakeOrder = new global::PosBar.PushButton();
            this.pbtnRemove = new global::PosBar.PushButton();
            this.pbtnCashier = new global::PosBar.PushButton();
            this.pbtnDeliveryPrint = new global::PosBar.PushButton();
            this.pbtnSplit = new global::PosBar.PushButton();
            this.pictureBox2 = new global::System.Windows.Forms.PictureBox();
            this.lblRemark = new global::System.Windows.Forms.Label();
            this.pbRemark = new global::System.Windows.Forms.PictureBox();
            this.lblCashier = new global::System.Windows.Forms.Label();
            this.label1 = new global::System.Windows.Forms.Label();
            this.lblQty = new global::System.Windows.Forms.Label();
            this.panelX1 = new global::PosBar.PanelX();
            this.lblQtyTitle = new global::System.Windows.Forms.Label();
            this.lblPNameTitle = new global::System.Windows.Forms.Label();
            this.lblSellPriceTitle = new global::System.Windows.Forms.Label();
            this.lblTotalAmount = new global::System.Windows.Forms.Label();
            this.pbtnShowKeyboard = new global::PosBar.PushButton();
            this.pnlHangOrderItem = new global::PosBar.Repeater();
            this.rHangOrderItem = new global::PosBar.Repeater();
            this.pnlServing = new global::PosBar.PanelX();
            this.pbtnKnown = new global::PosBar.PushButton();
            this.pnlOrder = new global::PosBar.PanelX();
            this.btnEmpty = new global::PosBar.PushButton();
            this.pnlOrderPage = new global::PosBar.PanelX();
            this.pnlHangOrderPage = new global::PosBar.PanelX();
            this.pbtnHangOrderPrev = new global::PosBar.PushButton();
            this.pbtnHangOrderNext = new global::PosBar.PushButton();
            this.rHangOrder = new global::PosBar.Repeater();
            this.pnlOrderTitle = new global::PosBar.PanelX();
            this.cmsServing.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.panelX3.SuspendLayout();
            this.pnlOrderDetail.SuspendLayout();
            this.pRemarkEditor.SuspendLayout();
            this.pnlEditPrice.SuspendLayout();
            this.pCustomerDetails.SuspendLayout();
            this.panelX6.SuspendLayout();
            this.panelX5.SuspendLayout();
            this.panelX4.SuspendLayout();
            this.panelX2.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.pbRemark)).BeginInit();
            this.panelX1.SuspendLayout();
            this.pnlHangOrderItem.SuspendLayout();
            this.pnlServing.SuspendLayout();
            this.pnlOrder.SuspendLayout();
            this.pnlOrderPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsServing
            // 
            this.cmsServing.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.cmsServing.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
            this.tsmiServeDishes,
            this.toolStripSeparator1,
            this.tsmiReturnDishes,
            this.tss,
            this.tsmiUrgedDishes});
            this.cmsServing.Name = "contextMenuStrip";
            this.cmsServing.ShowImageMargin = false;
            this.cmsServing.Size = new global::System.Drawing.Size(103, 82);
            this.cmsServing.Opening += new global::System.ComponentModel.CancelEventHandler(this.cmsServing_Opening);
            // 
            // tsmiServeDishes
            // 
            this.tsmiServeDishes.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.tsmiServeDishes.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.tsmiServeDishes.Name = "tsmiServeDishes";
            this.tsmiServeDishes.Size = new global::System.Drawing.Size(102, 22);
            this.tsmiServeDishes.Text = "已上菜";
            this.tsmiServeDishes.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.tsmiServeDishes.Click += new global::System.EventHandler(this.tsmiServeDishes_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new global::System.Drawing.Size(99, 6);
            // 
            // tsmiReturnDishes
            // 
            this.tsmiReturnDishes.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.tsmiReturnDishes.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.tsmiReturnDishes.Name = "tsmiReturnDishes";
            this.tsmiReturnDishes.Size = new global::System.Drawing.Size(102, 22);
            this.tsmiReturnDishes.Text = "未上菜";
            this.tsmiReturnDishes.Click += new global::System.EventHandler(this.tsmiReturnDishes_Click);
            // 
            // tss
            // 
            this.tss.Name = "tss";
            this.tss.Size = new global::System.Drawing.Size(99, 6);
            // 
            // tsmiUrgedDishes
            // 
            this.tsmiUrgedDishes.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.tsmiUrgedDishes.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.tsmiUrgedDishes.Name = "tsmiUrgedDishes";
            this.tsmiUrgedDishes.Size = new global::System.Drawing.Size(102, 22);
            this.tsmiUrgedDishes.Text = "催菜";
            this.tsmiUrgedDishes.Click += new global::System.EventHandler(this.tsmiUrgedDishes_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContent.BackColor = global::System.Drawing.Color.White;
            this.pnlContent.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.pnlContent.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pnlContent.BorderBottom = 0F;
            this.pnlContent.BorderColor = global::System.Drawing.Color.Empty;
            this.pnlContent.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlContent.BorderLeft = 0F;
            this.pnlContent.BorderRight = 0F;
            this.pnlContent.BorderTop = 0F;
            this.pnlContent.Controls.Add(this.panelX3);
            this.pnlContent.Controls.Add(this.pnlOrderDetail);
            this.pnlContent.Controls.Add(this.pnlOrder);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new global::System.Drawing.Point(0, 0);
            this.pnlContent.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = 0;
            this.pnlContent.Size = new global::System.Drawing.Size(1024, 668);
            this.pnlContent.TabIndex = 19;
            this.pnlContent.TabStop = false;
            // 
            // panelX3
            // 
            this.panelX3.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX3.BorderBottom = 1F;
            this.panelX3.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(222)))), ((int)(((byte)(215)))));
            this.panelX3.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX3.BorderLeft = 0F;
            this.panelX3.BorderRight = 0F;
            this.panelX3.BorderTop = 0F;
            this.panelX3.Controls.Add(this.pbtnClear);
            this.panelX3.Controls.Add(this.sbSearch);
            this.panelX3.Controls.Add(this.txtSearch);
            this.panelX3.Controls.Add(this.pbtnSearch);
            this.panelX3.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX3.Image = null;
            this.panelX3.IsInnerBorder = false;
            this.panelX3.Location = new global::System.Drawing.Point(0, 0);
            this.panelX3.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX3.Name = "panelX3";
            this.panelX3.ShowTextWith = 0;
            this.panelX3.Size = new global::System.Drawing.Size(283, 40);
            this.panelX3.TabIndex = 5;
            this.panelX3.TabStop = false;
            this.panelX3.Visible = false;
            // 
            // pbtnClear
            // 
            this.pbtnClear.Anchor = global::System.Windows.Forms.AnchorStyles.Top;
            this.pbtnClear.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.CheckText = null;
            this.pbtnClear.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.Flag = 0L;
            this.pbtnClear.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnClear.ForeColor = global::System.Drawing.Color.White;
            this.pbtnClear.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnClear.HalfFaceWidth = 0;
            this.pbtnClear.HeadLined = false;
            this.pbtnClear.Image = global::PosTouch.Properties.Resources.close1;
            this.pbtnClear.IsEnableColor = true;
            this.pbtnClear.KeepMessage = null;
            this.pbtnClear.Location = new global::System.Drawing.Point(184, 8);
            this.pbtnClear.MaxImageSize = new global::System.Drawing.Point(12, 12);
            this.pbtnClear.Name = "pbtnClear";
            this.pbtnClear.OverColor = null;
            this.pbtnClear.Radius = 24;
            this.pbtnClear.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.Size = new global::System.Drawing.Size(24, 24);
            this.pbtnClear.TabIndex = 0;
            this.pbtnClear.TabStop = false;
            this.pbtnClear.Click += new global::System.EventHandler(this.pbtnClear_Click);
            // 
            // sbSearch
            // 
            this.sbSearch.BorderWidth = 1;
            this.sbSearch.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.sbSearch.HandleHorzWidth = 2;
            this.sbSearch.Location = new global::System.Drawing.Point(10, 12);
            this.sbSearch.Name = "sbSearch";
            this.sbSearch.Size = new global::System.Drawing.Size(16, 16);
            this.sbSearch.TabIndex = 0;
            this.sbSearch.TabStop = false;
            // 
            // txtSearch
            // 
            this.txtSearch.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.txtSearch.DisablePaste = false;
            this.txtSearch.Flag = 0L;
            this.txtSearch.Location = new global::System.Drawing.Point(34, 12);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new global::System.Drawing.Size(144, 14);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.WaterText = "搜索牌号";
            this.txtSearch.KeyDown += new global::System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // pbtnSearch
            // 
            this.pbtnSearch.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSearch.BackColor = global::System.Drawing.Color.White;
            this.pbtnSearch.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.CheckText = null;
            this.pbtnSearch.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.Flag = 0L;
            this.pbtnSearch.ForeColor = global::System.Drawing.Color.White;
            this.pbtnSearch.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnSearch.HalfFaceWidth = 0;
            this.pbtnSearch.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnSearch.HeadLined = false;
            this.pbtnSearch.Image = null;
            this.pbtnSearch.IsEnableColor = true;
            this.pbtnSearch.KeepMessage = null;
            this.pbtnSearch.Location = new global::System.Drawing.Point(210, 4);
            this.pbtnSearch.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnSearch.Name = "pbtnSearch";
            this.pbtnSearch.OverColor = null;
            this.pbtnSearch.Radius = 2;
            this.pbtnSearch.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.Size = new global::System.Drawing.Size(70, 32);
            this.pbtnSearch.TabIndex = 0;
            this.pbtnSearch.TabStop = false;
            this.pbtnSearch.Text = "搜索";
            this.pbtnSearch.Click += new global::System.EventHandler(this.pbtnSearch_Click);
            // 
            // pnlOrderDetail
            // 
            this.pnlOrderDetail.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pnlOrderDetail.Controls.Add(this.lblyifuqing);
            this.pnlOrderDetail.Controls.Add(this.lblGuider);
            this.pnlOrderDetail.Controls.Add(this.pRemarkEditor);
            this.pnlOrderDetail.Controls.Add(this.pnlEditPrice);
            this.pnlOrderDetail.Controls.Add(this.nKeyboard);
            this.pnlOrderDetail.Controls.Add(this.lblCustomer);
            this.pnlOrderDetail.Controls.Add(this.label5);
            this.pnlOrderDetail.Controls.Add(this.pCustomerDetails);
            this.pnlOrderDetail.Controls.Add(this.panelX2);
            this.pnlOrderDetail.Controls.Add(this.pictureBox2);
            this.pnlOrderDetail.Controls.Add(this.lblRemark);
            this.pnlOrderDetail.Controls.Add(this.pbRemark);
            this.pnlOrderDetail.Controls.Add(this.lblCashier);
            this.pnlOrderDetail.Controls.Add(this.label1);
            this.pnlOrderDetail.Controls.Add(this.lblQty);
            this.pnlOrderDetail.Controls.Add(this.panelX1);
            this.pnlOrderDetail.Controls.Add(this.lblTotalAmount);
            this.pnlOrderDetail.Controls.Add(this.pbtnShowKeyboard);
            this.pnlOrderDetail.Controls.Add(this.pnlHangOrderItem);
            this.pnlOrderDetail.Controls.Add(this.pnlServing);
            this.pnlOrderDetail.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pnlOrderDetail.Location = new global::System.Drawing.Point(286, 0);
            this.pnlOrderDetail.Name = "pnlOrderDetail";
            this.pnlOrderDetail.Size = new global::System.Drawing.Size(738, 668);
            this.pnlOrderDetail.TabIndex = 0;
            // 
            // lblyifuqing
            // 
            this.lblyifuqing.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblyifuqing.AutoSize = true;
            this.lblyifuqing.BackColor = global::System.Drawing.Color.Transparent;
            this.lblyifuqing.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.lblyifuqing.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.lblyifuqing.Location = new global::System.Drawing.Point(438, 578);
            this.lblyifuqing.Name = "lblyifuqing";
            this.lblyifuqing.Size = new global::System.Drawing.Size(93, 16);
            this.lblyifuqing.TabIndex = 9;
            this.lblyifuqing.Text = "本单已付清";
            this.lblyifuqing.Visible = false;
            // 
            // lblGuider
            // 
            this.lblGuider.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.lblGuider.AutoSize = true;
            this.lblGuider.BackColor = global::System.Drawing.Color.Transparent;
            this.lblGuider.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblGuider.Location = new global::System.Drawing.Point(161, 581);
            this.lblGuider.Name = "lblGuider";
            this.lblGuider.Size = new global::System.Drawing.Size(76, 16);
            this.lblGuider.TabIndex = 8;
            this.lblGuider.Text = "导购员：";
            this.lblGuider.Visible = false;
            // 
            // pRemarkEditor
            // 
            this.pRemarkEditor.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pRemarkEditor.BorderBottom = 1F;
            this.pRemarkEditor.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pRemarkEditor.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pRemarkEditor.BorderLeft = 1F;
            this.pRemarkEditor.BorderRight = 1F;
            this.pRemarkEditor.BorderTop = 1F;
            this.pRemarkEditor.Controls.Add(this.txtRemark);
            this.pRemarkEditor.Image = null;
            this.pRemarkEditor.IsInnerBorder = false;
            this.pRemarkEditor.Location = new global::System.Drawing.Point(24, 41);
            this.pRemarkEditor.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pRemarkEditor.Name = "pRemarkEditor";
            this.pRemarkEditor.ShowTextWith = 0;
            this.pRemarkEditor.Size = new global::System.Drawing.Size(330, 204);
            this.pRemarkEditor.TabIndex = 7;
            this.pRemarkEditor.TabStop = false;
            this.pRemarkEditor.Visible = false;
            // 
            // txtRemark
            // 
            this.txtRemark.BackColor = global::System.Drawing.Color.White;
            this.txtRemark.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.txtRemark.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.txtRemark.Location = new global::System.Drawing.Point(6, 5);
            this.txtRemark.Multiline = true;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.ReadOnly = true;
            this.txtRemark.Size = new global::System.Drawing.Size(318, 195);
            this.txtRemark.TabIndex = 0;
            // 
            // pnlEditPrice
            // 
            this.pnlEditPrice.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlEditPrice.Controls.Add(this.pbtnCancel);
            this.pnlEditPrice.Controls.Add(this.pbtnSavePrice);
            this.pnlEditPrice.Controls.Add(this.txtEditPrice);
            this.pnlEditPrice.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
            this.pnlEditPrice.Location = new global::System.Drawing.Point(275, 279);
            this.pnlEditPrice.Name = "pnlEditPrice";
            this.pnlEditPrice.Size = new global::System.Drawing.Size(163, 37);
            this.pnlEditPrice.TabIndex = 0;
            this.pnlEditPrice.Visible = false;
            // 
            // pbtnCancel
            // 
            this.pbtnCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnCancel.Bordered = false;
            this.pbtnCancel.CheckText = null;
            this.pbtnCancel.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancel.Flag = 0L;
            this.pbtnCancel.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCancel.ForeColor = global::System.Drawing.Color.White;
            this.pbtnCancel.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnCancel.HalfFaceWidth = 0;
            this.pbtnCancel.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancel.HeadLined = false;
            this.pbtnCancel.Image = null;
            this.pbtnCancel.IsEnableColor = true;
            this.pbtnCancel.KeepMessage = null;
            this.pbtnCancel.Location = new global::System.Drawing.Point(118, 1);
            this.pbtnCancel.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnCancel.Name = "pbtnCancel";
            this.pbtnCancel.OverColor = null;
            this.pbtnCancel.Radius = 0;
            this.pbtnCancel.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancel.Size = new global::System.Drawing.Size(42, 33);
            this.pbtnCancel.TabIndex = 48;
            this.pbtnCancel.TabStop = false;
            this.pbtnCancel.Tag = "";
            this.pbtnCancel.Text = "取消";
            this.pbtnCancel.Click += new global::System.EventHandler(this.pbtnCancel_Click);
            // 
            // pbtnSavePrice
            // 
            this.pbtnSavePrice.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSavePrice.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnSavePrice.CheckText = null;
            this.pbtnSavePrice.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnSavePrice.Flag = 0L;
            this.pbtnSavePrice.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSavePrice.ForeColor = global::System.Drawing.Color.White;
            this.pbtnSavePrice.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnSavePrice.HalfFaceWidth = 0;
            this.pbtnSavePrice.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(165)))), ((int)(((byte)(213)))), ((int)(((byte)(129)))));
            this.pbtnSavePrice.HeadLined = false;
            this.pbtnSavePrice.Image = null;
            this.pbtnSavePrice.IsEnableColor = true;
            this.pbtnSavePrice.KeepMessage = null;
            this.pbtnSavePrice.Location = new global::System.Drawing.Point(69, 1);
            this.pbtnSavePrice.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnSavePrice.Name = "pbtnSavePrice";
            this.pbtnSavePrice.OverColor = null;
            this.pbtnSavePrice.Radius = 2;
            this.pbtnSavePrice.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnSavePrice.Size = new global::System.Drawing.Size(50, 33);
            this.pbtnSavePrice.TabIndex = 48;
            this.pbtnSavePrice.TabStop = false;
            this.pbtnSavePrice.Tag = "";
            this.pbtnSavePrice.Text = "确认";
            this.pbtnSavePrice.Click += new global::System.EventHandler(this.pbtnSavePrice_Click);
            // 
            // txtEditPrice
            // 
            this.txtEditPrice.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.txtEditPrice.ImeMode = global::System.Windows.Forms.ImeMode.Disable;
            this.txtEditPrice.Location = new global::System.Drawing.Point(7, 9);
            this.txtEditPrice.MaxLength = 8;
            this.txtEditPrice.Name = "txtEditPrice";
            this.txtEditPrice.Size = new global::System.Drawing.Size(58, 19);
            this.txtEditPrice.TabIndex = 0;
            this.txtEditPrice.TextChanged += new global::System.EventHandler(this.txtEditPrice_TextChanged);
            // 
            // nKeyboard
            // 
            this.nKeyboard.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(107)))), ((int)(((byte)(107)))), ((int)(((byte)(107)))));
            this.nKeyboard.Font = new global::System.Drawing.Font("宋体", 20F);
            this.nKeyboard.ForeColor = global::System.Drawing.Color.White;
            this.nKeyboard.Location = new global::System.Drawing.Point(613, 502);
            this.nKeyboard.Name = "nKeyboard";
            this.nKeyboard.Size = new global::System.Drawing.Size(400, 240);
            this.nKeyboard.TabIndex = 0;
            this.nKeyboard.Visible = false;
            this.nKeyboard.Click += new global::System.EventHandler(nKeyboard_Click);
            // 
            // lblCustomer
            // 
            this.lblCustomer.AutoSize = true;
            this.lblCustomer.BackColor = global::System.Drawing.Color.Transparent;
            this.lblCustomer.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomer.Location = new global::System.Drawing.Point(456, 18);
            this.lblCustomer.Name = "lblCustomer";
            this.lblCustomer.Size = new global::System.Drawing.Size(42, 16);
            this.lblCustomer.TabIndex = 0;
            this.lblCustomer.Text = "姓名";
            this.lblCustomer.Click += new global::System.EventHandler(this.lblCustomer_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = global::System.Drawing.Color.Transparent;
            this.label5.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.label5.Location = new global::System.Drawing.Point(410, 17);
            this.label5.Margin = new global::System.Windows.Forms.Padding(0);
            this.label5.Name = "label5";
            this.label5.Size = new global::System.Drawing.Size(59, 16);
            this.label5.TabIndex = 6;
            this.label5.Text = "会员：";
            this.label5.Click += new global::System.EventHandler(this.lblCustomer_Click);
            // 
            // pCustomerDetails
            // 
            this.pCustomerDetails.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pCustomerDetails.BorderBottom = 1F;
            this.pCustomerDetails.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pCustomerDetails.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pCustomerDetails.BorderLeft = 1F;
            this.pCustomerDetails.BorderRight = 1F;
            this.pCustomerDetails.BorderTop = 1F;
            this.pCustomerDetails.Controls.Add(this.pDetails);
            this.pCustomerDetails.Controls.Add(this.pCustomer);
            this.pCustomerDetails.Controls.Add(this.panelX6);
            this.pCustomerDetails.Controls.Add(this.panelX5);
            this.pCustomerDetails.Controls.Add(this.panelX4);
            this.pCustomerDetails.Image = null;
            this.pCustomerDetails.IsInnerBorder = false;
            this.pCustomerDetails.Location = new global::System.Drawing.Point(387, 41);
            this.pCustomerDetails.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pCustomerDetails.Name = "pCustomerDetails";
            this.pCustomerDetails.ShowTextWith = 0;
            this.pCustomerDetails.Size = new global::System.Drawing.Size(243, 204);
            this.pCustomerDetails.TabIndex = 0;
            this.pCustomerDetails.TabStop = false;
            this.pCustomerDetails.Visible = false;
            // 
            // pDetails
            // 
            this.pDetails.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pDetails.BaseColor = global::System.Drawing.Color.Empty;
            this.pDetails.BorderBottom = 0F;
            this.pDetails.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pDetails.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pDetails.BorderLeft = 0F;
            this.pDetails.BorderRight = 1F;
            this.pDetails.BorderTop = 0F;
            this.pDetails.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.pDetails.Image = null;
            this.pDetails.IsInnerBorder = false;
            this.pDetails.Location = new global::System.Drawing.Point(12, 160);
            this.pDetails.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pDetails.Name = "pDetails";
            this.pDetails.ShowTextWith = 0;
            this.pDetails.Size = new global::System.Drawing.Size(121, 38);
            this.pDetails.TabIndex = 5;
            this.pDetails.TabStop = false;
            this.pDetails.Text = "查看详细";
            this.pDetails.Click += new global::System.EventHandler(this.pDetails_Click);
            // 
            // pCustomer
            // 
            this.pCustomer.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pCustomer.BaseColor = global::System.Drawing.Color.Empty;
            this.pCustomer.BorderBottom = 0F;
            this.pCustomer.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pCustomer.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pCustomer.BorderLeft = 0F;
            this.pCustomer.BorderRight = 0F;
            this.pCustomer.BorderTop = 0F;
            this.pCustomer.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.pCustomer.Image = null;
            this.pCustomer.IsInnerBorder = false;
            this.pCustomer.Location = new global::System.Drawing.Point(139, 160);
            this.pCustomer.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pCustomer.Name = "pCustomer";
            this.pCustomer.ShowTextWith = 0;
            this.pCustomer.Size = new global::System.Drawing.Size(101, 38);
            this.pCustomer.TabIndex = 5;
            this.pCustomer.TabStop = false;
            this.pCustomer.Text = "更换会员";
            this.pCustomer.Click += new global::System.EventHandler(this.pCustomer_Click);
            // 
            // panelX6
            // 
            this.panelX6.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panelX6.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX6.BorderBottom = 1F;
            this.panelX6.BorderColor = global::System.Drawing.Color.DarkGray;
            this.panelX6.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX6.BorderLeft = 0F;
            this.panelX6.BorderRight = 0F;
            this.panelX6.BorderTop = 0F;
            this.panelX6.Controls.Add(this.lblLevel);
            this.panelX6.Controls.Add(this.label4);
            this.panelX6.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX6.Image = null;
            this.panelX6.IsInnerBorder = false;
            this.panelX6.Location = new global::System.Drawing.Point(3, 113);
            this.panelX6.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX6.Name = "panelX6";
            this.panelX6.ShowTextWith = 0;
            this.panelX6.Size = new global::System.Drawing.Size(237, 38);
            this.panelX6.TabIndex = 4;
            this.panelX6.TabStop = false;
            // 
            // lblLevel
            // 
            this.lblLevel.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblLevel.AutoSize = true;
            this.lblLevel.BackColor = global::System.Drawing.Color.Transparent;
            this.lblLevel.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblLevel.Location = new global::System.Drawing.Point(56, 5);
            this.lblLevel.Name = "lblLevel";
            this.lblLevel.Size = new global::System.Drawing.Size(59, 16);
            this.lblLevel.TabIndex = 8;
            this.lblLevel.Text = "等级：";
            // 
            // label4
            // 
            this.label4.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.BackColor = global::System.Drawing.Color.Transparent;
            this.label4.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.label4.Location = new global::System.Drawing.Point(9, 5);
            this.label4.Name = "label4";
            this.label4.Size = new global::System.Drawing.Size(59, 16);
            this.label4.TabIndex = 7;
            this.label4.Text = "等级：";
            // 
            // panelX5
            // 
            this.panelX5.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panelX5.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX5.BorderBottom = 1F;
            this.panelX5.BorderColor = global::System.Drawing.Color.DarkGray;
            this.panelX5.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX5.BorderLeft = 0F;
            this.panelX5.BorderRight = 0F;
            this.panelX5.BorderTop = 0F;
            this.panelX5.Controls.Add(this.lblCustomerTel);
            this.panelX5.Controls.Add(this.label3);
            this.panelX5.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX5.Image = null;
            this.panelX5.IsInnerBorder = false;
            this.panelX5.Location = new global::System.Drawing.Point(4, 62);
            this.panelX5.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX5.Name = "panelX5";
            this.panelX5.ShowTextWith = 0;
            this.panelX5.Size = new global::System.Drawing.Size(237, 38);
            this.panelX5.TabIndex = 3;
            this.panelX5.TabStop = false;
            // 
            // lblCustomerTel
            // 
            this.lblCustomerTel.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblCustomerTel.AutoSize = true;
            this.lblCustomerTel.BackColor = global::System.Drawing.Color.Transparent;
            this.lblCustomerTel.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomerTel.Location = new global::System.Drawing.Point(54, 7);
            this.lblCustomerTel.Name = "lblCustomerTel";
            this.lblCustomerTel.Size = new global::System.Drawing.Size(59, 16);
            this.lblCustomerTel.TabIndex = 7;
            this.lblCustomerTel.Text = "电话：";
            // 
            // label3
            // 
            this.label3.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.BackColor = global::System.Drawing.Color.Transparent;
            this.label3.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.label3.Location = new global::System.Drawing.Point(8, 6);
            this.label3.Name = "label3";
            this.label3.Size = new global::System.Drawing.Size(59, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "电话：";
            // 
            // panelX4
            // 
            this.panelX4.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panelX4.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX4.BorderBottom = 1F;
            this.panelX4.BorderColor = global::System.Drawing.Color.DarkGray;
            this.panelX4.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX4.BorderLeft = 0F;
            this.panelX4.BorderRight = 0F;
            this.panelX4.BorderTop = 0F;
            this.panelX4.Controls.Add(this.lblCustomerName);
            this.panelX4.Controls.Add(this.label2);
            this.panelX4.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX4.Image = null;
            this.panelX4.IsInnerBorder = false;
            this.panelX4.Location = new global::System.Drawing.Point(3, 14);
            this.panelX4.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX4.Name = "panelX4";
            this.panelX4.ShowTextWith = 0;
            this.panelX4.Size = new global::System.Drawing.Size(237, 38);
            this.panelX4.TabIndex = 2;
            this.panelX4.TabStop = false;
            // 
            // lblCustomerName
            // 
            this.lblCustomerName.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblCustomerName.AutoSize = true;
            this.lblCustomerName.BackColor = global::System.Drawing.Color.Transparent;
            this.lblCustomerName.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomerName.Location = new global::System.Drawing.Point(56, 3);
            this.lblCustomerName.Name = "lblCustomerName";
            this.lblCustomerName.Size = new global::System.Drawing.Size(59, 16);
            this.lblCustomerName.TabIndex = 2;
            this.lblCustomerName.Text = "姓名：";
            // 
            // label2
            // 
            this.label2.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.BackColor = global::System.Drawing.Color.Transparent;
            this.label2.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.label2.Location = new global::System.Drawing.Point(9, 4);
            this.label2.Name = "label2";
            this.label2.Size = new global::System.Drawing.Size(59, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "姓名：";
            // 
            // panelX2
            // 
            this.panelX2.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panelX2.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX2.BorderBottom = 0F;
            this.panelX2.BorderColor = global::System.Drawing.Color.DarkGray;
            this.panelX2.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX2.BorderLeft = 0F;
            this.panelX2.BorderRight = 0F;
            this.panelX2.BorderTop = 1F;
            this.panelX2.Controls.Add(this.pbtnEdit);
            this.panelX2.Controls.Add(this.pbtnServe);
            this.panelX2.Controls.Add(this.pbtnHangOrderItemPrev);
            this.panelX2.Controls.Add(this.pbtnHangOrderItemNext);
            this.panelX2.Controls.Add(this.pbtnSplitCancel);
            this.panelX2.Controls.Add(this.pbtnSplitOk);
            this.panelX2.Controls.Add(this.pbtnTakeOrder);
            this.panelX2.Controls.Add(this.pbtnRemove);
            this.panelX2.Controls.Add(this.pbtnCashier);
            this.panelX2.Controls.Add(this.pbtnDeliveryPrint);
            this.panelX2.Controls.Add(this.pbtnSplit);
            this.panelX2.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX2.Image = null;
            this.panelX2.IsInnerBorder = false;
            this.panelX2.Location = new global::System.Drawing.Point(0, 604);
            this.panelX2.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX2.Name = "panelX2";
            this.panelX2.ShowTextWith = 0;
            this.panelX2.Size = new global::System.Drawing.Size(738, 60);
            this.panelX2.TabIndex = 5;
            this.panelX2.TabStop = false;
            // 
            // pbtnEdit
            // 
            this.pbtnEdit.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnEdit.BackColor = global::System.Drawing.Color.White;
            this.pbtnEdit.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.CheckText = null;
            this.pbtnEdit.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.Flag = 0L;
            this.pbtnEdit.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Bold);
            this.pbtnEdit.ForeColor = global::System.Drawing.Color.White;
            this.pbtnEdit.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnEdit.HalfFaceWidth = 0;
            this.pbtnEdit.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnEdit.HeadLined = false;
            this.pbtnEdit.Image = null;
            this.pbtnEdit.IsEnableColor = true;
            this.pbtnEdit.KeepMessage = null;
            this.pbtnEdit.Location = new global::System.Drawing.Point(508, 12);
            this.pbtnEdit.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnEdit.Name = "pbtnEdit";
            this.pbtnEdit.OverColor = null;
            this.pbtnEdit.Radius = 2;
            this.pbtnEdit.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnEdit.TabIndex = 1;
            this.pbtnEdit.TabStop = false;
            this.pbtnEdit.Text = "再编辑";
            this.pbtnEdit.Visible = false;
            this.pbtnEdit.Click += new global::System.EventHandler(this.pbtnEdit_Click);
            // 
            // pbtnServe
            // 
            this.pbtnServe.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnServe.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnServe.CheckText = null;
            this.pbtnServe.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnServe.Flag = 0L;
            this.pbtnServe.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnServe.ForeColor = global::System.Drawing.Color.White;
            this.pbtnServe.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnServe.HalfFaceWidth = 0;
            this.pbtnServe.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnServe.HeadLined = false;
            this.pbtnServe.Image = null;
            this.pbtnServe.IsEnableColor = true;
            this.pbtnServe.KeepMessage = null;
            this.pbtnServe.Location = new global::System.Drawing.Point(613, 12);
            this.pbtnServe.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnServe.Name = "pbtnServe";
            this.pbtnServe.OverColor = null;
            this.pbtnServe.Radius = 2;
            this.pbtnServe.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnServe.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnServe.TabIndex = 0;
            this.pbtnServe.TabStop = false;
            this.pbtnServe.Text = "叫起";
            this.pbtnServe.Visible = false;
            this.pbtnServe.Click += new global::System.EventHandler(this.pbtnServe_Click);
            // 
            // pbtnHangOrderItemPrev
            // 
            this.pbtnHangOrderItemPrev.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemPrev.CheckText = null;
            this.pbtnHangOrderItemPrev.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemPrev.Flag = 0L;
            this.pbtnHangOrderItemPrev.ForeColor = global::System.Drawing.Color.White;
            this.pbtnHangOrderItemPrev.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnHangOrderItemPrev.HalfFaceWidth = 0;
            this.pbtnHangOrderItemPrev.HeadLined = false;
            this.pbtnHangOrderItemPrev.Image = null;
            this.pbtnHangOrderItemPrev.IsEnableColor = true;
            this.pbtnHangOrderItemPrev.KeepMessage = null;
            this.pbtnHangOrderItemPrev.Location = new global::System.Drawing.Point(23, 12);
            this.pbtnHangOrderItemPrev.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnHangOrderItemPrev.Name = "pbtnHangOrderItemPrev";
            this.pbtnHangOrderItemPrev.OverColor = null;
            this.pbtnHangOrderItemPrev.Radius = 2;
            this.pbtnHangOrderItemPrev.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemPrev.Size = new global::System.Drawing.Size(79, 40);
            this.pbtnHangOrderItemPrev.TabIndex = 0;
            this.pbtnHangOrderItemPrev.TabStop = false;
            this.pbtnHangOrderItemPrev.Text = "▲上移";
            this.pbtnHangOrderItemPrev.Visible = false;
            this.pbtnHangOrderItemPrev.Click += new global::System.EventHandler(this.pbtnHangOrderItemPrev_Click);
            // 
            // pbtnHangOrderItemNext
            // 
            this.pbtnHangOrderItemNext.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemNext.CheckText = null;
            this.pbtnHangOrderItemNext.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemNext.Flag = 0L;
            this.pbtnHangOrderItemNext.ForeColor = global::System.Drawing.Color.White;
            this.pbtnHangOrderItemNext.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnHangOrderItemNext.HalfFaceWidth = 0;
            this.pbtnHangOrderItemNext.HeadLined = false;
            this.pbtnHangOrderItemNext.Image = null;
            this.pbtnHangOrderItemNext.IsEnableColor = true;
            this.pbtnHangOrderItemNext.KeepMessage = null;
            this.pbtnHangOrderItemNext.Location = new global::System.Drawing.Point(103, 12);
            this.pbtnHangOrderItemNext.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnHangOrderItemNext.Name = "pbtnHangOrderItemNext";
            this.pbtnHangOrderItemNext.OverColor = null;
            this.pbtnHangOrderItemNext.Radius = 2;
            this.pbtnHangOrderItemNext.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderItemNext.Size = new global::System.Drawing.Size(79, 40);
            this.pbtnHangOrderItemNext.TabIndex = 0;
            this.pbtnHangOrderItemNext.TabStop = false;
            this.pbtnHangOrderItemNext.Text = "下移 ▼";
            this.pbtnHangOrderItemNext.Visible = false;
            this.pbtnHangOrderItemNext.Click += new global::System.EventHandler(this.pbtnHangOrderItemNext_Click);
            // 
            // pbtnSplitCancel
            // 
            this.pbtnSplitCancel.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSplitCancel.BackColor = global::System.Drawing.Color.White;
            this.pbtnSplitCancel.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnSplitCancel.CheckText = null;
            this.pbtnSplitCancel.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnSplitCancel.Flag = 0L;
            this.pbtnSplitCancel.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSplitCancel.ForeColor = global::System.Drawing.Color.White;
            this.pbtnSplitCancel.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnSplitCancel.HalfFaceWidth = 0;
            this.pbtnSplitCancel.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnSplitCancel.HeadLined = false;
            this.pbtnSplitCancel.Image = null;
            this.pbtnSplitCancel.IsEnableColor = true;
            this.pbtnSplitCancel.KeepMessage = null;
            this.pbtnSplitCancel.Location = new global::System.Drawing.Point(508, 12);
            this.pbtnSplitCancel.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnSplitCancel.Name = "pbtnSplitCancel";
            this.pbtnSplitCancel.OverColor = null;
            this.pbtnSplitCancel.Radius = 2;
            this.pbtnSplitCancel.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnSplitCancel.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnSplitCancel.TabIndex = 0;
            this.pbtnSplitCancel.TabStop = false;
            this.pbtnSplitCancel.Text = "取消拆单";
            this.pbtnSplitCancel.Visible = false;
            this.pbtnSplitCancel.Click += new global::System.EventHandler(this.pbtnSplitCancel_Click);
            // 
            // pbtnSplitOk
            // 
            this.pbtnSplitOk.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSplitOk.BackColor = global::System.Drawing.Color.White;
            this.pbtnSplitOk.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSplitOk.CheckText = null;
            this.pbtnSplitOk.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSplitOk.Flag = 0L;
            this.pbtnSplitOk.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSplitOk.ForeColor = global::System.Drawing.Color.White;
            this.pbtnSplitOk.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnSplitOk.HalfFaceWidth = 0;
            this.pbtnSplitOk.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnSplitOk.HeadLined = false;
            this.pbtnSplitOk.Image = null;
            this.pbtnSplitOk.IsEnableColor = true;
            this.pbtnSplitOk.KeepMessage = null;
            this.pbtnSplitOk.Location = new global::System.Drawing.Point(613, 12);
            this.pbtnSplitOk.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnSplitOk.Name = "pbtnSplitOk";
            this.pbtnSplitOk.OverColor = null;
            this.pbtnSplitOk.Radius = 2;
            this.pbtnSplitOk.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSplitOk.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnSplitOk.TabIndex = 0;
            this.pbtnSplitOk.TabStop = false;
            this.pbtnSplitOk.Text = "确认拆单";
            this.pbtnSplitOk.Visible = false;
            this.pbtnSplitOk.Click += new global::System.EventHandler(this.pbtnSplitOk_Click);
            // 
            // pbtnTakeOrder
            // 
            this.pbtnTakeOrder.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTakeOrder.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnTakeOrder.CheckText = null;
            this.pbtnTakeOrder.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnTakeOrder.Flag = 0L;
            this.pbtnTakeOrder.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTakeOrder.ForeColor = global::System.Drawing.Color.White;
            this.pbtnTakeOrder.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnTakeOrder.HalfFaceWidth = 0;
            this.pbtnTakeOrder.HeadLined = false;
            this.pbtnTakeOrder.Image = null;
            this.pbtnTakeOrder.IsEnableColor = true;
            this.pbtnTakeOrder.KeepMessage = null;
            this.pbtnTakeOrder.Location = new global::System.Drawing.Point(508, 12);
            this.pbtnTakeOrder.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnTakeOrder.Name = "pbtnTakeOrder";
            this.pbtnTakeOrder.OverColor = null;
            this.pbtnTakeOrder.Radius = 2;
            this.pbtnTakeOrder.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnTakeOrder.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnTakeOrder.TabIndex = 0;
            this.pbtnTakeOrder.TabStop = false;
            this.pbtnTakeOrder.Text = "追加";
            this.pbtnTakeOrder.Visible = false;
            this.pbtnTakeOrder.Click += new global::System.EventHandler(this.pbtnTakeOrder_Click);
            // 
            // pbtnRemove
            // 
            this.pbtnRemove.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnRemove.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRemove.CheckText = null;
            this.pbtnRemove.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRemove.Flag = 0L;
            this.pbtnRemove.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRemove.ForeColor = global::System.Drawing.Color.White;
            this.pbtnRemove.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnRemove.HalfFaceWidth = 0;
            this.pbtnRemove.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnRemove.HeadLined = false;
            this.pbtnRemove.Image = null;
            this.pbtnRemove.IsEnableColor = true;
            this.pbtnRemove.KeepMessage = null;
            this.pbtnRemove.Location = new global::System.Drawing.Point(403, 12);
            this.pbtnRemove.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnRemove.Name = "pbtnRemove";
            this.pbtnRemove.OverColor = null;
            this.pbtnRemove.Radius = 2;
            this.pbtnRemove.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRemove.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnRemove.TabIndex = 0;
            this.pbtnRemove.TabStop = false;
            this.pbtnRemove.Tag = "1383290484018525230";
            this.pbtnRemove.Text = "作废";
            this.pbtnRemove.Visible = false;
            this.pbtnRemove.Click += new global::System.EventHandler(this.pbtnRemove_Click);
            // 
            // pbtnCashier
            // 
            this.pbtnCashier.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnCashier.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnCashier.CheckText = null;
            this.pbtnCashier.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnCashier.Flag = 0L;
            this.pbtnCashier.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCashier.ForeColor = global::System.Drawing.Color.White;
            this.pbtnCashier.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnCashier.HalfFaceWidth = 0;
            this.pbtnCashier.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnCashier.HeadLined = false;
            this.pbtnCashier.Image = null;
            this.pbtnCashier.IsEnableColor = true;
            this.pbtnCashier.KeepMessage = null;
            this.pbtnCashier.Location = new global::System.Drawing.Point(613, 12);
            this.pbtnCashier.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnCashier.Name = "pbtnCashier";
            this.pbtnCashier.OverColor = null;
            this.pbtnCashier.Radius = 2;
            this.pbtnCashier.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnCashier.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnCashier.TabIndex = 0;
            this.pbtnCashier.TabStop = false;
            this.pbtnCashier.Text = "收银";
            this.pbtnCashier.Visible = false;
            this.pbtnCashier.Click += new global::System.EventHandler(this.pbtnCashier_Click);
            // 
            // pbtnDeliveryPrint
            // 
            this.pbtnDeliveryPrint.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnDeliveryPrint.BackColor = global::System.Drawing.Color.White;
            this.pbtnDeliveryPrint.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDeliveryPrint.CheckText = null;
            this.pbtnDeliveryPrint.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDeliveryPrint.Flag = 0L;
            this.pbtnDeliveryPrint.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnDeliveryPrint.ForeColor = global::System.Drawing.Color.White;
            this.pbtnDeliveryPrint.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnDeliveryPrint.HalfFaceWidth = 0;
            this.pbtnDeliveryPrint.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnDeliveryPrint.HeadLined = false;
            this.pbtnDeliveryPrint.Image = null;
            this.pbtnDeliveryPrint.IsEnableColor = true;
            this.pbtnDeliveryPrint.KeepMessage = null;
            this.pbtnDeliveryPrint.Location = new global::System.Drawing.Point(298, 12);
            this.pbtnDeliveryPrint.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnDeliveryPrint.Name = "pbtnDeliveryPrint";
            this.pbtnDeliveryPrint.OverColor = null;
            this.pbtnDeliveryPrint.Radius = 2;
            this.pbtnDeliveryPrint.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDeliveryPrint.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnDeliveryPrint.TabIndex = 0;
            this.pbtnDeliveryPrint.TabStop = false;
            this.pbtnDeliveryPrint.Text = "打印";
            this.pbtnDeliveryPrint.Visible = false;
            this.pbtnDeliveryPrint.Click += new global::System.EventHandler(this.pbtnDeliveryPrint_Click);
            // 
            // pbtnSplit
            // 
            this.pbtnSplit.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSplit.BackColor = global::System.Drawing.Color.White;
            this.pbtnSplit.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnSplit.CheckText = null;
            this.pbtnSplit.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnSplit.Flag = 0L;
            this.pbtnSplit.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSplit.ForeColor = global::System.Drawing.Color.White;
            this.pbtnSplit.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnSplit.HalfFaceWidth = 0;
            this.pbtnSplit.HeadLined = false;
            this.pbtnSplit.Image = null;
            this.pbtnSplit.IsEnableColor = true;
            this.pbtnSplit.KeepMessage = null;
            this.pbtnSplit.Location = new global::System.Drawing.Point(193, 12);
            this.pbtnSplit.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnSplit.Name = "pbtnSplit";
            this.pbtnSplit.OverColor = null;
            this.pbtnSplit.Radius = 2;
            this.pbtnSplit.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnSplit.Size = new global::System.Drawing.Size(99, 40);
            this.pbtnSplit.TabIndex = 0;
            this.pbtnSplit.TabStop = false;
            this.pbtnSplit.Text = "拆单";
            this.pbtnSplit.Visible = false;
            this.pbtnSplit.Click += new global::System.EventHandler(this.pbtnSplit_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::PosTouch.Properties.Resources.Customer_2x;
            this.pictureBox2.Location = new global::System.Drawing.Point(387, 15);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new global::System.Drawing.Size(20, 20);
            this.pictureBox2.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new global::System.EventHandler(this.lblCustomer_Click);
            // 
            // lblRemark
            // 
            this.lblRemark.AutoSize = true;
            this.lblRemark.BackColor = global::System.Drawing.Color.Transparent;
            this.lblRemark.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.lblRemark.Location = new global::System.Drawing.Point(87, 16);
            this.lblRemark.MaximumSize = new global::System.Drawing.Size(300, 16);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new global::System.Drawing.Size(0, 16);
            this.lblRemark.TabIndex = 0;
            this.lblRemark.Click += new global::System.EventHandler(this.pbRemark_Click);
            // 
            // pbRemark
            // 
            this.pbRemark.Image = global::PosTouch.Properties.Resources.Remark_2x;
            this.pbRemark.Location = new global::System.Drawing.Point(24, 14);
            this.pbRemark.Name = "pbRemark";
            this.pbRemark.Size = new global::System.Drawing.Size(20, 20);
            this.pbRemark.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbRemark.TabIndex = 3;
            this.pbRemark.TabStop = false;
            this.pbRemark.Click += new global::System.EventHandler(this.pbRemark_Click);
            // 
            // lblCashier
            // 
            this.lblCashier.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.lblCashier.AutoSize = true;
            this.lblCashier.BackColor = global::System.Drawing.Color.Transparent;
            this.lblCashier.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCashier.Location = new global::System.Drawing.Point(160, 581);
            this.lblCashier.Name = "lblCashier";
            this.lblCashier.Size = new global::System.Drawing.Size(76, 16);
            this.lblCashier.TabIndex = 0;
            this.lblCashier.Text = "收银员：";
            this.lblCashier.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = global::System.Drawing.Color.Transparent;
            this.label1.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.label1.Location = new global::System.Drawing.Point(43, 16);
            this.label1.Name = "label1";
            this.label1.Size = new global::System.Drawing.Size(59, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "备注：";
            this.label1.Click += new global::System.EventHandler(this.pbRemark_Click);
            // 
            // lblQty
            // 
            this.lblQty.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.lblQty.AutoSize = true;
            this.lblQty.BackColor = global::System.Drawing.Color.Transparent;
            this.lblQty.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblQty.Location = new global::System.Drawing.Point(25, 581);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new global::System.Drawing.Size(69, 16);
            this.lblQty.TabIndex = 0;
            this.lblQty.Text = "共 0 件";
            // 
            // panelX1
            // 
            this.panelX1.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.panelX1.BaseColor = global::System.Drawing.Color.Empty;
            this.panelX1.BorderBottom = 0F;
            this.panelX1.BorderColor = global::System.Drawing.Color.DarkGray;
            this.panelX1.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX1.BorderLeft = 1F;
            this.panelX1.BorderRight = 1F;
            this.panelX1.BorderTop = 1F;
            this.panelX1.Controls.Add(this.lblQtyTitle);
            this.panelX1.Controls.Add(this.lblPNameTitle);
            this.panelX1.Controls.Add(this.lblSellPriceTitle);
            this.panelX1.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX1.Image = null;
            this.panelX1.IsInnerBorder = false;
            this.panelX1.Location = new global::System.Drawing.Point(21, 85);
            this.panelX1.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.panelX1.Name = "panelX1";
            this.panelX1.ShowTextWith = 0;
            this.panelX1.Size = new global::System.Drawing.Size(693, 26);
            this.panelX1.TabIndex = 1;
            this.panelX1.TabStop = false;
            // 
            // lblQtyTitle
            // 
            this.lblQtyTitle.AutoSize = true;
            this.lblQtyTitle.Font = new global::System.Drawing.Font("宋体", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.lblQtyTitle.ForeColor = global::System.Drawing.Color.DarkGray;
            this.lblQtyTitle.Location = new global::System.Drawing.Point(482, 5);
            this.lblQtyTitle.Name = "lblQtyTitle";
            this.lblQtyTitle.Size = new global::System.Drawing.Size(37, 14);
            this.lblQtyTitle.TabIndex = 0;
            this.lblQtyTitle.Text = "数量";
            // 
            // lblPNameTitle
            // 
            this.lblPNameTitle.AutoSize = true;
            this.lblPNameTitle.Font = new global::System.Drawing.Font("宋体", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.lblPNameTitle.ForeColor = global::System.Drawing.Color.DarkGray;
            this.lblPNameTitle.Location = new global::System.Drawing.Point(15, 5);
            this.lblPNameTitle.Name = "lblPNameTitle";
            this.lblPNameTitle.Size = new global::System.Drawing.Size(67, 14);
            this.lblPNameTitle.TabIndex = 0;
            this.lblPNameTitle.Text = "商品名称";
            // 
            // lblSellPriceTitle
            // 
            this.lblSellPriceTitle.AutoSize = true;
            this.lblSellPriceTitle.Font = new global::System.Drawing.Font("宋体", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.lblSellPriceTitle.ForeColor = global::System.Drawing.Color.DarkGray;
            this.lblSellPriceTitle.Location = new global::System.Drawing.Point(361, 5);
            this.lblSellPriceTitle.Name = "lblSellPriceTitle";
            this.lblSellPriceTitle.Size = new global::System.Drawing.Size(37, 14);
            this.lblSellPriceTitle.TabIndex = 0;
            this.lblSellPriceTitle.Text = "单价";
            // 
            // lblTotalAmount
            // 
            this.lblTotalAmount.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotalAmount.AutoSize = true;
            this.lblTotalAmount.BackColor = global::System.Drawing.Color.Transparent;
            this.lblTotalAmount.Font = new global::System.Drawing.Font("宋体", 20F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.lblTotalAmount.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.lblTotalAmount.Location = new global::System.Drawing.Point(537, 575);
            this.lblTotalAmount.Name = "lblTotalAmount";
            this.lblTotalAmount.Size = new global::System.Drawing.Size(94, 20);
            this.lblTotalAmount.TabIndex = 0;
            this.lblTotalAmount.Text = "应收：¥0";
            // 
            // pbtnShowKeyboard
            // 
            this.pbtnShowKeyboard.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnShowKeyboard.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnShowKeyboard.CheckText = null;
            this.pbtnShowKeyboard.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.pbtnShowKeyboard.Flag = 0L;
            this.pbtnShowKeyboard.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnShowKeyboard.HalfFaceWidth = 0;
            this.pbtnShowKeyboard.HeadLined = false;
            this.pbtnShowKeyboard.Image = global::PosTouch.Properties.Resources.keyboardgray;
            this.pbtnShowKeyboard.IsEnableColor = true;
            this.pbtnShowKeyboard.KeepMessage = null;
            this.pbtnShowKeyboard.Location = new global::System.Drawing.Point(667, 5);
            this.pbtnShowKeyboard.MaxImageSize = new global::System.Drawing.Point(30, 30);
            this.pbtnShowKeyboard.Name = "pbtnShowKeyboard";
            this.pbtnShowKeyboard.OverColor = null;
            this.pbtnShowKeyboard.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.pbtnShowKeyboard.Size = new global::System.Drawing.Size(50, 34);
            this.pbtnShowKeyboard.TabIndex = 0;
            this.pbtnShowKeyboard.TabStop = false;
            this.pbtnShowKeyboard.Click += new global::System.EventHandler(this.pbtnShowKeyboard_Click);
            // 
            // pnlHangOrderItem
            // 
            this.pnlHangOrderItem.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pnlHangOrderItem.BaseColor = global::System.Drawing.Color.Empty;
            this.pnlHangOrderItem.BaseItem = null;
            this.pnlHangOrderItem.BorderBottom = 1F;
            this.pnlHangOrderItem.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pnlHangOrderItem.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlHangOrderItem.BorderLeft = 1F;
            this.pnlHangOrderItem.BorderRight = 1F;
            this.pnlHangOrderItem.BorderTop = 1F;
            this.pnlHangOrderItem.Controls.Add(this.rHangOrderItem);
            this.pnlHangOrderItem.DataSource = null;
            this.pnlHangOrderItem.Image = null;
            this.pnlHangOrderItem.IsInnerBorder = false;
            this.pnlHangOrderItem.Location = new global::System.Drawing.Point(21, 111);
            this.pnlHangOrderItem.Margin = new global::System.Windows.Forms.Padding(0);
            this.pnlHangOrderItem.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlHangOrderItem.Name = "pnlHangOrderItem";
            this.pnlHangOrderItem.PageSize = 8;
            this.pnlHangOrderItem.ShowTextWith = 0;
            this.pnlHangOrderItem.Size = new global::System.Drawing.Size(693, 450);
            this.pnlHangOrderItem.TabIndex = 0;
            this.pnlHangOrderItem.TabStop = false;
            // 
            // rHangOrderItem
            // 
            this.rHangOrderItem.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.rHangOrderItem.BaseColor = global::System.Drawing.Color.Empty;
            this.rHangOrderItem.BaseItem = null;
            this.rHangOrderItem.BorderBottom = 0F;
            this.rHangOrderItem.BorderColor = global::System.Drawing.Color.DarkGray;
            this.rHangOrderItem.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rHangOrderItem.BorderLeft = 0F;
            this.rHangOrderItem.BorderRight = 0F;
            this.rHangOrderItem.BorderTop = 0F;
            this.rHangOrderItem.DataSource = null;
            this.rHangOrderItem.Image = null;
            this.rHangOrderItem.IsInnerBorder = false;
            this.rHangOrderItem.Location = new global::System.Drawing.Point(2, 1);
            this.rHangOrderItem.Margin = new global::System.Windows.Forms.Padding(0);
            this.rHangOrderItem.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.rHangOrderItem.Name = "rHangOrderItem";
            this.rHangOrderItem.PageSize = 8;
            this.rHangOrderItem.ShowTextWith = 0;
            this.rHangOrderItem.Size = new global::System.Drawing.Size(689, 445);
            this.rHangOrderItem.TabIndex = 0;
            this.rHangOrderItem.TabStop = false;
            // 
            // pnlServing
            // 
            this.pnlServing.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pnlServing.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(2)))), ((int)(((byte)(27)))));
            this.pnlServing.BaseColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(2)))), ((int)(((byte)(27)))));
            this.pnlServing.BorderBottom = 1F;
            this.pnlServing.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(2)))), ((int)(((byte)(27)))));
            this.pnlServing.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlServing.BorderLeft = 1F;
            this.pnlServing.BorderRight = 1F;
            this.pnlServing.BorderTop = 1F;
            this.pnlServing.Controls.Add(this.pbtnKnown);
            this.pnlServing.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pnlServing.ForeColor = global::System.Drawing.Color.White;
            this.pnlServing.Image = null;
            this.pnlServing.IsInnerBorder = false;
            this.pnlServing.Location = new global::System.Drawing.Point(21, 51);
            this.pnlServing.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlServing.Name = "pnlServing";
            this.pnlServing.SecondBorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(2)))), ((int)(((byte)(27)))));
            this.pnlServing.ShowTextWith = 0;
            this.pnlServing.Size = new global::System.Drawing.Size(694, 32);
            this.pnlServing.TabIndex = 0;
            this.pnlServing.TabStop = false;
            this.pnlServing.Text = "该单据下单很久了，一道菜都没有上哦！";
            this.pnlServing.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.pnlServing.Visible = false;
            // 
            // pbtnKnown
            // 
            this.pbtnKnown.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnKnown.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(2)))), ((int)(((byte)(27)))));
            this.pbtnKnown.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnKnown.CheckText = null;
            this.pbtnKnown.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnKnown.Flag = 0L;
            this.pbtnKnown.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pbtnKnown.ForeColor = global::System.Drawing.Color.White;
            this.pbtnKnown.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnKnown.HalfFaceWidth = 0;
            this.pbtnKnown.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnKnown.HeadLined = false;
            this.pbtnKnown.Image = null;
            this.pbtnKnown.IsEnableColor = true;
            this.pbtnKnown.KeepMessage = null;
            this.pbtnKnown.Location = new global::System.Drawing.Point(592, 3);
            this.pbtnKnown.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pbtnKnown.Name = "pbtnKnown";
            this.pbtnKnown.OverColor = null;
            this.pbtnKnown.Radius = 2;
            this.pbtnKnown.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnKnown.Size = new global::System.Drawing.Size(99, 25);
            this.pbtnKnown.TabIndex = 1;
            this.pbtnKnown.TabStop = false;
            this.pbtnKnown.Text = "知道了";
            this.pbtnKnown.Click += new global::System.EventHandler(this.pbtnKnown_Click);
            // 
            // pnlOrder
            // 
            this.pnlOrder.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrder.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.pnlOrder.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pnlOrder.BorderBottom = 0F;
            this.pnlOrder.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(208)))));
            this.pnlOrder.BorderColor2 = global::System.Drawing.Color.Empty;
            this.pnlOrder.BorderLeft = 0F;
            this.pnlOrder.BorderRight = 1F;
            this.pnlOrder.BorderTop = 0F;
            this.pnlOrder.Controls.Add(this.btnEmpty);
            this.pnlOrder.Controls.Add(this.pnlOrderPage);
            this.pnlOrder.Controls.Add(this.rHangOrder);
            this.pnlOrder.Controls.Add(this.pnlOrderTitle);
            this.pnlOrder.Image = null;
            this.pnlOrder.IsInnerBorder = false;
            this.pnlOrder.Location = new global::System.Drawing.Point(0, 0);
            this.pnlOrder.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.ShowTextWith = 0;
            this.pnlOrder.Size = new global::System.Drawing.Size(284, 668);
            this.pnlOrder.TabIndex = 0;
            this.pnlOrder.TabStop = false;
            // 
            // btnEmpty
            // 
            this.btnEmpty.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.btnEmpty.BackColor = global::System.Drawing.Color.White;
            this.btnEmpty.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.CheckText = null;
            this.btnEmpty.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.Flag = 0L;
            this.btnEmpty.Font = new global::System.Drawing.Font("宋体", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.btnEmpty.ForeColor = global::System.Drawing.Color.White;
            this.btnEmpty.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.btnEmpty.HalfFaceWidth = 0;
            this.btnEmpty.HeadLineColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.btnEmpty.HeadLined = false;
            this.btnEmpty.Image = null;
            this.btnEmpty.IsEnableColor = true;
            this.btnEmpty.KeepMessage = null;
            this.btnEmpty.Location = new global::System.Drawing.Point(0, 0);
            this.btnEmpty.Margin = new global::System.Windows.Forms.Padding(0);
            this.btnEmpty.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.btnEmpty.Name = "btnEmpty";
            this.btnEmpty.OverColor = null;
            this.btnEmpty.Radius = 0;
            this.btnEmpty.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.Size = new global::System.Drawing.Size(145, 40);
            this.btnEmpty.TabIndex = 3;
            this.btnEmpty.TabStop = false;
            this.btnEmpty.Text = "区域";
            this.btnEmpty.Click += new global::System.EventHandler(this.btnArea_Click);
            // 
            // pnlOrderPage
            // 
            this.pnlOrderPage.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrderPage.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pnlOrderPage.BorderBottom = 0F;
            this.pnlOrderPage.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pnlOrderPage.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrderPage.BorderLeft = 0F;
            this.pnlOrderPage.BorderRight = 0F;
            this.pnlOrderPage.BorderTop = 0F;
            this.pnlOrderPage.Controls.Add(this.pnlHangOrderPage);
            this.pnlOrderPage.Controls.Add(this.pbtnHangOrderPrev);
            this.pnlOrderPage.Controls.Add(this.pbtnHangOrderNext);
            this.pnlOrderPage.Image = null;
            this.pnlOrderPage.IsInnerBorder = false;
            this.pnlOrderPage.Location = new global::System.Drawing.Point(0, 587);
            this.pnlOrderPage.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlOrderPage.Name = "pnlOrderPage";
            this.pnlOrderPage.ShowTextWith = 0;
            this.pnlOrderPage.Size = new global::System.Drawing.Size(283, 81);
            this.pnlOrderPage.TabIndex = 0;
            this.pnlOrderPage.TabStop = false;
            // 
            // pnlHangOrderPage
            // 
            this.pnlHangOrderPage.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pnlHangOrderPage.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pnlHangOrderPage.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pnlHangOrderPage.BorderBottom = 0F;
            this.pnlHangOrderPage.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(177)))), ((int)(((byte)(61)))));
            this.pnlHangOrderPage.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlHangOrderPage.BorderLeft = 1F;
            this.pnlHangOrderPage.BorderRight = 1F;
            this.pnlHangOrderPage.BorderTop = 0F;
            this.pnlHangOrderPage.Font = new global::System.Drawing.Font("宋体", 16F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pnlHangOrderPage.ForeColor = global::System.Drawing.Color.White;
            this.pnlHangOrderPage.Image = null;
            this.pnlHangOrderPage.IsInnerBorder = false;
            this.pnlHangOrderPage.Location = new global::System.Drawing.Point(113, 23);
            this.pnlHangOrderPage.Margin = new global::System.Windows.Forms.Padding(0);
            this.pnlHangOrderPage.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlHangOrderPage.Name = "pnlHangOrderPage";
            this.pnlHangOrderPage.ShowTextWith = 0;
            this.pnlHangOrderPage.Size = new global::System.Drawing.Size(57, 40);
            this.pnlHangOrderPage.TabIndex = 0;
            this.pnlHangOrderPage.TabStop = false;
            this.pnlHangOrderPage.Text = "1/1";
            this.pnlHangOrderPage.Visible = false;
            // 
            // pbtnHangOrderPrev
            // 
            this.pbtnHangOrderPrev.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnHangOrderPrev.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderPrev.CheckText = null;
            this.pbtnHangOrderPrev.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderPrev.Flag = 0L;
            this.pbtnHangOrderPrev.ForeColor = global::System.Drawing.Color.White;
            this.pbtnHangOrderPrev.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnHangOrderPrev.HalfFaceWidth = 0;
            this.pbtnHangOrderPrev.HeadLined = false;
            this.pbtnHangOrderPrev.Image = global::PosTouch.Properties.Resources.prev;
            this.pbtnHangOrderPrev.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnHangOrderPrev.ImageOffset = 5;
            this.pbtnHangOrderPrev.IsEnableColor = true;
            this.pbtnHangOrderPrev.KeepMessage = null;
            this.pbtnHangOrderPrev.Location = new global::System.Drawing.Point(31, 23);
            this.pbtnHangOrderPrev.MaxImageSize = new global::System.Drawing.Point(8, 12);
            this.pbtnHangOrderPrev.Name = "pbtnHangOrderPrev";
            this.pbtnHangOrderPrev.OverColor = null;
            this.pbtnHangOrderPrev.Radius = 2;
            this.pbtnHangOrderPrev.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderPrev.Size = new global::System.Drawing.Size(84, 40);
            this.pbtnHangOrderPrev.TabIndex = 0;
            this.pbtnHangOrderPrev.TabStop = false;
            this.pbtnHangOrderPrev.Text = "上一页";
            this.pbtnHangOrderPrev.Visible = false;
            this.pbtnHangOrderPrev.Click += new global::System.EventHandler(this.pbtnHangOrderPrev_Click);
            // 
            // pbtnHangOrderNext
            // 
            this.pbtnHangOrderNext.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnHangOrderNext.BorderColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderNext.CheckText = null;
            this.pbtnHangOrderNext.FirstGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderNext.Flag = 0L;
            this.pbtnHangOrderNext.ForeColor = global::System.Drawing.Color.White;
            this.pbtnHangOrderNext.GradualAlign = global::PosBar.GradualMethod.ForeColor;
            this.pbtnHangOrderNext.HalfFaceWidth = 0;
            this.pbtnHangOrderNext.HeadLined = false;
            this.pbtnHangOrderNext.Image = global::PosTouch.Properties.Resources.next;
            this.pbtnHangOrderNext.ImageAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnHangOrderNext.ImageOffset = 5;
            this.pbtnHangOrderNext.IsEnableColor = true;
            this.pbtnHangOrderNext.KeepMessage = null;
            this.pbtnHangOrderNext.Location = new global::System.Drawing.Point(168, 23);
            this.pbtnHangOrderNext.MaxImageSize = new global::System.Drawing.Point(8, 12);
            this.pbtnHangOrderNext.Name = "pbtnHangOrderNext";
            this.pbtnHangOrderNext.OverColor = null;
            this.pbtnHangOrderNext.Radius = 2;
            this.pbtnHangOrderNext.SecondGradualColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnHangOrderNext.Size = new global::System.Drawing.Size(84, 40);
            this.pbtnHangOrderNext.TabIndex = 0;
            this.pbtnHangOrderNext.TabStop = false;
            this.pbtnHangOrderNext.Text = "下一页";
            this.pbtnHangOrderNext.Visible = false;
            this.pbtnHangOrderNext.Click += new global::System.EventHandler(this.pbtnHangOrderNext_Click);
            // 
            // rHangOrder
            // 
            this.rHangOrder.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) 
            | global::System.Windows.Forms.AnchorStyles.Left) 
            | global::System.Windows.Forms.AnchorStyles.Right)));
            this.rHangOrder.BaseItem = null;
            this.rHangOrder.BorderBottom = 0F;
            this.rHangOrder.BorderColor = global::System.Drawing.Color.DarkGray;
            this.rHangOrder.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rHangOrder.BorderLeft = 0F;
            this.rHangOrder.BorderRight = 0F;
            this.rHangOrder.BorderTop = 0F;
            this.rHangOrder.DataSource = null;
            this.rHangOrder.Image = null;
            this.rHangOrder.IsInnerBorder = false;
            this.rHangOrder.Location = new global::System.Drawing.Point(0, 40);
            this.rHangOrder.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.rHangOrder.Name = "rHangOrder";
            this.rHangOrder.PageSize = 9;
            this.rHangOrder.ShowTextWith = 0;
            this.rHangOrder.Size = new global::System.Drawing.Size(283, 547);
            this.rHangOrder.TabIndex = 0;
            this.rHangOrder.TabStop = false;
            // 
            // pnlOrderTitle
            // 
            this.pnlOrderTitle.BackColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(232)))), ((int)(((byte)(236)))));
            this.pnlOrderTitle.BaseColor = global::System.Drawing.SystemColors.Control;
            this.pnlOrderTitle.BorderBottom = 0F;
            this.pnlOrderTitle.BorderColor = global::System.Drawing.Color.DarkGray;
            this.pnlOrderTitle.BorderColor2 = global::System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrderTitle.BorderLeft = 0F;
            this.pnlOrderTitle.BorderRight = 0F;
            this.pnlOrderTitle.BorderTop = 0F;
            this.pnlOrderTitle.Font = new global::System.Drawing.Font("宋体", 14F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Pixel);
            this.pnlOrderTitle.ForeColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.pnlOrderTitle.Image = null;
            this.pnlOrderTitle.IsInnerBorder = false;
            this.pnlOrderTitle.Location = new global::System.Drawing.Point(145, 0);
            this.pnlOrderTitle.MaxImageSize = new global::System.Drawing.Point(0, 0);
            this.pnlOrderTitle.Name = "pnlOrderTitle";
            this.pnlOrderTitle.ShowTextWith = 0;
            this.pnlOrderTitle.Size = new global::System.Drawing.Size(138, 40);
            this.pnlOrderTitle.TabIndex = 0;
            this.pnlOrderTitle.TabStop = false;
            this.pnlOrderTitle.Text = "列表";
            // 
            // ucTakeOrderList
            // 
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = global::System.Drawing.Color.White;
            this.Controls.Add(this.pnlContent);
            this.Font = new global::System.Drawing.Font("宋体", 12F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucTakeOrderList";
            this.Size = new global::System.Drawing.Size(1024, 668);
            this.Load += new global::System.EventHandler(this.ucTakeOrderList_Load);
            this.cmsServing.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.panelX3.ResumeLayout(false);
            this.panelX3.PerformLayout();
            this.pnlOrderDetail.ResumeLayout(false);
            this.pnlOrderDetail.PerformLayout();
            this.pRemarkEditor.ResumeLayout(false);
            this.pRemarkEditor.PerformLayout();
            this.pnlEditPrice.ResumeLayout(false);
            this.pnlEditPrice.PerformLayout();
            this.pCustomerDetails.ResumeLayout(false);
            this.panelX6.ResumeLayout(false);
            this.panelX6.PerformLayout();
            this.panelX5.ResumeLayout(false);
            this.panelX5.PerformLayout();
            this.panelX4.ResumeLayout(false);
            this.panelX4.PerformLayout();
            this.panelX2.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.pbRemark)).EndInit();
            this.panelX1.ResumeLayout(false);
            this.panelX1.PerformLayout();
            this.pnlHangOrderItem.ResumeLayout(false);
            this.pnlServing.ResumeLayout(false);
            this.pnlOrder.ResumeLayout(false);
            this.pnlOrderPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
