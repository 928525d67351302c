namespace PosTouch
{
    public partial class frmMain
    {
        /// <summary>
        /// 初始化组件，用方法设计器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbBirthday = new System.Windows.Forms.PictureBox();
            this.pnlOrder = new PosBar.PanelX();
            this.ucShopCart = new PosTouch.ucShopCart();
            this.pbtnTakeOrder = new PosBar.Repeater();
            this.riHangOrderCount = new PosBar.RepeaterItem();
            this.riSelfServiceOrderAlarm = new PosBar.RepeaterItem();
            this.riServingAlarm = new PosBar.RepeaterItem();
            this.pnlOrderTitle = new PosBar.PanelX();
            this.lnkStartUsingTable = new System.Windows.Forms.LinkLabel();
            this.pnlTicketItemQty = new PosBar.PanelX();
            this.lblTicketItemQty = new System.Windows.Forms.Label();
            this.pnlMember = new PosBar.PanelX();
            this.pnlGuider = new PosBar.PanelX();
            this.lblGuider = new System.Windows.Forms.Label();
            this.lblCustomerName = new System.Windows.Forms.Label();
            this.lblCustomerBasic = new System.Windows.Forms.Label();
            this.pbMember = new System.Windows.Forms.PictureBox();
            this.pbtnClearTicket = new PosBar.PushButton();
            this.pbtnHangOrder = new PosBar.PushButton();
            this.pnlCashier = new PosBar.PanelX();
            this.lblTotalAmount = new System.Windows.Forms.Label();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.pRight = new FenreLor.Controls.MetroPanel();
            this.btnRight = new FenreLor.Controls.MetroButton();
            this.btnOpenRight = new FenreLor.Controls.MetroButton();
            ((System.ComponentModel.ISupportInitialize)(this.pbBirthday)).BeginInit();
            this.pnlOrder.SuspendLayout();
            this.pbtnTakeOrder.SuspendLayout();
            this.pnlOrderTitle.SuspendLayout();
            this.pnlTicketItemQty.SuspendLayout();
            this.pnlMember.SuspendLayout();
            this.pnlGuider.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMember)).BeginInit();
            this.pnlCashier.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // pbBirthday
            // 
            this.pbBirthday.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbBirthday.BackColor = System.Drawing.Color.Transparent;
            this.pbBirthday.Image = global::PosTouch.Properties.Resources.birthday;
            this.pbBirthday.Location = new System.Drawing.Point(246, 18);
            this.pbBirthday.Name = "pbBirthday";
            this.pbBirthday.Size = new System.Drawing.Size(32, 32);
            this.pbBirthday.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbBirthday.TabIndex = 2;
            this.pbBirthday.TabStop = false;
            this.toolTip.SetToolTip(this.pbBirthday, "点击查看最近生日的会员信息");
            this.pbBirthday.Visible = false;
            // 
            // pnlOrder
            // 
            this.pnlOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrder.BackColor = System.Drawing.Color.White;
            this.pnlOrder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlOrder.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrder.BorderBottom = 0F;
            this.pnlOrder.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlOrder.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrder.BorderLeft = 0F;
            this.pnlOrder.BorderRight = 0F;
            this.pnlOrder.BorderTop = 0F;
            this.pnlOrder.Controls.Add(this.ucShopCart);
            this.pnlOrder.Controls.Add(this.pbtnTakeOrder);
            this.pnlOrder.Controls.Add(this.pnlOrderTitle);
            this.pnlOrder.Controls.Add(this.pnlMember);
            this.pnlOrder.Controls.Add(this.pbtnClearTicket);
            this.pnlOrder.Controls.Add(this.pbtnHangOrder);
            this.pnlOrder.Controls.Add(this.pnlCashier);
            this.pnlOrder.Image = null;
            this.pnlOrder.IsInnerBorder = false;
            this.pnlOrder.Location = new System.Drawing.Point(0, 40);
            this.pnlOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.ShowTextWith = 0;
            this.pnlOrder.Size = new System.Drawing.Size(284, 728);
            this.pnlOrder.TabIndex = 0;
            this.pnlOrder.TabStop = false;
            // 
            // ucShopCart
            // 
            this.ucShopCart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucShopCart.BackColor = System.Drawing.Color.White;
            this.ucShopCart.Location = new System.Drawing.Point(0, 40);
            this.ucShopCart.Name = "ucShopCart";
            this.ucShopCart.Size = new System.Drawing.Size(284, 480);
            this.ucShopCart.TabIndex = 8;
            this.ucShopCart.SizeChanged += new System.EventHandler(this.ucShopCart_SizeChanged);
            // 
            // pbtnTakeOrder
            // 
            this.pbtnTakeOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnTakeOrder.BaseItem = null;
            this.pbtnTakeOrder.BorderBottom = 0F;
            this.pbtnTakeOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.pbtnTakeOrder.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pbtnTakeOrder.BorderLeft = 0F;
            this.pbtnTakeOrder.BorderRight = 0F;
            this.pbtnTakeOrder.BorderTop = 1F;
            this.pbtnTakeOrder.Controls.Add(this.riHangOrderCount);
            this.pbtnTakeOrder.Controls.Add(this.riSelfServiceOrderAlarm);
            this.pbtnTakeOrder.Controls.Add(this.riServingAlarm);
            this.pbtnTakeOrder.DataSource = null;
            this.pbtnTakeOrder.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTakeOrder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
            this.pbtnTakeOrder.Image = null;
            this.pbtnTakeOrder.IsInnerBorder = false;
            this.pbtnTakeOrder.IsMouseChangeFace = true;
            this.pbtnTakeOrder.Location = new System.Drawing.Point(0, 520);
            this.pbtnTakeOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTakeOrder.Name = "pbtnTakeOrder";
            this.pbtnTakeOrder.ShowTextWith = 0;
            this.pbtnTakeOrder.Size = new System.Drawing.Size(285, 60);
            this.pbtnTakeOrder.TabIndex = 0;
            this.pbtnTakeOrder.TabStop = false;
            this.pbtnTakeOrder.Text = "取单";
            this.pbtnTakeOrder.Click += new System.EventHandler(this.pbtnTakeOrder_Click);
            // 
            // riHangOrderCount
            // 
            this.riHangOrderCount.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riHangOrderCount.BorderBottom = 1F;
            this.riHangOrderCount.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riHangOrderCount.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riHangOrderCount.BorderLeft = 1F;
            this.riHangOrderCount.BorderRight = 1F;
            this.riHangOrderCount.BorderTop = 1F;
            this.riHangOrderCount.Flag = 0L;
            this.riHangOrderCount.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riHangOrderCount.ForeColor = System.Drawing.Color.White;
            this.riHangOrderCount.Image = null;
            this.riHangOrderCount.IsInnerBorder = false;
            this.riHangOrderCount.Location = new System.Drawing.Point(157, 8);
            this.riHangOrderCount.Lx = 0;
            this.riHangOrderCount.Ly = 0;
            this.riHangOrderCount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riHangOrderCount.Name = "riHangOrderCount";
            this.riHangOrderCount.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.riHangOrderCount.Radius = 14;
            this.riHangOrderCount.ShowTextWith = 0;
            this.riHangOrderCount.Size = new System.Drawing.Size(28, 18);
            this.riHangOrderCount.TabIndex = 0;
            this.riHangOrderCount.TabStop = false;
            this.riHangOrderCount.Text = "0";
            this.riHangOrderCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.riHangOrderCount.Visible = false;
            this.riHangOrderCount.Click += new System.EventHandler(this.pbtnTakeOrder_Click);
            // 
            // riSelfServiceOrderAlarm
            // 
            this.riSelfServiceOrderAlarm.BorderBottom = 0F;
            this.riSelfServiceOrderAlarm.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.riSelfServiceOrderAlarm.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riSelfServiceOrderAlarm.BorderLeft = 1F;
            this.riSelfServiceOrderAlarm.BorderRight = 0F;
            this.riSelfServiceOrderAlarm.BorderTop = 0F;
            this.riSelfServiceOrderAlarm.Flag = 0L;
            this.riSelfServiceOrderAlarm.Image = global::PosTouch.Properties.Resources.selfServiceOrderAlarm;
            this.riSelfServiceOrderAlarm.ImageOffset = 2;
            this.riSelfServiceOrderAlarm.IsInnerBorder = false;
            this.riSelfServiceOrderAlarm.Location = new System.Drawing.Point(184, 18);
            this.riSelfServiceOrderAlarm.Lx = 0;
            this.riSelfServiceOrderAlarm.Ly = 0;
            this.riSelfServiceOrderAlarm.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riSelfServiceOrderAlarm.Name = "riSelfServiceOrderAlarm";
            this.riSelfServiceOrderAlarm.ShowTextWith = 0;
            this.riSelfServiceOrderAlarm.Size = new System.Drawing.Size(50, 24);
            this.riSelfServiceOrderAlarm.TabIndex = 0;
            this.riSelfServiceOrderAlarm.TabStop = false;
            this.riSelfServiceOrderAlarm.Visible = false;
            this.riSelfServiceOrderAlarm.Click += new System.EventHandler(this.pbtnTakeOrder_Click);
            // 
            // riServingAlarm
            // 
            this.riServingAlarm.BorderBottom = 0F;
            this.riServingAlarm.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.riServingAlarm.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riServingAlarm.BorderLeft = 1F;
            this.riServingAlarm.BorderRight = 0F;
            this.riServingAlarm.BorderTop = 0F;
            this.riServingAlarm.Flag = 0L;
            this.riServingAlarm.Image = global::PosTouch.Properties.Resources.servingAlarm;
            this.riServingAlarm.ImageOffset = 2;
            this.riServingAlarm.IsInnerBorder = false;
            this.riServingAlarm.Location = new System.Drawing.Point(234, 18);
            this.riServingAlarm.Lx = 0;
            this.riServingAlarm.Ly = 0;
            this.riServingAlarm.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riServingAlarm.Name = "riServingAlarm";
            this.riServingAlarm.ShowTextWith = 0;
            this.riServingAlarm.Size = new System.Drawing.Size(50, 24);
            this.riServingAlarm.TabIndex = 0;
            this.riServingAlarm.TabStop = false;
            this.riServingAlarm.Visible = false;
            this.riServingAlarm.Click += new System.EventHandler(this.pbtnTakeOrder_Click);
            // 
            // pnlOrderTitle
            // 
            this.pnlOrderTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(232)))), ((int)(((byte)(236)))));
            this.pnlOrderTitle.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrderTitle.BorderBottom = 0F;
            this.pnlOrderTitle.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlOrderTitle.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrderTitle.BorderLeft = 0F;
            this.pnlOrderTitle.BorderRight = 0F;
            this.pnlOrderTitle.BorderTop = 0F;
            this.pnlOrderTitle.Controls.Add(this.lnkStartUsingTable);
            this.pnlOrderTitle.Controls.Add(this.pnlTicketItemQty);
            this.pnlOrderTitle.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlOrderTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.pnlOrderTitle.Image = null;
            this.pnlOrderTitle.IsInnerBorder = false;
            this.pnlOrderTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.Name = "pnlOrderTitle";
            this.pnlOrderTitle.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlOrderTitle.ShowTextWith = 0;
            this.pnlOrderTitle.Size = new System.Drawing.Size(284, 40);
            this.pnlOrderTitle.TabIndex = 7;
            this.pnlOrderTitle.TabStop = false;
            this.pnlOrderTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lnkStartUsingTable
            // 
            this.lnkStartUsingTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkStartUsingTable.AutoSize = true;
            this.lnkStartUsingTable.Image = global::PosTouch.Properties.Resources.restauranttable;
            this.lnkStartUsingTable.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lnkStartUsingTable.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkStartUsingTable.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.lnkStartUsingTable.Location = new System.Drawing.Point(7, 12);
            this.lnkStartUsingTable.Name = "lnkStartUsingTable";
            this.lnkStartUsingTable.Size = new System.Drawing.Size(78, 12);
            this.lnkStartUsingTable.TabIndex = 0;
            this.lnkStartUsingTable.TabStop = true;
            this.lnkStartUsingTable.Tag = "";
            this.lnkStartUsingTable.Text = "   选择桌号";
            this.lnkStartUsingTable.Visible = false;
            this.lnkStartUsingTable.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.lnkStartUsingTable.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.pnlStartUsingTable_LinkClicked);
            // 
            // pnlTicketItemQty
            // 
            this.pnlTicketItemQty.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlTicketItemQty.BorderBottom = 0F;
            this.pnlTicketItemQty.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(246)))), ((int)(((byte)(243)))));
            this.pnlTicketItemQty.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlTicketItemQty.BorderLeft = 1F;
            this.pnlTicketItemQty.BorderRight = 0F;
            this.pnlTicketItemQty.BorderTop = 0F;
            this.pnlTicketItemQty.Controls.Add(this.lblTicketItemQty);
            this.pnlTicketItemQty.Image = null;
            this.pnlTicketItemQty.IsInnerBorder = false;
            this.pnlTicketItemQty.Location = new System.Drawing.Point(177, 9);
            this.pnlTicketItemQty.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlTicketItemQty.Name = "pnlTicketItemQty";
            this.pnlTicketItemQty.ShowTextWith = 0;
            this.pnlTicketItemQty.Size = new System.Drawing.Size(100, 23);
            this.pnlTicketItemQty.TabIndex = 0;
            this.pnlTicketItemQty.TabStop = false;
            this.pnlTicketItemQty.Text = "共        件";
            // 
            // lblTicketItemQty
            // 
            this.lblTicketItemQty.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTicketItemQty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(16)))), ((int)(((byte)(13)))));
            this.lblTicketItemQty.Location = new System.Drawing.Point(25, 2);
            this.lblTicketItemQty.Name = "lblTicketItemQty";
            this.lblTicketItemQty.Size = new System.Drawing.Size(50, 18);
            this.lblTicketItemQty.TabIndex = 0;
            this.lblTicketItemQty.Text = "0";
            this.lblTicketItemQty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlMember
            // 
            this.pnlMember.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMember.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(244)))), ((int)(((byte)(222)))));
            this.pnlMember.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(244)))), ((int)(((byte)(222)))));
            this.pnlMember.BorderBottom = 0F;
            this.pnlMember.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(206)))), ((int)(((byte)(206)))));
            this.pnlMember.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlMember.BorderLeft = 0F;
            this.pnlMember.BorderRight = 0F;
            this.pnlMember.BorderTop = 0F;
            this.pnlMember.Controls.Add(this.pnlGuider);
            this.pnlMember.Controls.Add(this.lblCustomerName);
            this.pnlMember.Controls.Add(this.pbBirthday);
            this.pnlMember.Controls.Add(this.lblCustomerBasic);
            this.pnlMember.Controls.Add(this.pbMember);
            this.pnlMember.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlMember.Image = null;
            this.pnlMember.IsInnerBorder = false;
            this.pnlMember.Location = new System.Drawing.Point(0, 580);
            this.pnlMember.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlMember.Name = "pnlMember";
            this.pnlMember.Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.pnlMember.ShowTextWith = 0;
            this.pnlMember.Size = new System.Drawing.Size(283, 67);
            this.pnlMember.TabIndex = 0;
            this.pnlMember.TabStop = false;
            this.pnlMember.Click += new System.EventHandler(this.pbMember_Click);
            // 
            // pnlGuider
            // 
            this.pnlGuider.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlGuider.BorderBottom = 1F;
            this.pnlGuider.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlGuider.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlGuider.BorderLeft = 1F;
            this.pnlGuider.BorderRight = 1F;
            this.pnlGuider.BorderTop = 1F;
            this.pnlGuider.Controls.Add(this.lblGuider);
            this.pnlGuider.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pnlGuider.ForeColor = System.Drawing.Color.White;
            this.pnlGuider.Image = null;
            this.pnlGuider.IsInnerBorder = false;
            this.pnlGuider.Location = new System.Drawing.Point(203, 7);
            this.pnlGuider.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlGuider.Name = "pnlGuider";
            this.pnlGuider.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.pnlGuider.Radius = 2;
            this.pnlGuider.ShowTextWith = 0;
            this.pnlGuider.Size = new System.Drawing.Size(71, 51);
            this.pnlGuider.TabIndex = 0;
            this.pnlGuider.TabStop = false;
            this.pnlGuider.Text = "导购员";
            this.pnlGuider.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.pnlGuider.Visible = false;
            this.pnlGuider.Click += new System.EventHandler(this.pnlGuider_Click);
            // 
            // lblGuider
            // 
            this.lblGuider.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.lblGuider.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblGuider.ForeColor = System.Drawing.Color.White;
            this.lblGuider.Location = new System.Drawing.Point(2, 29);
            this.lblGuider.Name = "lblGuider";
            this.lblGuider.Size = new System.Drawing.Size(68, 14);
            this.lblGuider.TabIndex = 9;
            this.lblGuider.Text = "导购员";
            this.lblGuider.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblGuider.Click += new System.EventHandler(this.pnlGuider_Click);
            // 
            // lblCustomerName
            // 
            this.lblCustomerName.AutoSize = true;
            this.lblCustomerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(192)))), ((int)(((byte)(86)))));
            this.lblCustomerName.Location = new System.Drawing.Point(56, 14);
            this.lblCustomerName.Name = "lblCustomerName";
            this.lblCustomerName.Size = new System.Drawing.Size(97, 14);
            this.lblCustomerName.TabIndex = 1;
            this.lblCustomerName.TabStop = true;
            this.lblCustomerName.Text = "点击添加会员";
            this.lblCustomerName.Click += new System.EventHandler(this.pbMember_Click);
            // 
            // lblCustomerBasic
            // 
            this.lblCustomerBasic.AutoSize = true;
            this.lblCustomerBasic.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(192)))), ((int)(((byte)(86)))));
            this.lblCustomerBasic.Location = new System.Drawing.Point(56, 36);
            this.lblCustomerBasic.Name = "lblCustomerBasic";
            this.lblCustomerBasic.Size = new System.Drawing.Size(121, 14);
            this.lblCustomerBasic.TabIndex = 0;
            this.lblCustomerBasic.Text = "余额：0 积分：0";
            this.lblCustomerBasic.Click += new System.EventHandler(this.pbMember_Click);
            // 
            // pbMember
            // 
            this.pbMember.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(192)))), ((int)(((byte)(86)))));
            this.pbMember.Image = global::PosTouch.Properties.Resources.member;
            this.pbMember.Location = new System.Drawing.Point(8, 14);
            this.pbMember.Name = "pbMember";
            this.pbMember.Size = new System.Drawing.Size(38, 38);
            this.pbMember.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbMember.TabIndex = 0;
            this.pbMember.TabStop = false;
            this.pbMember.Click += new System.EventHandler(this.lblCustomerName_Click);
            // 
            // pbtnClearTicket
            // 
            this.pbtnClearTicket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnClearTicket.BackColor = System.Drawing.Color.White;
            this.pbtnClearTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.pbtnClearTicket.CheckText = null;
            this.pbtnClearTicket.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnClearTicket.Flag = 0L;
            this.pbtnClearTicket.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnClearTicket.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(136)))), ((int)(((byte)(136)))), ((int)(((byte)(136)))));
            this.pbtnClearTicket.GradualAlign = PosBar.GradualMethod.vertical;
            this.pbtnClearTicket.HalfFaceWidth = 0;
            this.pbtnClearTicket.HeadLined = false;
            this.pbtnClearTicket.Image = null;
            this.pbtnClearTicket.IsEnableColor = true;
            this.pbtnClearTicket.KeepMessage = null;
            this.pbtnClearTicket.Location = new System.Drawing.Point(-1, 520);
            this.pbtnClearTicket.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnClearTicket.Name = "pbtnClearTicket";
            this.pbtnClearTicket.OverColor = null;
            this.pbtnClearTicket.Radius = 0;
            this.pbtnClearTicket.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnClearTicket.Size = new System.Drawing.Size(145, 60);
            this.pbtnClearTicket.TabIndex = 0;
            this.pbtnClearTicket.TabStop = false;
            this.pbtnClearTicket.Text = "清空";
            this.pbtnClearTicket.Visible = false;
            this.pbtnClearTicket.Click += new System.EventHandler(this.pbtnClearTicket_Click);
            // 
            // pbtnHangOrder
            // 
            this.pbtnHangOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnHangOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(221)))), ((int)(((byte)(221)))));
            this.pbtnHangOrder.CheckText = null;
            this.pbtnHangOrder.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnHangOrder.Flag = 0L;
            this.pbtnHangOrder.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnHangOrder.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pbtnHangOrder.GradualAlign = PosBar.GradualMethod.vertical;
            this.pbtnHangOrder.HalfFaceWidth = 0;
            this.pbtnHangOrder.HeadLined = false;
            this.pbtnHangOrder.Image = null;
            this.pbtnHangOrder.IsEnableColor = true;
            this.pbtnHangOrder.KeepMessage = null;
            this.pbtnHangOrder.Location = new System.Drawing.Point(144, 520);
            this.pbtnHangOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnHangOrder.Name = "pbtnHangOrder";
            this.pbtnHangOrder.OverColor = null;
            this.pbtnHangOrder.Radius = 0;
            this.pbtnHangOrder.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnHangOrder.Size = new System.Drawing.Size(140, 60);
            this.pbtnHangOrder.TabIndex = 0;
            this.pbtnHangOrder.TabStop = false;
            this.pbtnHangOrder.Text = "挂单";
            this.pbtnHangOrder.Visible = false;
            this.pbtnHangOrder.Click += new System.EventHandler(this.pbtnHangOrder_Click);
            // 
            // pnlCashier
            // 
            this.pnlCashier.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlCashier.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pnlCashier.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlCashier.BorderBottom = 0F;
            this.pnlCashier.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlCashier.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlCashier.BorderLeft = 0F;
            this.pnlCashier.BorderRight = 0F;
            this.pnlCashier.BorderTop = 0F;
            this.pnlCashier.Controls.Add(this.lblTotalAmount);
            this.pnlCashier.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlCashier.ForeColor = System.Drawing.Color.White;
            this.pnlCashier.Image = null;
            this.pnlCashier.IsInnerBorder = false;
            this.pnlCashier.Location = new System.Drawing.Point(0, 648);
            this.pnlCashier.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCashier.Name = "pnlCashier";
            this.pnlCashier.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlCashier.ShowTextWith = 0;
            this.pnlCashier.Size = new System.Drawing.Size(283, 80);
            this.pnlCashier.TabIndex = 1;
            this.pnlCashier.TabStop = false;
            this.pnlCashier.Text = "收 款";
            this.pnlCashier.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pnlCashier.Click += new System.EventHandler(this.pnlCashier_Click);
            // 
            // lblTotalAmount
            // 
            this.lblTotalAmount.AutoSize = true;
            this.lblTotalAmount.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTotalAmount.ForeColor = System.Drawing.Color.White;
            this.lblTotalAmount.Location = new System.Drawing.Point(113, 26);
            this.lblTotalAmount.Name = "lblTotalAmount";
            this.lblTotalAmount.Size = new System.Drawing.Size(96, 26);
            this.lblTotalAmount.TabIndex = 8;
            this.lblTotalAmount.Text = "¥ 0.00";
            this.lblTotalAmount.Click += new System.EventHandler(this.pnlCashier_Click);
            // 
            // pContent
            // 
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pContent.Location = new System.Drawing.Point(0, 0);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(1024, 768);
            this.pContent.TabIndex = 11;
            this.pContent.UseSelectable = true;
            // 
            // pRight
            // 
            this.pRight.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pRight.BackColor = System.Drawing.Color.White;
            this.pRight.Border = new System.Windows.Forms.Padding(0);
            this.pRight.Location = new System.Drawing.Point(682, 0);
            this.pRight.Name = "pRight";
            this.pRight.Size = new System.Drawing.Size(342, 768);
            this.pRight.TabIndex = 0;
            this.pRight.Visible = false;
            // 
            // btnRight
            // 
            this.btnRight.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnRight.Border = new System.Windows.Forms.Padding(0);
            this.btnRight.EnableSelectable = true;
            this.btnRight.FullImage = null;
            this.btnRight.Icon = global::PosTouch.Properties.Resources.CloseRight;
            this.btnRight.IconAlign = null;
            this.btnRight.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 48);
            this.btnRight.Location = new System.Drawing.Point(634, 334);
            this.btnRight.Name = "btnRight";
            this.btnRight.Radius = -1;
            this.btnRight.Size = new System.Drawing.Size(48, 48);
            this.btnRight.TabIndex = 0;
            this.btnRight.Text = "metroButton1";
            this.btnRight.UseSelectable = true;
            this.btnRight.Visible = false;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnOpenRight
            // 
            this.btnOpenRight.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnOpenRight.Border = new System.Windows.Forms.Padding(0);
            this.btnOpenRight.EnableSelectable = true;
            this.btnOpenRight.FullImage = null;
            this.btnOpenRight.Icon = global::PosTouch.Properties.Resources.OpenRight;
            this.btnOpenRight.IconAlign = null;
            this.btnOpenRight.IconRectangle = new System.Drawing.Rectangle(0, 0, 48, 48);
            this.btnOpenRight.Location = new System.Drawing.Point(976, 334);
            this.btnOpenRight.Name = "btnOpenRight";
            this.btnOpenRight.Radius = -1;
            this.btnOpenRight.Size = new System.Drawing.Size(48, 48);
            this.btnOpenRight.TabIndex = 0;
            this.btnOpenRight.Text = "metroButton1";
            this.btnOpenRight.UseSelectable = true;
            this.btnOpenRight.Visible = false;
            this.btnOpenRight.Click += new System.EventHandler(this.btnOpenRight_Click);
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.pRight);
            this.Controls.Add(this.pnlOrder);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.btnRight);
            this.Controls.Add(this.btnOpenRight);
            this.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmMain";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "收银系统";
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.Deactivate += new System.EventHandler(this.frmMain_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbBirthday)).EndInit();
            this.pnlOrder.ResumeLayout(false);
            this.pbtnTakeOrder.ResumeLayout(false);
            this.pnlOrderTitle.ResumeLayout(false);
            this.pnlOrderTitle.PerformLayout();
            this.pnlTicketItemQty.ResumeLayout(false);
            this.pnlMember.ResumeLayout(false);
            this.pnlMember.PerformLayout();
            this.pnlGuider.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbMember)).EndInit();
            this.pnlCashier.ResumeLayout(false);
            this.pnlCashier.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
