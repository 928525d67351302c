namespace PosTouch
{
    partial class frmSalesTicket
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbCanelSearch = new System.Windows.Forms.PictureBox();
            this.pbtnSearch = new PosBar.PushButton();
            this.pbtnOpenSearch = new PosBar.PushButton();
            this.btnReturn = new PosBar.GoBackButton();
            this.pbtnReversed = new PosBar.PushButton();
            this.pbtnPrintOrder = new PosBar.PushButton();
            this.pushButton16 = new PosBar.PushButton();
            this.pbtnRechargeDetails = new PosBar.PushButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
            this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
            this.pbtnMonth = new PosBar.PushButton();
            this.pbtnWeek = new PosBar.PushButton();
            this.pbtnThreeDay = new PosBar.PushButton();
            this.pbtnToday = new PosBar.PushButton();
            this.lblDateFromTo = new System.Windows.Forms.Label();
            this.lblSearchData = new System.Windows.Forms.Label();
            this.cSearch = new PosBar.Container();
            this.txtSearch = new PosBar.WatermakTextBox();
            this.pnlContent = new PosBar.PanelX();
            this.btnTakeDeposit = new PosBar.PushButton();
            this.btnDeposit = new PosBar.PushButton();
            this.btnRefundOrder = new PosBar.PushButton();
            this.lblSizeTitle = new System.Windows.Forms.Label();
            this.lblColorTitle = new System.Windows.Forms.Label();
            this.lblNetErr = new System.Windows.Forms.Label();
            this.pbtnRefundX = new PosBar.PushButton();
            this.pnlDetail = new PosBar.PanelX();
            this.lblQty = new System.Windows.Forms.Label();
            this.lblCustomer = new System.Windows.Forms.Label();
            this.lblCustomerAddr = new System.Windows.Forms.Label();
            this.lblTotalAmount = new System.Windows.Forms.Label();
            this.lblGuider = new System.Windows.Forms.Label();
            this.lblCustomerTel = new System.Windows.Forms.Label();
            this.pnlOrder = new PosBar.PanelX();
            this.pnlOrderPager = new PosBar.PanelX();
            this.pnlOrderPage = new PosBar.PanelX();
            this.pbtnOrderNext = new PosBar.PushButton();
            this.pbtnOrderPrev = new PosBar.PushButton();
            this.rOrders = new PosBar.Repeater();
            this.pnlOrderTitle = new PosBar.PanelX();
            this.lblTotalAmountTitle = new System.Windows.Forms.Label();
            this.pnlOrderItemPage = new PosBar.PanelX();
            this.lblProductNameTitle = new System.Windows.Forms.Label();
            this.lblQtyTitle = new System.Windows.Forms.Label();
            this.lblSellPriceTitle = new System.Windows.Forms.Label();
            this.rOrderItem = new PosBar.Repeater();
            this.pbtnOrderItemPrev = new PosBar.PushButton();
            this.lblPriceTitle = new System.Windows.Forms.Label();
            this.pbtnOrderItemNext = new PosBar.PushButton();
            this.lnklblTips = new System.Windows.Forms.LinkLabel();
            this.cmsItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiCopyProductName = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.pbCanelSearch)).BeginInit();
            this.pnlSearch.SuspendLayout();
            this.cSearch.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlDetail.SuspendLayout();
            this.pnlOrder.SuspendLayout();
            this.pnlOrderPager.SuspendLayout();
            this.pnlOrderTitle.SuspendLayout();
            this.cmsItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            // 
            // pbCanelSearch
            // 
            this.pbCanelSearch.Image = global::PosTouch.Properties.Resources.close;
            this.pbCanelSearch.Location = new System.Drawing.Point(490, 2);
            this.pbCanelSearch.Name = "pbCanelSearch";
            this.pbCanelSearch.Size = new System.Drawing.Size(34, 35);
            this.pbCanelSearch.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbCanelSearch.TabIndex = 4;
            this.pbCanelSearch.TabStop = false;
            this.toolTip.SetToolTip(this.pbCanelSearch, "快捷键 ESC");
            this.pbCanelSearch.Click += new System.EventHandler(this.pbCanelSearch_Click);
            // 
            // pbtnSearch
            // 
            this.pbtnSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pbtnSearch.BackColor = System.Drawing.Color.White;
            this.pbtnSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnSearch.CheckText = null;
            this.pbtnSearch.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnSearch.Flag = ((long)(0));
            this.pbtnSearch.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSearch.ForeColor = System.Drawing.Color.White;
            this.pbtnSearch.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnSearch.HalfFaceWidth = 0;
            this.pbtnSearch.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnSearch.HeadLined = false;
            this.pbtnSearch.Image = null;
            this.pbtnSearch.IsEnableColor = true;
            this.pbtnSearch.KeepMessage = null;
            this.pbtnSearch.Location = new System.Drawing.Point(407, 2);
            this.pbtnSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSearch.Name = "pbtnSearch";
            this.pbtnSearch.OverColor = null;
            this.pbtnSearch.Radius = 2;
            this.pbtnSearch.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnSearch.Size = new System.Drawing.Size(74, 29);
            this.pbtnSearch.TabIndex = 0;
            this.pbtnSearch.TabStop = false;
            this.pbtnSearch.Text = "搜索";
            this.toolTip.SetToolTip(this.pbtnSearch, "输入单据号/牌号/会员号 回车进行搜索");
            this.pbtnSearch.Click += new System.EventHandler(this.pbtnSearch_Click);
            // 
            // pbtnOpenSearch
            // 
            this.pbtnOpenSearch.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pbtnOpenSearch.CheckText = null;
            this.pbtnOpenSearch.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnOpenSearch.Flag = ((long)(0));
            this.pbtnOpenSearch.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnOpenSearch.ForeColor = System.Drawing.Color.White;
            this.pbtnOpenSearch.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOpenSearch.HalfFaceWidth = 0;
            this.pbtnOpenSearch.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnOpenSearch.HeadLined = false;
            this.pbtnOpenSearch.Image = null;
            this.pbtnOpenSearch.IsEnableColor = true;
            this.pbtnOpenSearch.KeepMessage = null;
            this.pbtnOpenSearch.Location = new System.Drawing.Point(800, 28);
            this.pbtnOpenSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnOpenSearch.Name = "pbtnOpenSearch";
            this.pbtnOpenSearch.OverColor = null;
            this.pbtnOpenSearch.Radius = 2;
            this.pbtnOpenSearch.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnOpenSearch.Size = new System.Drawing.Size(112, 42);
            this.pbtnOpenSearch.TabIndex = 0;
            this.pbtnOpenSearch.TabStop = false;
            this.pbtnOpenSearch.Text = "搜索";
            this.toolTip.SetToolTip(this.pbtnOpenSearch, "快捷键 Ctrl+F");
            this.pbtnOpenSearch.Click += new System.EventHandler(this.pbtnOpenSearch_Click);
            // 
            // btnReturn
            // 
            this.btnReturn.BackColor = System.Drawing.Color.Transparent;
            this.btnReturn.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.btnReturn.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(59)))), ((int)(((byte)(66)))), ((int)(((byte)(76)))));
            this.btnReturn.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.btnReturn.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(59)))), ((int)(((byte)(66)))), ((int)(((byte)(76)))));
            this.btnReturn.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.btnReturn.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.btnReturn.FadingSpeed = 0;
            this.btnReturn.Flag = ((long)(0));
            this.btnReturn.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnReturn.ForeColor = System.Drawing.Color.White;
            this.btnReturn.Image = global::PosTouch.Properties.Resources.goback;
            this.btnReturn.Location = new System.Drawing.Point(0, 0);
            this.btnReturn.MaxImageSize = new System.Drawing.Point(31, 26);
            this.btnReturn.MenuPos = new System.Drawing.Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = PosBar.ShowBase.Color;
            this.btnReturn.Size = new System.Drawing.Size(122, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.toolTip.SetToolTip(this.btnReturn, "按下 ESC 退出销售单据");
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            // 
            // pbtnReversed
            // 
            this.pbtnReversed.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pbtnReversed.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnReversed.CheckText = null;
            this.pbtnReversed.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnReversed.Flag = ((long)(0));
            this.pbtnReversed.ForeColor = System.Drawing.Color.White;
            this.pbtnReversed.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnReversed.HalfFaceWidth = 0;
            this.pbtnReversed.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnReversed.HeadLined = false;
            this.pbtnReversed.Image = null;
            this.pbtnReversed.IsEnableColor = true;
            this.pbtnReversed.KeepMessage = null;
            this.pbtnReversed.Location = new System.Drawing.Point(796, 615);
            this.pbtnReversed.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnReversed.Name = "pbtnReversed";
            this.pbtnReversed.OverColor = null;
            this.pbtnReversed.Radius = 2;
            this.pbtnReversed.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnReversed.Size = new System.Drawing.Size(99, 40);
            this.pbtnReversed.TabIndex = 0;
            this.pbtnReversed.TabStop = false;
            this.pbtnReversed.Tag = "1377242648924369935";
            this.pbtnReversed.Text = "反结账";
            this.toolTip.SetToolTip(this.pbtnReversed, "撤销销售单据快捷键：Ctrl+Z");
            this.pbtnReversed.Visible = false;
            this.pbtnReversed.Click += new System.EventHandler(this.pbtnReversed_Click);
            // 
            // pbtnPrintOrder
            // 
            this.pbtnPrintOrder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pbtnPrintOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnPrintOrder.CheckText = null;
            this.pbtnPrintOrder.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnPrintOrder.Flag = ((long)(0));
            this.pbtnPrintOrder.ForeColor = System.Drawing.Color.White;
            this.pbtnPrintOrder.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnPrintOrder.HalfFaceWidth = 0;
            this.pbtnPrintOrder.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnPrintOrder.HeadLined = false;
            this.pbtnPrintOrder.Image = null;
            this.pbtnPrintOrder.IsEnableColor = true;
            this.pbtnPrintOrder.KeepMessage = null;
            this.pbtnPrintOrder.Location = new System.Drawing.Point(901, 615);
            this.pbtnPrintOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnPrintOrder.Name = "pbtnPrintOrder";
            this.pbtnPrintOrder.OverColor = null;
            this.pbtnPrintOrder.Radius = 2;
            this.pbtnPrintOrder.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnPrintOrder.Size = new System.Drawing.Size(99, 40);
            this.pbtnPrintOrder.TabIndex = 0;
            this.pbtnPrintOrder.TabStop = false;
            this.pbtnPrintOrder.Tag = "1369619075620792870";
            this.pbtnPrintOrder.Text = "打印";
            this.toolTip.SetToolTip(this.pbtnPrintOrder, "重新打印销售单据快捷键：Ctrl+P");
            this.pbtnPrintOrder.Visible = false;
            this.pbtnPrintOrder.Click += new System.EventHandler(this.pbtnPrintOrder_Click);
            // 
            // pushButton16
            // 
            this.pushButton16.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pushButton16.CheckText = null;
            this.pushButton16.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pushButton16.Flag = ((long)(0));
            this.pushButton16.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pushButton16.ForeColor = System.Drawing.Color.White;
            this.pushButton16.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pushButton16.HalfFaceWidth = 0;
            this.pushButton16.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pushButton16.HeadLined = false;
            this.pushButton16.Image = null;
            this.pushButton16.IsEnableColor = true;
            this.pushButton16.KeepMessage = null;
            this.pushButton16.Location = new System.Drawing.Point(670, 29);
            this.pushButton16.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pushButton16.Name = "pushButton16";
            this.pushButton16.OverColor = null;
            this.pushButton16.Radius = 2;
            this.pushButton16.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pushButton16.Size = new System.Drawing.Size(112, 42);
            this.pushButton16.TabIndex = 2;
            this.pushButton16.TabStop = false;
            this.pushButton16.Text = "异常单据";
            this.toolTip.SetToolTip(this.pushButton16, "快捷键 Ctrl+F");
            // 
            // pbtnRechargeDetails
            // 
            this.pbtnRechargeDetails.CheckText = null;
            this.pbtnRechargeDetails.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnRechargeDetails.Flag = ((long)(0));
            this.pbtnRechargeDetails.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRechargeDetails.ForeColor = System.Drawing.Color.White;
            this.pbtnRechargeDetails.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnRechargeDetails.HalfFaceWidth = 0;
            this.pbtnRechargeDetails.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnRechargeDetails.HeadLined = false;
            this.pbtnRechargeDetails.Image = null;
            this.pbtnRechargeDetails.IsEnableColor = true;
            this.pbtnRechargeDetails.KeepMessage = null;
            this.pbtnRechargeDetails.Location = new System.Drawing.Point(128, 28);
            this.pbtnRechargeDetails.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRechargeDetails.Name = "pbtnRechargeDetails";
            this.pbtnRechargeDetails.OverColor = null;
            this.pbtnRechargeDetails.Radius = 2;
            this.pbtnRechargeDetails.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(150)))), ((int)(((byte)(0)))));
            this.pbtnRechargeDetails.Size = new System.Drawing.Size(112, 42);
            this.pbtnRechargeDetails.TabIndex = 1;
            this.pbtnRechargeDetails.TabStop = false;
            this.pbtnRechargeDetails.Text = "充值明细";
            this.pbtnRechargeDetails.Click += new System.EventHandler(this.pbtnRechargeDetails_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(473, 30);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(147, 33);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "销售单据";
            // 
            // pnlSearch
            // 
            this.pnlSearch.Controls.Add(this.dtpEndDate);
            this.pnlSearch.Controls.Add(this.dtpStartDate);
            this.pnlSearch.Controls.Add(this.pbCanelSearch);
            this.pnlSearch.Controls.Add(this.pbtnMonth);
            this.pnlSearch.Controls.Add(this.pbtnWeek);
            this.pnlSearch.Controls.Add(this.pbtnThreeDay);
            this.pnlSearch.Controls.Add(this.pbtnToday);
            this.pnlSearch.Controls.Add(this.lblDateFromTo);
            this.pnlSearch.Controls.Add(this.lblSearchData);
            this.pnlSearch.Controls.Add(this.cSearch);
            this.pnlSearch.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlSearch.ForeColor = System.Drawing.Color.White;
            this.pnlSearch.Location = new System.Drawing.Point(200, 10);
            this.pnlSearch.Name = "pnlSearch";
            this.pnlSearch.Size = new System.Drawing.Size(654, 78);
            this.pnlSearch.TabIndex = 0;
            this.pnlSearch.Visible = false;
            // 
            // dtpEndDate
            // 
            this.dtpEndDate.CustomFormat = "yy-MM-dd HH:mm";
            this.dtpEndDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpEndDate.Location = new System.Drawing.Point(250, 44);
            this.dtpEndDate.Name = "dtpEndDate";
            this.dtpEndDate.Size = new System.Drawing.Size(149, 21);
            this.dtpEndDate.TabIndex = 0;
            // 
            // dtpStartDate
            // 
            this.dtpStartDate.CustomFormat = "yy-MM-dd HH:mm";
            this.dtpStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpStartDate.Location = new System.Drawing.Point(82, 44);
            this.dtpStartDate.Name = "dtpStartDate";
            this.dtpStartDate.Size = new System.Drawing.Size(149, 21);
            this.dtpStartDate.TabIndex = 0;
            // 
            // pbtnMonth
            // 
            this.pbtnMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnMonth.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnMonth.CheckText = null;
            this.pbtnMonth.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnMonth.Flag = ((long)(0));
            this.pbtnMonth.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnMonth.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnMonth.HalfFaceWidth = 0;
            this.pbtnMonth.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnMonth.HeadLined = false;
            this.pbtnMonth.Image = null;
            this.pbtnMonth.IsEnableColor = true;
            this.pbtnMonth.KeepMessage = null;
            this.pbtnMonth.Location = new System.Drawing.Point(581, 45);
            this.pbtnMonth.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbtnMonth.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnMonth.Name = "pbtnMonth";
            this.pbtnMonth.OverColor = null;
            this.pbtnMonth.Radius = 2;
            this.pbtnMonth.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnMonth.Size = new System.Drawing.Size(67, 20);
            this.pbtnMonth.TabIndex = 0;
            this.pbtnMonth.TabStop = false;
            this.pbtnMonth.Text = "近一个月";
            this.pbtnMonth.Click += new System.EventHandler(this.pbtnMonth_Click);
            // 
            // pbtnWeek
            // 
            this.pbtnWeek.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnWeek.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnWeek.CheckText = null;
            this.pbtnWeek.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnWeek.Flag = ((long)(0));
            this.pbtnWeek.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnWeek.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnWeek.HalfFaceWidth = 0;
            this.pbtnWeek.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnWeek.HeadLined = false;
            this.pbtnWeek.Image = null;
            this.pbtnWeek.IsEnableColor = true;
            this.pbtnWeek.KeepMessage = null;
            this.pbtnWeek.Location = new System.Drawing.Point(525, 45);
            this.pbtnWeek.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbtnWeek.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnWeek.Name = "pbtnWeek";
            this.pbtnWeek.OverColor = null;
            this.pbtnWeek.Radius = 2;
            this.pbtnWeek.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnWeek.Size = new System.Drawing.Size(50, 20);
            this.pbtnWeek.TabIndex = 0;
            this.pbtnWeek.TabStop = false;
            this.pbtnWeek.Text = "近7天";
            this.pbtnWeek.Click += new System.EventHandler(this.pbtnWeek_Click);
            // 
            // pbtnThreeDay
            // 
            this.pbtnThreeDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnThreeDay.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnThreeDay.CheckText = null;
            this.pbtnThreeDay.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnThreeDay.Flag = ((long)(0));
            this.pbtnThreeDay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnThreeDay.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnThreeDay.HalfFaceWidth = 0;
            this.pbtnThreeDay.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnThreeDay.HeadLined = false;
            this.pbtnThreeDay.Image = null;
            this.pbtnThreeDay.IsEnableColor = true;
            this.pbtnThreeDay.KeepMessage = null;
            this.pbtnThreeDay.Location = new System.Drawing.Point(469, 45);
            this.pbtnThreeDay.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbtnThreeDay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnThreeDay.Name = "pbtnThreeDay";
            this.pbtnThreeDay.OverColor = null;
            this.pbtnThreeDay.Radius = 2;
            this.pbtnThreeDay.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnThreeDay.Size = new System.Drawing.Size(50, 20);
            this.pbtnThreeDay.TabIndex = 0;
            this.pbtnThreeDay.TabStop = false;
            this.pbtnThreeDay.Text = "近3天";
            this.pbtnThreeDay.Click += new System.EventHandler(this.pbtnThreeDay_Click);
            // 
            // pbtnToday
            // 
            this.pbtnToday.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnToday.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnToday.CheckText = null;
            this.pbtnToday.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnToday.Flag = ((long)(0));
            this.pbtnToday.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnToday.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnToday.HalfFaceWidth = 0;
            this.pbtnToday.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.pbtnToday.HeadLined = false;
            this.pbtnToday.Image = null;
            this.pbtnToday.IsEnableColor = true;
            this.pbtnToday.KeepMessage = null;
            this.pbtnToday.Location = new System.Drawing.Point(417, 45);
            this.pbtnToday.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.pbtnToday.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnToday.Name = "pbtnToday";
            this.pbtnToday.OverColor = null;
            this.pbtnToday.Radius = 2;
            this.pbtnToday.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(214)))), ((int)(((byte)(232)))));
            this.pbtnToday.Size = new System.Drawing.Size(45, 20);
            this.pbtnToday.TabIndex = 0;
            this.pbtnToday.TabStop = false;
            this.pbtnToday.Text = "今天";
            this.pbtnToday.Click += new System.EventHandler(this.pbtnToday_Click);
            // 
            // lblDateFromTo
            // 
            this.lblDateFromTo.AutoSize = true;
            this.lblDateFromTo.Location = new System.Drawing.Point(233, 48);
            this.lblDateFromTo.Name = "lblDateFromTo";
            this.lblDateFromTo.Size = new System.Drawing.Size(12, 12);
            this.lblDateFromTo.TabIndex = 0;
            this.lblDateFromTo.Text = "-";
            // 
            // lblSearchData
            // 
            this.lblSearchData.AutoSize = true;
            this.lblSearchData.Location = new System.Drawing.Point(3, 51);
            this.lblSearchData.Name = "lblSearchData";
            this.lblSearchData.Size = new System.Drawing.Size(70, 12);
            this.lblSearchData.TabIndex = 0;
            this.lblSearchData.Text = "起止日期：";
            // 
            // cSearch
            // 
            this.cSearch.BorderBottom = 1F;
            this.cSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(130)))), ((int)(((byte)(201)))), ((int)(((byte)(197)))));
            this.cSearch.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.cSearch.BorderLeft = 1F;
            this.cSearch.BorderRight = 1F;
            this.cSearch.BorderTop = 1F;
            this.cSearch.Controls.Add(this.txtSearch);
            this.cSearch.Controls.Add(this.pbtnSearch);
            this.cSearch.Flag = ((long)(0));
            this.cSearch.HalfFaceColor = null;
            this.cSearch.HalfFaceWidth = 0;
            this.cSearch.Image = null;
            this.cSearch.IsInnerBorder = false;
            this.cSearch.Location = new System.Drawing.Point(6, 2);
            this.cSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cSearch.Name = "cSearch";
            this.cSearch.Radius = 2;
            this.cSearch.ShowTextWith = 0;
            this.cSearch.Size = new System.Drawing.Size(483, 33);
            this.cSearch.TabIndex = 0;
            this.cSearch.TabStop = false;
            // 
            // txtSearch
            // 
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.DisablePaste = false;
            this.txtSearch.Flag = ((long)(0));
            this.txtSearch.Location = new System.Drawing.Point(7, 8);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(379, 14);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.WaterText = "输入单据号/牌号/会员号/手机号/网单号  进行搜索";
            this.txtSearch.Click += new System.EventHandler(this.txtSearch_Click);
            this.txtSearch.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtSearch_MouseClick);
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlContent.BackColor = System.Drawing.Color.White;
            this.pnlContent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlContent.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlContent.BorderBottom = 0F;
            this.pnlContent.BorderColor = System.Drawing.Color.White;
            this.pnlContent.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlContent.BorderLeft = 0F;
            this.pnlContent.BorderRight = 0F;
            this.pnlContent.BorderTop = 0F;
            this.pnlContent.Controls.Add(this.btnTakeDeposit);
            this.pnlContent.Controls.Add(this.btnDeposit);
            this.pnlContent.Controls.Add(this.btnRefundOrder);
            this.pnlContent.Controls.Add(this.lblSizeTitle);
            this.pnlContent.Controls.Add(this.lblColorTitle);
            this.pnlContent.Controls.Add(this.lblNetErr);
            this.pnlContent.Controls.Add(this.pbtnRefundX);
            this.pnlContent.Controls.Add(this.pnlDetail);
            this.pnlContent.Controls.Add(this.pnlOrder);
            this.pnlContent.Controls.Add(this.pnlOrderItemPage);
            this.pnlContent.Controls.Add(this.lblProductNameTitle);
            this.pnlContent.Controls.Add(this.pbtnReversed);
            this.pnlContent.Controls.Add(this.lblQtyTitle);
            this.pnlContent.Controls.Add(this.pbtnPrintOrder);
            this.pnlContent.Controls.Add(this.lblSellPriceTitle);
            this.pnlContent.Controls.Add(this.rOrderItem);
            this.pnlContent.Controls.Add(this.pbtnOrderItemPrev);
            this.pnlContent.Controls.Add(this.lblPriceTitle);
            this.pnlContent.Controls.Add(this.pbtnOrderItemNext);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new System.Drawing.Point(0, 100);
            this.pnlContent.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = 0;
            this.pnlContent.Size = new System.Drawing.Size(1024, 668);
            this.pnlContent.TabIndex = 0;
            this.pnlContent.TabStop = false;
            // 
            // btnTakeDeposit
            // 
            this.btnTakeDeposit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnTakeDeposit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnTakeDeposit.CheckText = null;
            this.btnTakeDeposit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnTakeDeposit.Flag = ((long)(0));
            this.btnTakeDeposit.ForeColor = System.Drawing.Color.White;
            this.btnTakeDeposit.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.btnTakeDeposit.HalfFaceWidth = 0;
            this.btnTakeDeposit.HeadLined = false;
            this.btnTakeDeposit.Image = null;
            this.btnTakeDeposit.IsEnableColor = true;
            this.btnTakeDeposit.KeepMessage = null;
            this.btnTakeDeposit.Location = new System.Drawing.Point(613, 615);
            this.btnTakeDeposit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnTakeDeposit.Name = "btnTakeDeposit";
            this.btnTakeDeposit.OverColor = null;
            this.btnTakeDeposit.Radius = 2;
            this.btnTakeDeposit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnTakeDeposit.Size = new System.Drawing.Size(70, 40);
            this.btnTakeDeposit.TabIndex = 49;
            this.btnTakeDeposit.TabStop = false;
            this.btnTakeDeposit.Tag = "";
            this.btnTakeDeposit.Text = "取件";
            this.btnTakeDeposit.Click += new System.EventHandler(this.btnTakeDeposit_Click);
            // 
            // btnDeposit
            // 
            this.btnDeposit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnDeposit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnDeposit.CheckText = null;
            this.btnDeposit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnDeposit.Flag = ((long)(0));
            this.btnDeposit.ForeColor = System.Drawing.Color.White;
            this.btnDeposit.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.btnDeposit.HalfFaceWidth = 0;
            this.btnDeposit.HeadLined = false;
            this.btnDeposit.Image = null;
            this.btnDeposit.IsEnableColor = true;
            this.btnDeposit.KeepMessage = null;
            this.btnDeposit.Location = new System.Drawing.Point(538, 615);
            this.btnDeposit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnDeposit.Name = "btnDeposit";
            this.btnDeposit.OverColor = null;
            this.btnDeposit.Radius = 2;
            this.btnDeposit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnDeposit.Size = new System.Drawing.Size(70, 40);
            this.btnDeposit.TabIndex = 48;
            this.btnDeposit.TabStop = false;
            this.btnDeposit.Tag = "1382324675028800625";
            this.btnDeposit.Text = "寄件";
            this.btnDeposit.Click += new System.EventHandler(this.btnDeposit_Click);
            // 
            // btnRefundOrder
            // 
            this.btnRefundOrder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnRefundOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnRefundOrder.CheckText = null;
            this.btnRefundOrder.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnRefundOrder.Flag = ((long)(0));
            this.btnRefundOrder.ForeColor = System.Drawing.Color.White;
            this.btnRefundOrder.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.btnRefundOrder.HalfFaceWidth = 0;
            this.btnRefundOrder.HeadLined = false;
            this.btnRefundOrder.Image = null;
            this.btnRefundOrder.IsEnableColor = true;
            this.btnRefundOrder.KeepMessage = null;
            this.btnRefundOrder.Location = new System.Drawing.Point(586, 615);
            this.btnRefundOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnRefundOrder.Name = "btnRefundOrder";
            this.btnRefundOrder.OverColor = null;
            this.btnRefundOrder.Radius = 2;
            this.btnRefundOrder.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.btnRefundOrder.Size = new System.Drawing.Size(99, 40);
            this.btnRefundOrder.TabIndex = 47;
            this.btnRefundOrder.TabStop = false;
            this.btnRefundOrder.Tag = "1382324675028800625";
            this.btnRefundOrder.Text = "退整单";
            this.btnRefundOrder.Click += new System.EventHandler(this.btnRefundOrder_Click);
            // 
            // lblSizeTitle
            // 
            this.lblSizeTitle.AutoSize = true;
            this.lblSizeTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblSizeTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblSizeTitle.Location = new System.Drawing.Point(633, 11);
            this.lblSizeTitle.Name = "lblSizeTitle";
            this.lblSizeTitle.Size = new System.Drawing.Size(37, 14);
            this.lblSizeTitle.TabIndex = 46;
            this.lblSizeTitle.Text = "尺码";
            this.lblSizeTitle.Visible = false;
            // 
            // lblColorTitle
            // 
            this.lblColorTitle.AutoSize = true;
            this.lblColorTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblColorTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblColorTitle.Location = new System.Drawing.Point(553, 11);
            this.lblColorTitle.Name = "lblColorTitle";
            this.lblColorTitle.Size = new System.Drawing.Size(37, 14);
            this.lblColorTitle.TabIndex = 45;
            this.lblColorTitle.Text = "颜色";
            this.lblColorTitle.Visible = false;
            // 
            // lblNetErr
            // 
            this.lblNetErr.ForeColor = System.Drawing.Color.Red;
            this.lblNetErr.Location = new System.Drawing.Point(287, 40);
            this.lblNetErr.Name = "lblNetErr";
            this.lblNetErr.Size = new System.Drawing.Size(21, 318);
            this.lblNetErr.TabIndex = 44;
            this.lblNetErr.Text = "当前网络异常，无法显示准确的会员信息！";
            this.lblNetErr.Visible = false;
            // 
            // pbtnRefundX
            // 
            this.pbtnRefundX.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pbtnRefundX.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnRefundX.CheckText = null;
            this.pbtnRefundX.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnRefundX.Flag = ((long)(0));
            this.pbtnRefundX.ForeColor = System.Drawing.Color.White;
            this.pbtnRefundX.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnRefundX.HalfFaceWidth = 0;
            this.pbtnRefundX.HeadLined = false;
            this.pbtnRefundX.Image = null;
            this.pbtnRefundX.IsEnableColor = true;
            this.pbtnRefundX.KeepMessage = null;
            this.pbtnRefundX.Location = new System.Drawing.Point(691, 615);
            this.pbtnRefundX.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRefundX.Name = "pbtnRefundX";
            this.pbtnRefundX.OverColor = null;
            this.pbtnRefundX.Radius = 2;
            this.pbtnRefundX.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(95)))), ((int)(((byte)(179)))), ((int)(((byte)(179)))));
            this.pbtnRefundX.Size = new System.Drawing.Size(99, 40);
            this.pbtnRefundX.TabIndex = 0;
            this.pbtnRefundX.TabStop = false;
            this.pbtnRefundX.Tag = "1382324675028800625";
            this.pbtnRefundX.Text = "退货";
            this.pbtnRefundX.Click += new System.EventHandler(this.pbtnRefund_Click);
            // 
            // pnlDetail
            // 
            this.pnlDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDetail.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlDetail.BorderBottom = 1F;
            this.pnlDetail.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.pnlDetail.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlDetail.BorderLeft = 0F;
            this.pnlDetail.BorderRight = 0F;
            this.pnlDetail.BorderTop = 0F;
            this.pnlDetail.Controls.Add(this.lblQty);
            this.pnlDetail.Controls.Add(this.lblCustomer);
            this.pnlDetail.Controls.Add(this.lblCustomerAddr);
            this.pnlDetail.Controls.Add(this.lblTotalAmount);
            this.pnlDetail.Controls.Add(this.lblGuider);
            this.pnlDetail.Controls.Add(this.lblCustomerTel);
            this.pnlDetail.Image = null;
            this.pnlDetail.IsInnerBorder = false;
            this.pnlDetail.Location = new System.Drawing.Point(313, 508);
            this.pnlDetail.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDetail.Name = "pnlDetail";
            this.pnlDetail.ShowTextWith = 0;
            this.pnlDetail.Size = new System.Drawing.Size(687, 95);
            this.pnlDetail.TabIndex = 0;
            this.pnlDetail.TabStop = false;
            // 
            // lblQty
            // 
            this.lblQty.AutoSize = true;
            this.lblQty.BackColor = System.Drawing.Color.Transparent;
            this.lblQty.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblQty.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblQty.Location = new System.Drawing.Point(3, 10);
            this.lblQty.Name = "lblQty";
            this.lblQty.Size = new System.Drawing.Size(60, 14);
            this.lblQty.TabIndex = 34;
            this.lblQty.Text = "件数：0";
            // 
            // lblCustomer
            // 
            this.lblCustomer.AutoSize = true;
            this.lblCustomer.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomer.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomer.Location = new System.Drawing.Point(3, 32);
            this.lblCustomer.Name = "lblCustomer";
            this.lblCustomer.Size = new System.Drawing.Size(49, 14);
            this.lblCustomer.TabIndex = 41;
            this.lblCustomer.Text = "会员：";
            // 
            // lblCustomerAddr
            // 
            this.lblCustomerAddr.AutoSize = true;
            this.lblCustomerAddr.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomerAddr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomerAddr.Location = new System.Drawing.Point(3, 54);
            this.lblCustomerAddr.Name = "lblCustomerAddr";
            this.lblCustomerAddr.Size = new System.Drawing.Size(49, 14);
            this.lblCustomerAddr.TabIndex = 42;
            this.lblCustomerAddr.Text = "地址：";
            // 
            // lblTotalAmount
            // 
            this.lblTotalAmount.AutoEllipsis = true;
            this.lblTotalAmount.AutoSize = true;
            this.lblTotalAmount.BackColor = System.Drawing.Color.Transparent;
            this.lblTotalAmount.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblTotalAmount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(154)))), ((int)(((byte)(15)))));
            this.lblTotalAmount.Location = new System.Drawing.Point(116, 10);
            this.lblTotalAmount.Name = "lblTotalAmount";
            this.lblTotalAmount.Size = new System.Drawing.Size(60, 14);
            this.lblTotalAmount.TabIndex = 43;
            this.lblTotalAmount.Text = "总额：0";
            // 
            // lblGuider
            // 
            this.lblGuider.AutoSize = true;
            this.lblGuider.BackColor = System.Drawing.Color.Transparent;
            this.lblGuider.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblGuider.Location = new System.Drawing.Point(512, 32);
            this.lblGuider.Name = "lblGuider";
            this.lblGuider.Size = new System.Drawing.Size(63, 14);
            this.lblGuider.TabIndex = 0;
            this.lblGuider.Text = "导购员：";
            this.lblGuider.Visible = false;
            // 
            // lblCustomerTel
            // 
            this.lblCustomerTel.AutoSize = true;
            this.lblCustomerTel.BackColor = System.Drawing.Color.Transparent;
            this.lblCustomerTel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.lblCustomerTel.Location = new System.Drawing.Point(286, 32);
            this.lblCustomerTel.Name = "lblCustomerTel";
            this.lblCustomerTel.Size = new System.Drawing.Size(49, 14);
            this.lblCustomerTel.TabIndex = 40;
            this.lblCustomerTel.Text = "电话：";
            // 
            // pnlOrder
            // 
            this.pnlOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrder.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrder.BorderBottom = 0F;
            this.pnlOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(208)))), ((int)(((byte)(208)))));
            this.pnlOrder.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrder.BorderLeft = 0F;
            this.pnlOrder.BorderRight = 1F;
            this.pnlOrder.BorderTop = 0F;
            this.pnlOrder.Controls.Add(this.pnlOrderPager);
            this.pnlOrder.Controls.Add(this.rOrders);
            this.pnlOrder.Controls.Add(this.pnlOrderTitle);
            this.pnlOrder.Image = null;
            this.pnlOrder.IsInnerBorder = false;
            this.pnlOrder.Location = new System.Drawing.Point(0, 0);
            this.pnlOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.ShowTextWith = 0;
            this.pnlOrder.Size = new System.Drawing.Size(283, 668);
            this.pnlOrder.TabIndex = 0;
            this.pnlOrder.TabStop = false;
            // 
            // pnlOrderPager
            // 
            this.pnlOrderPager.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrderPager.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrderPager.BorderBottom = 0F;
            this.pnlOrderPager.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlOrderPager.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrderPager.BorderLeft = 0F;
            this.pnlOrderPager.BorderRight = 0F;
            this.pnlOrderPager.BorderTop = 0F;
            this.pnlOrderPager.Controls.Add(this.pnlOrderPage);
            this.pnlOrderPager.Controls.Add(this.pbtnOrderNext);
            this.pnlOrderPager.Controls.Add(this.pbtnOrderPrev);
            this.pnlOrderPager.Image = null;
            this.pnlOrderPager.IsInnerBorder = false;
            this.pnlOrderPager.Location = new System.Drawing.Point(0, 601);
            this.pnlOrderPager.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderPager.Name = "pnlOrderPager";
            this.pnlOrderPager.ShowTextWith = 0;
            this.pnlOrderPager.Size = new System.Drawing.Size(282, 67);
            this.pnlOrderPager.TabIndex = 0;
            this.pnlOrderPager.TabStop = false;
            // 
            // pnlOrderPage
            // 
            this.pnlOrderPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pnlOrderPage.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrderPage.BorderBottom = 0F;
            this.pnlOrderPage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(175)))), ((int)(((byte)(63)))));
            this.pnlOrderPage.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(205)))), ((int)(((byte)(100)))));
            this.pnlOrderPage.BorderLeft = 1F;
            this.pnlOrderPage.BorderRight = 1F;
            this.pnlOrderPage.BorderTop = 0F;
            this.pnlOrderPage.ForeColor = System.Drawing.Color.White;
            this.pnlOrderPage.Image = null;
            this.pnlOrderPage.IsInnerBorder = true;
            this.pnlOrderPage.Location = new System.Drawing.Point(113, 14);
            this.pnlOrderPage.Margin = new System.Windows.Forms.Padding(0);
            this.pnlOrderPage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderPage.Name = "pnlOrderPage";
            this.pnlOrderPage.ShowTextWith = 0;
            this.pnlOrderPage.Size = new System.Drawing.Size(57, 40);
            this.pnlOrderPage.TabIndex = 0;
            this.pnlOrderPage.TabStop = false;
            this.pnlOrderPage.Text = "1/1";
            this.pnlOrderPage.Visible = false;
            // 
            // pbtnOrderNext
            // 
            this.pbtnOrderNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderNext.CheckText = null;
            this.pbtnOrderNext.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderNext.Flag = ((long)(0));
            this.pbtnOrderNext.ForeColor = System.Drawing.Color.White;
            this.pbtnOrderNext.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOrderNext.HalfFaceWidth = 0;
            this.pbtnOrderNext.HeadLined = false;
            this.pbtnOrderNext.Image = global::PosTouch.Properties.Resources.next;
            this.pbtnOrderNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnOrderNext.ImageOffset = 5;
            this.pbtnOrderNext.IsEnableColor = true;
            this.pbtnOrderNext.KeepMessage = null;
            this.pbtnOrderNext.Location = new System.Drawing.Point(167, 14);
            this.pbtnOrderNext.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnOrderNext.Name = "pbtnOrderNext";
            this.pbtnOrderNext.OverColor = null;
            this.pbtnOrderNext.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderNext.Size = new System.Drawing.Size(84, 40);
            this.pbtnOrderNext.TabIndex = 0;
            this.pbtnOrderNext.TabStop = false;
            this.pbtnOrderNext.Text = "下一页";
            this.pbtnOrderNext.Visible = false;
            this.pbtnOrderNext.Click += new System.EventHandler(this.pbtnOrderNext_Click);
            // 
            // pbtnOrderPrev
            // 
            this.pbtnOrderPrev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderPrev.CheckText = null;
            this.pbtnOrderPrev.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderPrev.Flag = ((long)(0));
            this.pbtnOrderPrev.ForeColor = System.Drawing.Color.White;
            this.pbtnOrderPrev.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOrderPrev.HalfFaceWidth = 0;
            this.pbtnOrderPrev.HeadLined = false;
            this.pbtnOrderPrev.Image = global::PosTouch.Properties.Resources.prev;
            this.pbtnOrderPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnOrderPrev.ImageOffset = 5;
            this.pbtnOrderPrev.IsEnableColor = true;
            this.pbtnOrderPrev.KeepMessage = null;
            this.pbtnOrderPrev.Location = new System.Drawing.Point(31, 14);
            this.pbtnOrderPrev.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnOrderPrev.Name = "pbtnOrderPrev";
            this.pbtnOrderPrev.OverColor = null;
            this.pbtnOrderPrev.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderPrev.Size = new System.Drawing.Size(84, 40);
            this.pbtnOrderPrev.TabIndex = 0;
            this.pbtnOrderPrev.TabStop = false;
            this.pbtnOrderPrev.Text = "上一页";
            this.pbtnOrderPrev.Visible = false;
            this.pbtnOrderPrev.Click += new System.EventHandler(this.pbtnOrderPrev_Click);
            // 
            // rOrders
            // 
            this.rOrders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rOrders.BaseItem = null;
            this.rOrders.BorderBottom = 0F;
            this.rOrders.BorderColor = System.Drawing.Color.DarkGray;
            this.rOrders.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rOrders.BorderLeft = 0F;
            this.rOrders.BorderRight = 0F;
            this.rOrders.BorderTop = 0F;
            this.rOrders.DataSource = null;
            this.rOrders.Image = null;
            this.rOrders.IsInnerBorder = false;
            this.rOrders.Location = new System.Drawing.Point(0, 40);
            this.rOrders.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rOrders.Name = "rOrders";
            this.rOrders.PageSize = 9;
            this.rOrders.ShowTextWith = 0;
            this.rOrders.Size = new System.Drawing.Size(282, 561);
            this.rOrders.TabIndex = 0;
            this.rOrders.TabStop = false;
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
            this.pnlOrderTitle.Controls.Add(this.lblTotalAmountTitle);
            this.pnlOrderTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlOrderTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pnlOrderTitle.Image = null;
            this.pnlOrderTitle.IsInnerBorder = false;
            this.pnlOrderTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.Name = "pnlOrderTitle";
            this.pnlOrderTitle.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.pnlOrderTitle.ShowTextWith = 0;
            this.pnlOrderTitle.Size = new System.Drawing.Size(284, 40);
            this.pnlOrderTitle.TabIndex = 0;
            this.pnlOrderTitle.TabStop = false;
            this.pnlOrderTitle.Text = "流水号";
            this.pnlOrderTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTotalAmountTitle
            // 
            this.lblTotalAmountTitle.AutoSize = true;
            this.lblTotalAmountTitle.Location = new System.Drawing.Point(225, 11);
            this.lblTotalAmountTitle.Name = "lblTotalAmountTitle";
            this.lblTotalAmountTitle.Size = new System.Drawing.Size(37, 14);
            this.lblTotalAmountTitle.TabIndex = 0;
            this.lblTotalAmountTitle.Text = "总额";
            // 
            // pnlOrderItemPage
            // 
            this.pnlOrderItemPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pnlOrderItemPage.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlOrderItemPage.BorderBottom = 0F;
            this.pnlOrderItemPage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(175)))), ((int)(((byte)(63)))));
            this.pnlOrderItemPage.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(205)))), ((int)(((byte)(100)))));
            this.pnlOrderItemPage.BorderLeft = 1F;
            this.pnlOrderItemPage.BorderRight = 1F;
            this.pnlOrderItemPage.BorderTop = 0F;
            this.pnlOrderItemPage.ForeColor = System.Drawing.Color.White;
            this.pnlOrderItemPage.Image = null;
            this.pnlOrderItemPage.IsInnerBorder = true;
            this.pnlOrderItemPage.Location = new System.Drawing.Point(394, 615);
            this.pnlOrderItemPage.Margin = new System.Windows.Forms.Padding(0);
            this.pnlOrderItemPage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderItemPage.Name = "pnlOrderItemPage";
            this.pnlOrderItemPage.ShowTextWith = 0;
            this.pnlOrderItemPage.Size = new System.Drawing.Size(57, 40);
            this.pnlOrderItemPage.TabIndex = 0;
            this.pnlOrderItemPage.TabStop = false;
            this.pnlOrderItemPage.Text = "1/1";
            this.pnlOrderItemPage.Visible = false;
            // 
            // lblProductNameTitle
            // 
            this.lblProductNameTitle.AutoSize = true;
            this.lblProductNameTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblProductNameTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblProductNameTitle.Location = new System.Drawing.Point(325, 11);
            this.lblProductNameTitle.Name = "lblProductNameTitle";
            this.lblProductNameTitle.Size = new System.Drawing.Size(52, 14);
            this.lblProductNameTitle.TabIndex = 38;
            this.lblProductNameTitle.Text = "商品名";
            // 
            // lblQtyTitle
            // 
            this.lblQtyTitle.AutoSize = true;
            this.lblQtyTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblQtyTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblQtyTitle.Location = new System.Drawing.Point(925, 11);
            this.lblQtyTitle.Name = "lblQtyTitle";
            this.lblQtyTitle.Size = new System.Drawing.Size(37, 14);
            this.lblQtyTitle.TabIndex = 35;
            this.lblQtyTitle.Text = "数量";
            // 
            // lblSellPriceTitle
            // 
            this.lblSellPriceTitle.AutoSize = true;
            this.lblSellPriceTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblSellPriceTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblSellPriceTitle.Location = new System.Drawing.Point(713, 11);
            this.lblSellPriceTitle.Name = "lblSellPriceTitle";
            this.lblSellPriceTitle.Size = new System.Drawing.Size(37, 14);
            this.lblSellPriceTitle.TabIndex = 39;
            this.lblSellPriceTitle.Text = "售价";
            // 
            // rOrderItem
            // 
            this.rOrderItem.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rOrderItem.BaseItem = null;
            this.rOrderItem.BorderBottom = 1F;
            this.rOrderItem.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(138)))), ((int)(((byte)(84)))));
            this.rOrderItem.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rOrderItem.BorderLeft = 1F;
            this.rOrderItem.BorderRight = 1F;
            this.rOrderItem.BorderTop = 1F;
            this.rOrderItem.DataSource = null;
            this.rOrderItem.Image = null;
            this.rOrderItem.IsInnerBorder = false;
            this.rOrderItem.Location = new System.Drawing.Point(313, 40);
            this.rOrderItem.Margin = new System.Windows.Forms.Padding(0);
            this.rOrderItem.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rOrderItem.Name = "rOrderItem";
            this.rOrderItem.PageSize = 8;
            this.rOrderItem.ShowTextWith = 0;
            this.rOrderItem.Size = new System.Drawing.Size(687, 462);
            this.rOrderItem.TabIndex = 0;
            this.rOrderItem.TabStop = false;
            // 
            // pbtnOrderItemPrev
            // 
            this.pbtnOrderItemPrev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemPrev.CheckText = null;
            this.pbtnOrderItemPrev.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemPrev.Flag = ((long)(0));
            this.pbtnOrderItemPrev.ForeColor = System.Drawing.Color.White;
            this.pbtnOrderItemPrev.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOrderItemPrev.HalfFaceWidth = 0;
            this.pbtnOrderItemPrev.HeadLined = false;
            this.pbtnOrderItemPrev.Image = global::PosTouch.Properties.Resources.prev;
            this.pbtnOrderItemPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pbtnOrderItemPrev.ImageOffset = 5;
            this.pbtnOrderItemPrev.IsEnableColor = true;
            this.pbtnOrderItemPrev.KeepMessage = null;
            this.pbtnOrderItemPrev.Location = new System.Drawing.Point(313, 615);
            this.pbtnOrderItemPrev.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnOrderItemPrev.Name = "pbtnOrderItemPrev";
            this.pbtnOrderItemPrev.OverColor = null;
            this.pbtnOrderItemPrev.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemPrev.Size = new System.Drawing.Size(85, 40);
            this.pbtnOrderItemPrev.TabIndex = 0;
            this.pbtnOrderItemPrev.TabStop = false;
            this.pbtnOrderItemPrev.Text = "上一页";
            this.pbtnOrderItemPrev.Visible = false;
            this.pbtnOrderItemPrev.Click += new System.EventHandler(this.btnOrderItemPrev_Click);
            // 
            // lblPriceTitle
            // 
            this.lblPriceTitle.AutoSize = true;
            this.lblPriceTitle.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.lblPriceTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblPriceTitle.Location = new System.Drawing.Point(807, 11);
            this.lblPriceTitle.Name = "lblPriceTitle";
            this.lblPriceTitle.Size = new System.Drawing.Size(52, 14);
            this.lblPriceTitle.TabIndex = 39;
            this.lblPriceTitle.Text = "折扣价";
            // 
            // pbtnOrderItemNext
            // 
            this.pbtnOrderItemNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemNext.CheckText = null;
            this.pbtnOrderItemNext.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemNext.Flag = ((long)(0));
            this.pbtnOrderItemNext.ForeColor = System.Drawing.Color.White;
            this.pbtnOrderItemNext.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOrderItemNext.HalfFaceWidth = 0;
            this.pbtnOrderItemNext.HeadLined = false;
            this.pbtnOrderItemNext.Image = global::PosTouch.Properties.Resources.next;
            this.pbtnOrderItemNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.pbtnOrderItemNext.ImageOffset = 5;
            this.pbtnOrderItemNext.IsEnableColor = true;
            this.pbtnOrderItemNext.KeepMessage = null;
            this.pbtnOrderItemNext.Location = new System.Drawing.Point(447, 615);
            this.pbtnOrderItemNext.MaxImageSize = new System.Drawing.Point(8, 12);
            this.pbtnOrderItemNext.Name = "pbtnOrderItemNext";
            this.pbtnOrderItemNext.OverColor = null;
            this.pbtnOrderItemNext.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnOrderItemNext.Size = new System.Drawing.Size(85, 40);
            this.pbtnOrderItemNext.TabIndex = 0;
            this.pbtnOrderItemNext.TabStop = false;
            this.pbtnOrderItemNext.Text = "下一页";
            this.pbtnOrderItemNext.Visible = false;
            this.pbtnOrderItemNext.Click += new System.EventHandler(this.btnOrderItemNext_Click);
            // 
            // lnklblTips
            // 
            this.lnklblTips.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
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
            // cmsItem
            // 
            this.cmsItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiCopyProductName});
            this.cmsItem.Name = "cmsItem";
            this.cmsItem.Size = new System.Drawing.Size(149, 26);
            // 
            // tsmiCopyProductName
            // 
            this.tsmiCopyProductName.Name = "tsmiCopyProductName";
            this.tsmiCopyProductName.Size = new System.Drawing.Size(148, 22);
            this.tsmiCopyProductName.Text = "复制商品名称";
            this.tsmiCopyProductName.Click += new System.EventHandler(this.tsmiCopyProductName_Click);
            // 
            // frmSalesTicket
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(this.pbtnRechargeDetails);
            this.Controls.Add(this.lnklblTips);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.pbtnOpenSearch);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pushButton16);
            this.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmSalesTicket";
            this.Text = "销售单据";
            this.Load += new System.EventHandler(this.frmSalesTicket_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSalesTicket_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pbCanelSearch)).EndInit();
            this.pnlSearch.ResumeLayout(false);
            this.pnlSearch.PerformLayout();
            this.cSearch.ResumeLayout(false);
            this.cSearch.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.pnlDetail.ResumeLayout(false);
            this.pnlDetail.PerformLayout();
            this.pnlOrder.ResumeLayout(false);
            this.pnlOrderPager.ResumeLayout(false);
            this.pnlOrderTitle.ResumeLayout(false);
            this.pnlOrderTitle.PerformLayout();
            this.cmsItem.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
