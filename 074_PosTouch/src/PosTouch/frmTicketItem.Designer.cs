namespace PosTouch
{
    partial class frmTicketItem
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.lblClearQty = new System.Windows.Forms.Label();
            this.txtMinusPrice = new System.Windows.Forms.TextBox();
            this.txtDiscount = new System.Windows.Forms.TextBox();
            this.tbtnDiscount = new PosBar.ToggleButton();
            this.txtAddRemark = new PosBar.WatermakTextBox();
            this.cBrand = new PosBar.Container();
            this.pnlTicketDetail = new PosBar.PanelX();
            this.riAmount = new PosBar.RepeaterItem();
            this.lblAmount = new System.Windows.Forms.Label();
            this.riQty = new PosBar.RepeaterItem();
            this.pbtnBatch = new PosBar.PushButton();
            this.cQty = new PosBar.Container();
            this.txtQty = new System.Windows.Forms.TextBox();
            this.riDiscount = new PosBar.RepeaterItem();
            this.lblCustomerDiscout = new System.Windows.Forms.Label();
            this.cDiscount = new PosBar.Container();
            this.ucNumericKeypad = new ucNumericKeypad();
            this.riPromotionalPrice = new PosBar.RepeaterItem();
            this.pbtnGive = new PosBar.PushButton();
            this.cPromotionalPrice = new PosBar.Container();
            this.txtPromotionalPrice = new System.Windows.Forms.TextBox();
            this.riSellPrice = new PosBar.RepeaterItem();
            this.btnEdit = new PosBar.PushButton();
            this.lblSellPrice = new System.Windows.Forms.Label();
            this.rTags = new PosBar.Repeater();
            this.pnlGiveReason = new PosBar.PanelX();
            this.cbGiveReason = new System.Windows.Forms.ComboBox();
            this.pnlTags = new PosBar.PanelX();
            this.pnlGuider = new PosBar.PanelX();
            this.pbtnGuider = new PosBar.PushButton();
            this.wtxtGuider = new PosBar.WatermakTextBox();
            this.pnlRecharge = new PosBar.PanelX();
            this.pnlTitle = new PosBar.PanelX();
            this.riTagDisplay = new PosBar.RepeaterItem();
            this.tbtnTagDisplay = new PosBar.ToggleButton();
            this.bClose = new PosBar.PanelX();
            this.riIsLabelPrint = new PosBar.RepeaterItem();
            this.tbtnIsLabelPrint = new PosBar.ToggleButton();
            this.pnlSeries = new PosBar.PanelX();
            this.rSelectedSeries = new PosBar.Repeater();
            this.pnlTicketPage = new PosBar.PanelX();
            this.pbtnTakingPrev = new PosBar.PushButton();
            this.pbtnTakingNext = new PosBar.PushButton();
            this.cBrand.SuspendLayout();
            this.pnlTicketDetail.SuspendLayout();
            this.riAmount.SuspendLayout();
            this.riQty.SuspendLayout();
            this.cQty.SuspendLayout();
            this.riDiscount.SuspendLayout();
            this.cDiscount.SuspendLayout();
            this.riPromotionalPrice.SuspendLayout();
            this.cPromotionalPrice.SuspendLayout();
            this.riSellPrice.SuspendLayout();
            this.rTags.SuspendLayout();
            this.pnlGiveReason.SuspendLayout();
            this.pnlGuider.SuspendLayout();
            this.pnlRecharge.SuspendLayout();
            this.pnlTitle.SuspendLayout();
            this.riTagDisplay.SuspendLayout();
            this.riIsLabelPrint.SuspendLayout();
            this.pnlSeries.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblClearQty
            // 
            this.lblClearQty.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblClearQty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.lblClearQty.Location = new System.Drawing.Point(129, 8);
            this.lblClearQty.Name = "lblClearQty";
            this.lblClearQty.Size = new System.Drawing.Size(73, 33);
            this.lblClearQty.TabIndex = 0;
            this.lblClearQty.Text = "X";
            this.lblClearQty.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.lblClearQty, "将商品数量重置为 1");
            this.lblClearQty.Click += new System.EventHandler(this.lblClearQty_Click);
            // 
            // txtMinusPrice
            // 
            this.txtMinusPrice.BackColor = System.Drawing.Color.White;
            this.txtMinusPrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtMinusPrice.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtMinusPrice.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtMinusPrice.Location = new System.Drawing.Point(3, 7);
            this.txtMinusPrice.MaxLength = 5;
            this.txtMinusPrice.Name = "txtMinusPrice";
            this.txtMinusPrice.Size = new System.Drawing.Size(99, 19);
            this.txtMinusPrice.TabIndex = 2;
            this.txtMinusPrice.Tag = "1356752322002306705";
            this.txtMinusPrice.Text = "0";
            this.txtMinusPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.txtMinusPrice, "单品减价");
            this.txtMinusPrice.Visible = false;
            this.txtMinusPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtMinusPrice.Leave += new System.EventHandler(this.txtMinusPrice_Leave);
            this.txtMinusPrice.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtMinusPrice_MouseDown);
            // 
            // txtDiscount
            // 
            this.txtDiscount.BackColor = System.Drawing.Color.White;
            this.txtDiscount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDiscount.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtDiscount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtDiscount.Location = new System.Drawing.Point(3, 5);
            this.txtDiscount.MaxLength = 8;
            this.txtDiscount.Name = "txtDiscount";
            this.txtDiscount.Size = new System.Drawing.Size(77, 19);
            this.txtDiscount.TabIndex = 1;
            this.txtDiscount.Tag = "1356752328991462543";
            this.txtDiscount.Text = "100";
            this.txtDiscount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.toolTip.SetToolTip(this.txtDiscount, "单品折扣");
            this.txtDiscount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtDiscount.Leave += new System.EventHandler(this.txtDiscount_Leave);
            this.txtDiscount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtDiscount_MouseDown);
            // 
            // tbtnDiscount
            // 
            this.tbtnDiscount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnDiscount.Location = new System.Drawing.Point(129, 8);
            this.tbtnDiscount.Name = "tbtnDiscount";
            this.tbtnDiscount.OffBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnDiscount.OffImage = global::PosTouch.Properties.Resources.percentwhite;
            this.tbtnDiscount.OffText = "折";
            this.tbtnDiscount.OnBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(158)))), ((int)(((byte)(135)))));
            this.tbtnDiscount.OnImage = null;
            this.tbtnDiscount.OnText = "减";
            this.tbtnDiscount.Radius = 2;
            this.tbtnDiscount.Size = new System.Drawing.Size(75, 33);
            this.tbtnDiscount.TabIndex = 0;
            this.tbtnDiscount.TabStop = false;
            this.tbtnDiscount.TextBaseColor = System.Drawing.Color.White;
            this.toolTip.SetToolTip(this.tbtnDiscount, "点击切换单品打折和单品减价");
            this.tbtnDiscount.CheckedChanged += new System.EventHandler(this.tbtnDiscount_CheckedChanged);
            // 
            // txtAddRemark
            // 
            this.txtAddRemark.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtAddRemark.DisablePaste = false;
            this.txtAddRemark.Flag = 0;
            this.txtAddRemark.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtAddRemark.Location = new System.Drawing.Point(66, 12);
            this.txtAddRemark.MaxLength = 60;
            this.txtAddRemark.Name = "txtAddRemark";
            this.txtAddRemark.Size = new System.Drawing.Size(233, 19);
            this.txtAddRemark.TabIndex = 0;
            this.txtAddRemark.TabStop = false;
            this.toolTip.SetToolTip(this.txtAddRemark, "用户可填写自定义备注");
            this.txtAddRemark.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(206)))), ((int)(((byte)(216)))));
            this.txtAddRemark.WaterText = "可选择已有备注或输入新备注";
            this.txtAddRemark.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtAddRemark_MouseClick);
            // 
            // cBrand
            // 
            this.cBrand.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(9)))), ((int)(((byte)(9)))));
            this.cBrand.BorderBottom = 1F;
            this.cBrand.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.cBrand.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.cBrand.BorderLeft = 1F;
            this.cBrand.BorderRight = 1F;
            this.cBrand.BorderTop = 1F;
            this.cBrand.Controls.Add(this.pnlTicketDetail);
            this.cBrand.Controls.Add(this.rTags);
            this.cBrand.Controls.Add(this.pnlTitle);
            this.cBrand.Controls.Add(this.pnlSeries);
            this.cBrand.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cBrand.Flag = 0;
            this.cBrand.HalfFaceColor = null;
            this.cBrand.HalfFaceWidth = 0;
            this.cBrand.Image = null;
            this.cBrand.IsInnerBorder = false;
            this.cBrand.Location = new System.Drawing.Point(0, 0);
            this.cBrand.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cBrand.Name = "cBrand";
            this.cBrand.Radius = 2;
            this.cBrand.ShowTextWith = 0;
            this.cBrand.Size = new System.Drawing.Size(680, 594);
            this.cBrand.TabIndex = 0;
            this.cBrand.TabStop = false;
            // 
            // pnlTicketDetail
            // 
            this.pnlTicketDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTicketDetail.BackColor = System.Drawing.Color.White;
            this.pnlTicketDetail.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlTicketDetail.BorderBottom = 1F;
            this.pnlTicketDetail.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(138)))), ((int)(((byte)(84)))));
            this.pnlTicketDetail.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlTicketDetail.BorderLeft = 1F;
            this.pnlTicketDetail.BorderRight = 1F;
            this.pnlTicketDetail.BorderTop = 1F;
            this.pnlTicketDetail.Controls.Add(this.riAmount);
            this.pnlTicketDetail.Controls.Add(this.riQty);
            this.pnlTicketDetail.Controls.Add(this.riDiscount);
            this.pnlTicketDetail.Controls.Add(this.ucNumericKeypad);
            this.pnlTicketDetail.Controls.Add(this.riPromotionalPrice);
            this.pnlTicketDetail.Controls.Add(this.riSellPrice);
            this.pnlTicketDetail.Image = null;
            this.pnlTicketDetail.IsInnerBorder = false;
            this.pnlTicketDetail.Location = new System.Drawing.Point(340, 50);
            this.pnlTicketDetail.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTicketDetail.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTicketDetail.Name = "pnlTicketDetail";
            this.pnlTicketDetail.ShowTextWith = 0;
            this.pnlTicketDetail.Size = new System.Drawing.Size(330, 534);
            this.pnlTicketDetail.TabIndex = 0;
            this.pnlTicketDetail.TabStop = false;
            // 
            // riAmount
            // 
            this.riAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.riAmount.BorderBottom = 1F;
            this.riAmount.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(203)))), ((int)(((byte)(182)))));
            this.riAmount.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riAmount.BorderLeft = 0F;
            this.riAmount.BorderRight = 0F;
            this.riAmount.BorderTop = 0F;
            this.riAmount.Controls.Add(this.lblAmount);
            this.riAmount.Flag = 0;
            this.riAmount.Image = null;
            this.riAmount.IsInnerBorder = false;
            this.riAmount.Location = new System.Drawing.Point(1, 201);
            this.riAmount.Lx = 0;
            this.riAmount.Ly = 0;
            this.riAmount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riAmount.Name = "riAmount";
            this.riAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riAmount.ShowTextWith = 0;
            this.riAmount.Size = new System.Drawing.Size(328, 50);
            this.riAmount.TabIndex = 0;
            this.riAmount.TabStop = false;
            this.riAmount.Text = "小计：";
            this.riAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAmount
            // 
            this.lblAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(95)))), ((int)(((byte)(109)))));
            this.lblAmount.Location = new System.Drawing.Point(65, 10);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Size = new System.Drawing.Size(254, 30);
            this.lblAmount.TabIndex = 1;
            this.lblAmount.Text = "¥0";
            this.lblAmount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // riQty
            // 
            this.riQty.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.riQty.BorderBottom = 1F;
            this.riQty.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(203)))), ((int)(((byte)(182)))));
            this.riQty.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riQty.BorderLeft = 0F;
            this.riQty.BorderRight = 0F;
            this.riQty.BorderTop = 0F;
            this.riQty.Controls.Add(this.pbtnBatch);
            this.riQty.Controls.Add(this.cQty);
            this.riQty.Controls.Add(this.lblClearQty);
            this.riQty.Flag = 0;
            this.riQty.Image = null;
            this.riQty.IsInnerBorder = false;
            this.riQty.Location = new System.Drawing.Point(1, 151);
            this.riQty.Lx = 0;
            this.riQty.Ly = 0;
            this.riQty.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riQty.Name = "riQty";
            this.riQty.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riQty.ShowTextWith = 0;
            this.riQty.Size = new System.Drawing.Size(328, 50);
            this.riQty.TabIndex = 0;
            this.riQty.TabStop = false;
            this.riQty.Text = "数量：";
            this.riQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnBatch
            // 
            this.pbtnBatch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnBatch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnBatch.CheckText = null;
            this.pbtnBatch.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnBatch.Flag = 0;
            this.pbtnBatch.ForeColor = System.Drawing.Color.White;
            this.pbtnBatch.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.pbtnBatch.HalfFaceWidth = 0;
            this.pbtnBatch.HeadLined = false;
            this.pbtnBatch.Image = null;
            this.pbtnBatch.IsEnableColor = true;
            this.pbtnBatch.KeepMessage = null;
            this.pbtnBatch.Location = new System.Drawing.Point(129, 9);
            this.pbtnBatch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBatch.Name = "pbtnBatch";
            this.pbtnBatch.OverColor = null;
            this.pbtnBatch.Radius = 2;
            this.pbtnBatch.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnBatch.Size = new System.Drawing.Size(75, 33);
            this.pbtnBatch.TabIndex = 42;
            this.pbtnBatch.TabStop = false;
            this.pbtnBatch.Tag = "";
            this.pbtnBatch.Text = "批次";
            this.pbtnBatch.Click += new System.EventHandler(this.pbtnBatch_Click);
            // 
            // cQty
            // 
            this.cQty.BackColor = System.Drawing.Color.Transparent;
            this.cQty.BorderBottom = 1F;
            this.cQty.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cQty.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.cQty.BorderLeft = 1F;
            this.cQty.BorderRight = 1F;
            this.cQty.BorderTop = 1F;
            this.cQty.Controls.Add(this.txtQty);
            this.cQty.Flag = 0;
            this.cQty.HalfFaceColor = null;
            this.cQty.HalfFaceWidth = 0;
            this.cQty.Image = null;
            this.cQty.IsInnerBorder = false;
            this.cQty.Location = new System.Drawing.Point(212, 8);
            this.cQty.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cQty.Name = "cQty";
            this.cQty.Radius = 2;
            this.cQty.ShowTextWith = 0;
            this.cQty.Size = new System.Drawing.Size(106, 34);
            this.cQty.TabIndex = 0;
            this.cQty.TabStop = false;
            // 
            // txtQty
            // 
            this.txtQty.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtQty.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtQty.Location = new System.Drawing.Point(4, 8);
            this.txtQty.MaxLength = 7;
            this.txtQty.Name = "txtQty";
            this.txtQty.Size = new System.Drawing.Size(96, 16);
            this.txtQty.TabIndex = 0;
            this.txtQty.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtQty.TextChanged += new System.EventHandler(this.txtQty_TextChanged);
            this.txtQty.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtQty.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtQty_MouseDown);
            // 
            // riDiscount
            // 
            this.riDiscount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.riDiscount.BorderBottom = 1F;
            this.riDiscount.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(203)))), ((int)(((byte)(182)))));
            this.riDiscount.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riDiscount.BorderLeft = 0F;
            this.riDiscount.BorderRight = 0F;
            this.riDiscount.BorderTop = 0F;
            this.riDiscount.Controls.Add(this.lblCustomerDiscout);
            this.riDiscount.Controls.Add(this.cDiscount);
            this.riDiscount.Controls.Add(this.tbtnDiscount);
            this.riDiscount.Flag = 0;
            this.riDiscount.Image = null;
            this.riDiscount.IsInnerBorder = false;
            this.riDiscount.Location = new System.Drawing.Point(1, 51);
            this.riDiscount.Lx = 0;
            this.riDiscount.Ly = 0;
            this.riDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riDiscount.Name = "riDiscount";
            this.riDiscount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riDiscount.ShowTextWith = 0;
            this.riDiscount.Size = new System.Drawing.Size(328, 50);
            this.riDiscount.TabIndex = 0;
            this.riDiscount.TabStop = false;
            this.riDiscount.Text = "折扣：";
            this.riDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCustomerDiscout
            // 
            this.lblCustomerDiscout.AutoSize = true;
            this.lblCustomerDiscout.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCustomerDiscout.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(95)))), ((int)(((byte)(109)))));
            this.lblCustomerDiscout.Location = new System.Drawing.Point(66, 13);
            this.lblCustomerDiscout.Name = "lblCustomerDiscout";
            this.lblCustomerDiscout.Size = new System.Drawing.Size(53, 24);
            this.lblCustomerDiscout.TabIndex = 0;
            this.lblCustomerDiscout.Text = "会员折扣\r\n100%";
            this.lblCustomerDiscout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblCustomerDiscout.Visible = false;
            // 
            // cDiscount
            // 
            this.cDiscount.BackColor = System.Drawing.Color.Transparent;
            this.cDiscount.BorderBottom = 1F;
            this.cDiscount.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cDiscount.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.cDiscount.BorderLeft = 1F;
            this.cDiscount.BorderRight = 1F;
            this.cDiscount.BorderTop = 1F;
            this.cDiscount.Controls.Add(this.txtMinusPrice);
            this.cDiscount.Controls.Add(this.txtDiscount);
            this.cDiscount.Flag = 0;
            this.cDiscount.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cDiscount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cDiscount.HalfFaceColor = null;
            this.cDiscount.HalfFaceWidth = 0;
            this.cDiscount.Image = null;
            this.cDiscount.IsInnerBorder = false;
            this.cDiscount.Location = new System.Drawing.Point(212, 8);
            this.cDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cDiscount.Name = "cDiscount";
            this.cDiscount.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.cDiscount.Radius = 2;
            this.cDiscount.ShowTextWith = 0;
            this.cDiscount.Size = new System.Drawing.Size(106, 34);
            this.cDiscount.TabIndex = 0;
            this.cDiscount.TabStop = false;
            this.cDiscount.Text = "%";
            this.cDiscount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ucNumericKeypad
            // 
            this.ucNumericKeypad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.ucNumericKeypad.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(254)))), ((int)(((byte)(254)))));
            this.ucNumericKeypad.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.ucNumericKeypad.Location = new System.Drawing.Point(8, 257);
            this.ucNumericKeypad.Name = "ucNumericKeypad";
            this.ucNumericKeypad.Size = new System.Drawing.Size(316, 269);
            this.ucNumericKeypad.TabIndex = 0;
            this.ucNumericKeypad.TabStop = false;
            // 
            // riPromotionalPrice
            // 
            this.riPromotionalPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.riPromotionalPrice.BorderBottom = 1F;
            this.riPromotionalPrice.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(203)))), ((int)(((byte)(182)))));
            this.riPromotionalPrice.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riPromotionalPrice.BorderLeft = 0F;
            this.riPromotionalPrice.BorderRight = 0F;
            this.riPromotionalPrice.BorderTop = 0F;
            this.riPromotionalPrice.Controls.Add(this.pbtnGive);
            this.riPromotionalPrice.Controls.Add(this.cPromotionalPrice);
            this.riPromotionalPrice.Flag = 0;
            this.riPromotionalPrice.Image = null;
            this.riPromotionalPrice.IsInnerBorder = false;
            this.riPromotionalPrice.Location = new System.Drawing.Point(1, 101);
            this.riPromotionalPrice.Lx = 0;
            this.riPromotionalPrice.Ly = 0;
            this.riPromotionalPrice.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riPromotionalPrice.Name = "riPromotionalPrice";
            this.riPromotionalPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riPromotionalPrice.ShowTextWith = 0;
            this.riPromotionalPrice.Size = new System.Drawing.Size(328, 50);
            this.riPromotionalPrice.TabIndex = 2;
            this.riPromotionalPrice.TabStop = false;
            this.riPromotionalPrice.Text = "现价：";
            this.riPromotionalPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnGive
            // 
            this.pbtnGive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnGive.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnGive.CheckText = null;
            this.pbtnGive.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnGive.Flag = 0;
            this.pbtnGive.ForeColor = System.Drawing.Color.White;
            this.pbtnGive.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.pbtnGive.HalfFaceWidth = 0;
            this.pbtnGive.HeadLined = false;
            this.pbtnGive.Image = null;
            this.pbtnGive.IsEnableColor = true;
            this.pbtnGive.KeepMessage = null;
            this.pbtnGive.Location = new System.Drawing.Point(129, 8);
            this.pbtnGive.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnGive.Name = "pbtnGive";
            this.pbtnGive.OverColor = null;
            this.pbtnGive.Radius = 2;
            this.pbtnGive.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnGive.Size = new System.Drawing.Size(75, 33);
            this.pbtnGive.TabIndex = 41;
            this.pbtnGive.TabStop = false;
            this.pbtnGive.Tag = "";
            this.pbtnGive.Text = "赠送";
            this.pbtnGive.Click += new System.EventHandler(this.pbtnGive_Click);
            // 
            // cPromotionalPrice
            // 
            this.cPromotionalPrice.BackColor = System.Drawing.Color.Transparent;
            this.cPromotionalPrice.BorderBottom = 1F;
            this.cPromotionalPrice.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cPromotionalPrice.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.cPromotionalPrice.BorderLeft = 1F;
            this.cPromotionalPrice.BorderRight = 1F;
            this.cPromotionalPrice.BorderTop = 1F;
            this.cPromotionalPrice.Controls.Add(this.txtPromotionalPrice);
            this.cPromotionalPrice.Flag = 0;
            this.cPromotionalPrice.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cPromotionalPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cPromotionalPrice.HalfFaceColor = null;
            this.cPromotionalPrice.HalfFaceWidth = 0;
            this.cPromotionalPrice.Image = null;
            this.cPromotionalPrice.IsInnerBorder = false;
            this.cPromotionalPrice.Location = new System.Drawing.Point(212, 8);
            this.cPromotionalPrice.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cPromotionalPrice.Name = "cPromotionalPrice";
            this.cPromotionalPrice.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.cPromotionalPrice.Radius = 2;
            this.cPromotionalPrice.ShowTextWith = 0;
            this.cPromotionalPrice.Size = new System.Drawing.Size(106, 34);
            this.cPromotionalPrice.TabIndex = 0;
            this.cPromotionalPrice.TabStop = false;
            this.cPromotionalPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cPromotionalPrice.Click += new System.EventHandler(this.cPromotionalPrice_Click);
            // 
            // txtPromotionalPrice
            // 
            this.txtPromotionalPrice.BackColor = System.Drawing.Color.White;
            this.txtPromotionalPrice.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPromotionalPrice.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.txtPromotionalPrice.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPromotionalPrice.Location = new System.Drawing.Point(3, 7);
            this.txtPromotionalPrice.MaxLength = 8;
            this.txtPromotionalPrice.Name = "txtPromotionalPrice";
            this.txtPromotionalPrice.Size = new System.Drawing.Size(99, 19);
            this.txtPromotionalPrice.TabIndex = 1;
            this.txtPromotionalPrice.Tag = "1356752322002306705";
            this.txtPromotionalPrice.Text = "0";
            this.txtPromotionalPrice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPromotionalPrice.Click += new System.EventHandler(this.txtPromotionalPrice_Click);
            this.txtPromotionalPrice.TextChanged += new System.EventHandler(this.txtPromotionalPrice_TextChanged);
            this.txtPromotionalPrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtPromotionalPrice.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtPromotionalPrice_MouseDown);
            // 
            // riSellPrice
            // 
            this.riSellPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.riSellPrice.BorderBottom = 1F;
            this.riSellPrice.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(203)))), ((int)(((byte)(182)))));
            this.riSellPrice.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riSellPrice.BorderLeft = 0F;
            this.riSellPrice.BorderRight = 0F;
            this.riSellPrice.BorderTop = 0F;
            this.riSellPrice.Controls.Add(this.btnEdit);
            this.riSellPrice.Controls.Add(this.lblSellPrice);
            this.riSellPrice.Flag = 0;
            this.riSellPrice.Image = null;
            this.riSellPrice.IsInnerBorder = false;
            this.riSellPrice.Location = new System.Drawing.Point(1, 1);
            this.riSellPrice.Lx = 0;
            this.riSellPrice.Ly = 0;
            this.riSellPrice.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riSellPrice.Name = "riSellPrice";
            this.riSellPrice.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riSellPrice.ShowTextWith = 0;
            this.riSellPrice.Size = new System.Drawing.Size(328, 50);
            this.riSellPrice.TabIndex = 2;
            this.riSellPrice.TabStop = false;
            this.riSellPrice.Text = "单价：";
            this.riSellPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnEdit.CheckText = null;
            this.btnEdit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnEdit.Flag = 0;
            this.btnEdit.ForeColor = System.Drawing.Color.White;
            this.btnEdit.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.btnEdit.HalfFaceWidth = 0;
            this.btnEdit.HeadLined = false;
            this.btnEdit.Image = null;
            this.btnEdit.IsEnableColor = true;
            this.btnEdit.KeepMessage = null;
            this.btnEdit.Location = new System.Drawing.Point(49, 11);
            this.btnEdit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.OverColor = null;
            this.btnEdit.Radius = 2;
            this.btnEdit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnEdit.Size = new System.Drawing.Size(27, 33);
            this.btnEdit.TabIndex = 42;
            this.btnEdit.TabStop = false;
            this.btnEdit.Tag = "";
            this.btnEdit.Text = "改";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // lblSellPrice
            // 
            this.lblSellPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSellPrice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(95)))), ((int)(((byte)(109)))));
            this.lblSellPrice.Location = new System.Drawing.Point(66, 9);
            this.lblSellPrice.Name = "lblSellPrice";
            this.lblSellPrice.Size = new System.Drawing.Size(254, 30);
            this.lblSellPrice.TabIndex = 1;
            this.lblSellPrice.Text = "10.00";
            this.lblSellPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rTags
            // 
            this.rTags.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rTags.BackColor = System.Drawing.Color.White;
            this.rTags.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.rTags.BaseItem = null;
            this.rTags.BorderBottom = 1F;
            this.rTags.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(138)))), ((int)(((byte)(84)))));
            this.rTags.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rTags.BorderLeft = 1F;
            this.rTags.BorderRight = 0F;
            this.rTags.BorderTop = 1F;
            this.rTags.Controls.Add(this.pnlGiveReason);
            this.rTags.Controls.Add(this.pnlTags);
            this.rTags.Controls.Add(this.pnlGuider);
            this.rTags.Controls.Add(this.pnlRecharge);
            this.rTags.DataSource = null;
            this.rTags.Image = null;
            this.rTags.IsInnerBorder = false;
            this.rTags.Location = new System.Drawing.Point(10, 50);
            this.rTags.Margin = new System.Windows.Forms.Padding(0);
            this.rTags.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rTags.Name = "rTags";
            this.rTags.ShowTextWith = 0;
            this.rTags.Size = new System.Drawing.Size(330, 534);
            this.rTags.TabIndex = 0;
            this.rTags.TabStop = false;
            // 
            // pnlGiveReason
            // 
            this.pnlGiveReason.BackColor = System.Drawing.Color.White;
            this.pnlGiveReason.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(254)))), ((int)(((byte)(254)))));
            this.pnlGiveReason.BorderBottom = 1F;
            this.pnlGiveReason.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pnlGiveReason.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlGiveReason.BorderLeft = 1F;
            this.pnlGiveReason.BorderRight = 1F;
            this.pnlGiveReason.BorderTop = 1F;
            this.pnlGiveReason.Controls.Add(this.cbGiveReason);
            this.pnlGiveReason.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            this.pnlGiveReason.Image = null;
            this.pnlGiveReason.IsInnerBorder = false;
            this.pnlGiveReason.Location = new System.Drawing.Point(11, 104);
            this.pnlGiveReason.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlGiveReason.Name = "pnlGiveReason";
            this.pnlGiveReason.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlGiveReason.Radius = 4;
            this.pnlGiveReason.ShowTextWith = 0;
            this.pnlGiveReason.Size = new System.Drawing.Size(310, 42);
            this.pnlGiveReason.TabIndex = 2;
            this.pnlGiveReason.TabStop = false;
            this.pnlGiveReason.Text = "赠送原因：";
            this.pnlGiveReason.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pnlGiveReason.Visible = false;
            // 
            // cbGiveReason
            // 
            this.cbGiveReason.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGiveReason.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.cbGiveReason.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbGiveReason.ItemHeight = 14;
            this.cbGiveReason.Location = new System.Drawing.Point(81, 11);
            this.cbGiveReason.Name = "cbGiveReason";
            this.cbGiveReason.Size = new System.Drawing.Size(218, 22);
            this.cbGiveReason.TabIndex = 36;
            this.cbGiveReason.TabStop = false;
            // 
            // pnlTags
            // 
            this.pnlTags.BaseColor = System.Drawing.Color.Empty;
            this.pnlTags.BorderBottom = 0F;
            this.pnlTags.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.pnlTags.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlTags.BorderLeft = 0F;
            this.pnlTags.BorderRight = 0F;
            this.pnlTags.BorderTop = 0F;
            this.pnlTags.Image = null;
            this.pnlTags.IsInnerBorder = false;
            this.pnlTags.Location = new System.Drawing.Point(11, 152);
            this.pnlTags.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTags.Name = "pnlTags";
            this.pnlTags.ShowTextWith = 0;
            this.pnlTags.Size = new System.Drawing.Size(310, 378);
            this.pnlTags.TabIndex = 0;
            this.pnlTags.TabStop = false;
            // 
            // pnlGuider
            // 
            this.pnlGuider.BackColor = System.Drawing.Color.White;
            this.pnlGuider.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(254)))), ((int)(((byte)(254)))));
            this.pnlGuider.BorderBottom = 1F;
            this.pnlGuider.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pnlGuider.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlGuider.BorderLeft = 1F;
            this.pnlGuider.BorderRight = 1F;
            this.pnlGuider.BorderTop = 1F;
            this.pnlGuider.Controls.Add(this.pbtnGuider);
            this.pnlGuider.Controls.Add(this.wtxtGuider);
            this.pnlGuider.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            this.pnlGuider.Image = global::PosTouch.Properties.Resources.guider;
            this.pnlGuider.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pnlGuider.IsInnerBorder = false;
            this.pnlGuider.Location = new System.Drawing.Point(11, 6);
            this.pnlGuider.MaxImageSize = new System.Drawing.Point(28, 28);
            this.pnlGuider.Name = "pnlGuider";
            this.pnlGuider.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlGuider.Radius = 4;
            this.pnlGuider.ShowTextWith = 0;
            this.pnlGuider.Size = new System.Drawing.Size(310, 42);
            this.pnlGuider.TabIndex = 1;
            this.pnlGuider.TabStop = false;
            this.pnlGuider.Text = "导购：";
            this.pnlGuider.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pnlGuider.Click += new System.EventHandler(this.pnlGuider_Click);
            // 
            // pbtnGuider
            // 
            this.pbtnGuider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnGuider.Bordered = false;
            this.pbtnGuider.CheckText = null;
            this.pbtnGuider.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnGuider.Flag = 0;
            this.pbtnGuider.ForeColor = System.Drawing.Color.White;
            this.pbtnGuider.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.pbtnGuider.HalfFaceWidth = 0;
            this.pbtnGuider.HeadLined = false;
            this.pbtnGuider.Image = global::PosTouch.Properties.Resources.guider;
            this.pbtnGuider.IsEnableColor = true;
            this.pbtnGuider.KeepMessage = null;
            this.pbtnGuider.Location = new System.Drawing.Point(269, 1);
            this.pbtnGuider.MaxImageSize = new System.Drawing.Point(28, 28);
            this.pbtnGuider.Name = "pbtnGuider";
            this.pbtnGuider.OverColor = null;
            this.pbtnGuider.Radius = 0;
            this.pbtnGuider.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnGuider.Size = new System.Drawing.Size(40, 40);
            this.pbtnGuider.TabIndex = 0;
            this.pbtnGuider.TabStop = false;
            this.pbtnGuider.Tag = "";
            this.pbtnGuider.Click += new System.EventHandler(this.pnlGuider_Click);
            // 
            // wtxtGuider
            // 
            this.wtxtGuider.BackColor = System.Drawing.Color.White;
            this.wtxtGuider.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtGuider.DisablePaste = false;
            this.wtxtGuider.Flag = 0;
            this.wtxtGuider.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.wtxtGuider.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.wtxtGuider.Location = new System.Drawing.Point(66, 11);
            this.wtxtGuider.MaxLength = 30;
            this.wtxtGuider.Name = "wtxtGuider";
            this.wtxtGuider.ReadOnly = true;
            this.wtxtGuider.Size = new System.Drawing.Size(197, 19);
            this.wtxtGuider.TabIndex = 0;
            this.wtxtGuider.TabStop = false;
            this.wtxtGuider.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(206)))), ((int)(((byte)(216)))));
            this.wtxtGuider.WaterText = "请点击选择导购员";
            this.wtxtGuider.Click += new System.EventHandler(this.pnlGuider_Click);
            this.wtxtGuider.KeyDown += new System.Windows.Forms.KeyEventHandler(this.wtxtGuider_KeyDown);
            // 
            // pnlRecharge
            // 
            this.pnlRecharge.BackColor = System.Drawing.Color.White;
            this.pnlRecharge.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(254)))), ((int)(((byte)(254)))));
            this.pnlRecharge.BorderBottom = 1F;
            this.pnlRecharge.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pnlRecharge.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlRecharge.BorderLeft = 1F;
            this.pnlRecharge.BorderRight = 1F;
            this.pnlRecharge.BorderTop = 1F;
            this.pnlRecharge.Controls.Add(this.txtAddRemark);
            this.pnlRecharge.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(87)))), ((int)(((byte)(87)))));
            this.pnlRecharge.Image = null;
            this.pnlRecharge.IsInnerBorder = false;
            this.pnlRecharge.Location = new System.Drawing.Point(11, 55);
            this.pnlRecharge.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlRecharge.Name = "pnlRecharge";
            this.pnlRecharge.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlRecharge.Radius = 4;
            this.pnlRecharge.ShowTextWith = 0;
            this.pnlRecharge.Size = new System.Drawing.Size(310, 42);
            this.pnlRecharge.TabIndex = 1;
            this.pnlRecharge.TabStop = false;
            this.pnlRecharge.Text = "备注：";
            this.pnlRecharge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTitle
            // 
            this.pnlTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pnlTitle.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlTitle.BorderBottom = 0F;
            this.pnlTitle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(186)))), ((int)(((byte)(185)))));
            this.pnlTitle.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlTitle.BorderLeft = 0F;
            this.pnlTitle.BorderRight = 0F;
            this.pnlTitle.BorderTop = 0F;
            this.pnlTitle.Controls.Add(this.riTagDisplay);
            this.pnlTitle.Controls.Add(this.bClose);
            this.pnlTitle.Controls.Add(this.riIsLabelPrint);
            this.pnlTitle.ForeColor = System.Drawing.Color.White;
            this.pnlTitle.Image = null;
            this.pnlTitle.IsInnerBorder = false;
            this.pnlTitle.Location = new System.Drawing.Point(1, 1);
            this.pnlTitle.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTitle.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.pnlTitle.ShowTextWith = 0;
            this.pnlTitle.Size = new System.Drawing.Size(678, 41);
            this.pnlTitle.TabIndex = 79;
            this.pnlTitle.TabStop = false;
            this.pnlTitle.Text = "● 点单详细";
            this.pnlTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // riTagDisplay
            // 
            this.riTagDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.riTagDisplay.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.riTagDisplay.BorderBottom = 0F;
            this.riTagDisplay.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.riTagDisplay.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTagDisplay.BorderLeft = 0F;
            this.riTagDisplay.BorderRight = 0F;
            this.riTagDisplay.BorderTop = 0F;
            this.riTagDisplay.Controls.Add(this.tbtnTagDisplay);
            this.riTagDisplay.Flag = 0;
            this.riTagDisplay.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riTagDisplay.Image = null;
            this.riTagDisplay.IsInnerBorder = false;
            this.riTagDisplay.Location = new System.Drawing.Point(340, 5);
            this.riTagDisplay.Lx = 0;
            this.riTagDisplay.Ly = 0;
            this.riTagDisplay.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.riTagDisplay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTagDisplay.Name = "riTagDisplay";
            this.riTagDisplay.ShowTextWith = 0;
            this.riTagDisplay.Size = new System.Drawing.Size(140, 30);
            this.riTagDisplay.TabIndex = 1;
            this.riTagDisplay.TabStop = false;
            this.riTagDisplay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbtnTagDisplay
            // 
            this.tbtnTagDisplay.Checked = true;
            this.tbtnTagDisplay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnTagDisplay.Location = new System.Drawing.Point(0, 2);
            this.tbtnTagDisplay.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbtnTagDisplay.Name = "tbtnTagDisplay";
            this.tbtnTagDisplay.OffBaseColor = System.Drawing.Color.Silver;
            this.tbtnTagDisplay.OffImage = global::PosTouch.Properties.Resources.switchoff;
            this.tbtnTagDisplay.OffText = "口味分组显示";
            this.tbtnTagDisplay.OnBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnTagDisplay.OnImage = global::PosTouch.Properties.Resources.switchon;
            this.tbtnTagDisplay.OnText = "口味合并显示";
            this.tbtnTagDisplay.Radius = 2;
            this.tbtnTagDisplay.Size = new System.Drawing.Size(140, 26);
            this.tbtnTagDisplay.TabIndex = 0;
            this.tbtnTagDisplay.TabStop = false;
            this.tbtnTagDisplay.TextBaseColor = System.Drawing.Color.White;
            // 
            // bClose
            // 
            this.bClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bClose.AutoBorderColor = true;
            this.bClose.BaseColor = System.Drawing.SystemColors.Control;
            this.bClose.BorderBottom = 0F;
            this.bClose.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.bClose.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.bClose.BorderLeft = 1F;
            this.bClose.BorderRight = 0F;
            this.bClose.BorderTop = 0F;
            this.bClose.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.bClose.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(203)))), ((int)(((byte)(228)))));
            this.bClose.Image = global::PosTouch.Properties.Resources.close1;
            this.bClose.IsInnerBorder = true;
            this.bClose.Location = new System.Drawing.Point(638, 0);
            this.bClose.MaxImageSize = new System.Drawing.Point(12, 12);
            this.bClose.Name = "bClose";
            this.bClose.ShowTextWith = 0;
            this.bClose.Size = new System.Drawing.Size(40, 40);
            this.bClose.TabIndex = 0;
            this.bClose.TabStop = false;
            this.bClose.Click += new System.EventHandler(this.bClose_Click);
            // 
            // riIsLabelPrint
            // 
            this.riIsLabelPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.riIsLabelPrint.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.riIsLabelPrint.BorderBottom = 0F;
            this.riIsLabelPrint.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.riIsLabelPrint.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riIsLabelPrint.BorderLeft = 0F;
            this.riIsLabelPrint.BorderRight = 0F;
            this.riIsLabelPrint.BorderTop = 0F;
            this.riIsLabelPrint.Controls.Add(this.tbtnIsLabelPrint);
            this.riIsLabelPrint.Flag = 0;
            this.riIsLabelPrint.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riIsLabelPrint.Image = null;
            this.riIsLabelPrint.IsInnerBorder = false;
            this.riIsLabelPrint.Location = new System.Drawing.Point(490, 5);
            this.riIsLabelPrint.Lx = 0;
            this.riIsLabelPrint.Ly = 0;
            this.riIsLabelPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.riIsLabelPrint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riIsLabelPrint.Name = "riIsLabelPrint";
            this.riIsLabelPrint.ShowTextWith = 0;
            this.riIsLabelPrint.Size = new System.Drawing.Size(140, 30);
            this.riIsLabelPrint.TabIndex = 0;
            this.riIsLabelPrint.TabStop = false;
            this.riIsLabelPrint.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbtnIsLabelPrint
            // 
            this.tbtnIsLabelPrint.Checked = true;
            this.tbtnIsLabelPrint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnIsLabelPrint.Location = new System.Drawing.Point(0, 2);
            this.tbtnIsLabelPrint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.tbtnIsLabelPrint.Name = "tbtnIsLabelPrint";
            this.tbtnIsLabelPrint.OffBaseColor = System.Drawing.Color.Silver;
            this.tbtnIsLabelPrint.OffImage = global::PosTouch.Properties.Resources.switchoff;
            this.tbtnIsLabelPrint.OffText = "本次不打标签";
            this.tbtnIsLabelPrint.OnBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(186)))), ((int)(((byte)(182)))));
            this.tbtnIsLabelPrint.OnImage = global::PosTouch.Properties.Resources.switchon;
            this.tbtnIsLabelPrint.OnText = "本次打印标签";
            this.tbtnIsLabelPrint.Radius = 2;
            this.tbtnIsLabelPrint.Size = new System.Drawing.Size(140, 26);
            this.tbtnIsLabelPrint.TabIndex = 0;
            this.tbtnIsLabelPrint.TabStop = false;
            this.tbtnIsLabelPrint.TextBaseColor = System.Drawing.Color.White;
            // 
            // pnlSeries
            // 
            this.pnlSeries.BackColor = System.Drawing.Color.White;
            this.pnlSeries.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.pnlSeries.BorderBottom = 1F;
            this.pnlSeries.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(138)))), ((int)(((byte)(84)))));
            this.pnlSeries.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlSeries.BorderLeft = 1F;
            this.pnlSeries.BorderRight = 0F;
            this.pnlSeries.BorderTop = 1F;
            this.pnlSeries.Controls.Add(this.rSelectedSeries);
            this.pnlSeries.Controls.Add(this.pnlTicketPage);
            this.pnlSeries.Controls.Add(this.pbtnTakingPrev);
            this.pnlSeries.Controls.Add(this.pbtnTakingNext);
            this.pnlSeries.Image = null;
            this.pnlSeries.IsInnerBorder = false;
            this.pnlSeries.Location = new System.Drawing.Point(10, 50);
            this.pnlSeries.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlSeries.Name = "pnlSeries";
            this.pnlSeries.ShowTextWith = 0;
            this.pnlSeries.Size = new System.Drawing.Size(240, 534);
            this.pnlSeries.TabIndex = 0;
            this.pnlSeries.TabStop = false;
            this.pnlSeries.Visible = false;
            // 
            // rSelectedSeries
            // 
            this.rSelectedSeries.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rSelectedSeries.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.rSelectedSeries.BaseItem = null;
            this.rSelectedSeries.BorderBottom = 0F;
            this.rSelectedSeries.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.rSelectedSeries.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rSelectedSeries.BorderLeft = 0F;
            this.rSelectedSeries.BorderRight = 0F;
            this.rSelectedSeries.BorderTop = 0F;
            this.rSelectedSeries.DataSource = null;
            this.rSelectedSeries.Image = null;
            this.rSelectedSeries.IsInnerBorder = false;
            this.rSelectedSeries.Location = new System.Drawing.Point(1, 2);
            this.rSelectedSeries.Margin = new System.Windows.Forms.Padding(0);
            this.rSelectedSeries.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rSelectedSeries.Name = "rSelectedSeries";
            this.rSelectedSeries.PageSize = 6;
            this.rSelectedSeries.ShowTextWith = 0;
            this.rSelectedSeries.Size = new System.Drawing.Size(239, 470);
            this.rSelectedSeries.TabIndex = 0;
            this.rSelectedSeries.TabStop = false;
            // 
            // pnlTicketPage
            // 
            this.pnlTicketPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTicketPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pnlTicketPage.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlTicketPage.BorderBottom = 1F;
            this.pnlTicketPage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(177)))), ((int)(((byte)(61)))));
            this.pnlTicketPage.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(205)))), ((int)(((byte)(100)))));
            this.pnlTicketPage.BorderLeft = 1F;
            this.pnlTicketPage.BorderRight = 1F;
            this.pnlTicketPage.BorderTop = 1F;
            this.pnlTicketPage.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlTicketPage.ForeColor = System.Drawing.Color.White;
            this.pnlTicketPage.Image = null;
            this.pnlTicketPage.IsInnerBorder = true;
            this.pnlTicketPage.Location = new System.Drawing.Point(92, 480);
            this.pnlTicketPage.Margin = new System.Windows.Forms.Padding(0);
            this.pnlTicketPage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTicketPage.Name = "pnlTicketPage";
            this.pnlTicketPage.ShowTextWith = 0;
            this.pnlTicketPage.Size = new System.Drawing.Size(57, 40);
            this.pnlTicketPage.TabIndex = 0;
            this.pnlTicketPage.TabStop = false;
            this.pnlTicketPage.Text = "1/1";
            this.pnlTicketPage.Visible = false;
            // 
            // pbtnTakingPrev
            // 
            this.pbtnTakingPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTakingPrev.BackColor = System.Drawing.Color.White;
            this.pbtnTakingPrev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(177)))), ((int)(((byte)(61)))));
            this.pbtnTakingPrev.CheckText = null;
            this.pbtnTakingPrev.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnTakingPrev.Flag = 0;
            this.pbtnTakingPrev.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTakingPrev.ForeColor = System.Drawing.Color.White;
            this.pbtnTakingPrev.GeneralColor = System.Drawing.SystemColors.Control;
            this.pbtnTakingPrev.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.pbtnTakingPrev.HalfFaceWidth = 0;
            this.pbtnTakingPrev.HeadLined = false;
            this.pbtnTakingPrev.Image = global::PosTouch.Properties.Resources.prev;
            this.pbtnTakingPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnTakingPrev.ImageOffset = 5;
            this.pbtnTakingPrev.IsEnableColor = true;
            this.pbtnTakingPrev.KeepMessage = null;
            this.pbtnTakingPrev.Location = new System.Drawing.Point(8, 480);
            this.pbtnTakingPrev.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnTakingPrev.Name = "pbtnTakingPrev";
            this.pbtnTakingPrev.OverColor = null;
            this.pbtnTakingPrev.Radius = 2;
            this.pbtnTakingPrev.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnTakingPrev.Size = new System.Drawing.Size(84, 40);
            this.pbtnTakingPrev.TabIndex = 0;
            this.pbtnTakingPrev.TabStop = false;
            this.pbtnTakingPrev.Text = "上一页";
            this.pbtnTakingPrev.Visible = false;
            this.pbtnTakingPrev.Click += new System.EventHandler(this.pbtnTakingPrev_Click);
            // 
            // pbtnTakingNext
            // 
            this.pbtnTakingNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTakingNext.BackColor = System.Drawing.Color.White;
            this.pbtnTakingNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(177)))), ((int)(((byte)(61)))));
            this.pbtnTakingNext.CheckText = null;
            this.pbtnTakingNext.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnTakingNext.Flag = 0;
            this.pbtnTakingNext.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTakingNext.ForeColor = System.Drawing.Color.White;
            this.pbtnTakingNext.GeneralColor = System.Drawing.SystemColors.Control;
            this.pbtnTakingNext.GradualAlign = PosBar.GradualMethod.UpToDown;
            this.pbtnTakingNext.HalfFaceWidth = 0;
            this.pbtnTakingNext.HeadLined = false;
            this.pbtnTakingNext.Image = global::PosTouch.Properties.Resources.next;
            this.pbtnTakingNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnTakingNext.ImageOffset = 5;
            this.pbtnTakingNext.IsEnableColor = true;
            this.pbtnTakingNext.KeepMessage = null;
            this.pbtnTakingNext.Location = new System.Drawing.Point(149, 480);
            this.pbtnTakingNext.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnTakingNext.Name = "pbtnTakingNext";
            this.pbtnTakingNext.OverColor = null;
            this.pbtnTakingNext.Radius = 2;
            this.pbtnTakingNext.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnTakingNext.Size = new System.Drawing.Size(84, 40);
            this.pbtnTakingNext.TabIndex = 0;
            this.pbtnTakingNext.TabStop = false;
            this.pbtnTakingNext.Text = "下一页";
            this.pbtnTakingNext.Visible = false;
            this.pbtnTakingNext.Click += new System.EventHandler(this.pbtnTakingNext_Click);
            // 
            // frmTicketItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(680, 594);
            this.Controls.Add(this.cBrand);
            this.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.KeyPreview = true;
            this.Name = "frmTicketItem";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "frmTicketItem";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(9)))), ((int)(((byte)(9)))));
            this.Activated += new System.EventHandler(this.frmTicketItem_Activated);
            this.Load += new System.EventHandler(this.frmTicketItem_Load);
            this.Shown += new System.EventHandler(this.frmTicketItem_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmTicketItem_KeyDown);
            this.cBrand.ResumeLayout(false);
            this.pnlTicketDetail.ResumeLayout(false);
            this.riAmount.ResumeLayout(false);
            this.riQty.ResumeLayout(false);
            this.cQty.ResumeLayout(false);
            this.cQty.PerformLayout();
            this.riDiscount.ResumeLayout(false);
            this.riDiscount.PerformLayout();
            this.cDiscount.ResumeLayout(false);
            this.cDiscount.PerformLayout();
            this.riPromotionalPrice.ResumeLayout(false);
            this.cPromotionalPrice.ResumeLayout(false);
            this.cPromotionalPrice.PerformLayout();
            this.riSellPrice.ResumeLayout(false);
            this.rTags.ResumeLayout(false);
            this.pnlGiveReason.ResumeLayout(false);
            this.pnlGuider.ResumeLayout(false);
            this.pnlGuider.PerformLayout();
            this.pnlRecharge.ResumeLayout(false);
            this.pnlRecharge.PerformLayout();
            this.pnlTitle.ResumeLayout(false);
            this.riTagDisplay.ResumeLayout(false);
            this.riIsLabelPrint.ResumeLayout(false);
            this.pnlSeries.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
