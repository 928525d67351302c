namespace PosTouch.AppControl
{
    partial class ucCustomerDetail
    {
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbtnRecharge = new PosBar.PushButton();
            this.pbtnCoupon = new PosBar.PushButton();
            this.pbtnExchange = new PosBar.PushButton();
            this.lblCoupon = new System.Windows.Forms.Label();
            this.lblTCutomerPoint = new System.Windows.Forms.Label();
            this.lblTMoney = new System.Windows.Forms.Label();
            this.riCutomerCoupon = new PosBar.RepeaterItem();
            this.riCutomerPoint = new PosBar.RepeaterItem();
            this.riCustomerMoney = new PosBar.RepeaterItem();
            this.riRemark = new PosBar.RepeaterItem();
            this.wtxtRemark = new PosBar.WatermakTextBox();
            this.riLine5 = new PosBar.RepeaterItem();
            this.riTAddress = new PosBar.RepeaterItem();
            this.wtxtAddress = new PosBar.WatermakTextBox();
            this.riLine4 = new PosBar.RepeaterItem();
            this.lblCreatedDate = new System.Windows.Forms.Label();
            this.riTExpiryDate = new PosBar.RepeaterItem();
            this.riExpiryDate = new PosBar.RepeaterItem();
            this.riLine3 = new PosBar.RepeaterItem();
            this.lblCredit = new System.Windows.Forms.Label();
            this.riCredit = new PosBar.RepeaterItem();
            this.riBirthday = new PosBar.RepeaterItem();
            this.riLine2 = new PosBar.RepeaterItem();
            this.lblDiscountDetail = new System.Windows.Forms.Label();
            this.pBtnDiscountDetail = new PosBar.PushButton();
            this.lblShoppingCard = new System.Windows.Forms.Label();
            this.lblDiscount = new System.Windows.Forms.Label();
            this.pbtnShoppingCard = new PosBar.PushButton();
            this.riShoppingCard = new PosBar.RepeaterItem();
            this.riLine1 = new PosBar.RepeaterItem();
            this.lblPassProduct = new System.Windows.Forms.Label();
            this.pbtnPassProduct = new PosBar.PushButton();
            this.riPassProduct = new PosBar.RepeaterItem();
            this.riLevel = new PosBar.RepeaterItem();
            this.pBtnCustomerPrivilegeCard = new PosBar.PushButton();
            this.pBtnCustomerLevel = new PosBar.PushButton();
            this.riCustomerTag = new PosBar.RepeaterItem();
            this.pbtnEditTag = new PosBar.PushButton();
            this.riTagValue = new PosBar.RepeaterItem();
            this.pbtnUploadFiles = new PosBar.PushButton();
            this.pbtnAddDeposit = new PosBar.PushButton();
            this.pbtnEdit = new PosBar.PushButton();
            this.pbtnRechargeX = new PosBar.PushButton();
            this.pbtnBuyPassProduct = new PosBar.PushButton();
            this.riTCustomerNumber = new PosBar.RepeaterItem();
            this.riTCustomerName = new PosBar.RepeaterItem();
            this.riTCustomerTel = new PosBar.RepeaterItem();
            this.riMiddle = new PosBar.RepeaterItem();
            this.pSex = new System.Windows.Forms.PictureBox();
            this.wtxtCustomerName = new PosBar.WatermakTextBox();
            this.lblCustomerNumber = new System.Windows.Forms.Label();
            this.wtxtCustomerTel = new PosBar.WatermakTextBox();
            this.pbtnSure = new PosBar.PushButton();
            this.pnlBottom = new PosBar.PanelX();
            this.tSure = new PosBar.Triangle();
            this.pbtnTakeDeposit = new PosBar.PushButton();
            this.pnlDetail = new System.Windows.Forms.Panel();
            this.pbtnDistributerShow = new System.Windows.Forms.Label();
            this.riGuiders = new PosBar.RepeaterItem();
            this.lblGuiders = new System.Windows.Forms.Label();
            this.riCreateUserCompany = new PosBar.RepeaterItem();
            this.lblCreateUserCompany = new System.Windows.Forms.Label();
            this.petList = new PosTouch.Pet.cPetList();
            this.picAddPet = new System.Windows.Forms.PictureBox();
            this.pnlPet = new PosBar.PanelX();
            this.pbPhoto = new System.Windows.Forms.PictureBox();
            this.pbtnBuyGiftPackage = new PosBar.PushButton();
            this.lblArrears = new System.Windows.Forms.Label();
            this.riArrears = new PosBar.RepeaterItem();
            this.pbtnBorrow = new PosBar.PushButton();
            this.pbtnRepay = new PosBar.PushButton();
            this.remarkToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbtnAddPoint = new PosBar.PushButton();
            this.pbtnDistributer = new PosBar.PushButton();
            this.riLine5.SuspendLayout();
            this.riTAddress.SuspendLayout();
            this.riLine4.SuspendLayout();
            this.riLine3.SuspendLayout();
            this.riLine2.SuspendLayout();
            this.riLine1.SuspendLayout();
            this.riLevel.SuspendLayout();
            this.riCustomerTag.SuspendLayout();
            this.riMiddle.SuspendLayout();
            this.pSex.SuspendLayout();
            this.pnlDetail.SuspendLayout();
            this.riGuiders.SuspendLayout();
            this.riCreateUserCompany.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddPet)).BeginInit();
            this.pnlPet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPhoto)).BeginInit();
            this.SuspendLayout();
            // 
            // pbtnRecharge
            // 
            this.pbtnRecharge.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnRecharge.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRecharge.CheckText = null;
            this.pbtnRecharge.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnRecharge.Flag = 0L;
            this.pbtnRecharge.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRecharge.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRecharge.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnRecharge.HalfFaceWidth = 0;
            this.pbtnRecharge.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnRecharge.HeadLined = false;
            this.pbtnRecharge.Image = null;
            this.pbtnRecharge.IsEnableColor = true;
            this.pbtnRecharge.KeepForeColor = System.Drawing.Color.Silver;
            this.pbtnRecharge.KeepMessage = null;
            this.pbtnRecharge.Location = new System.Drawing.Point(540, 106);
            this.pbtnRecharge.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRecharge.Name = "pbtnRecharge";
            this.pbtnRecharge.OverColor = null;
            this.pbtnRecharge.Radius = 2;
            this.pbtnRecharge.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnRecharge.Size = new System.Drawing.Size(60, 30);
            this.pbtnRecharge.TabIndex = 0;
            this.pbtnRecharge.TabStop = false;
            this.pbtnRecharge.Text = "充值";
            this.pbtnRecharge.Click += new System.EventHandler(this.pbtnRecharge_Click);
            // 
            // pbtnCoupon
            // 
            this.pbtnCoupon.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnCoupon.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCoupon.CheckText = null;
            this.pbtnCoupon.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnCoupon.Flag = 0L;
            this.pbtnCoupon.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCoupon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCoupon.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnCoupon.HalfFaceWidth = 0;
            this.pbtnCoupon.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnCoupon.HeadLined = false;
            this.pbtnCoupon.Image = null;
            this.pbtnCoupon.IsEnableColor = true;
            this.pbtnCoupon.KeepMessage = null;
            this.pbtnCoupon.Location = new System.Drawing.Point(764, 106);
            this.pbtnCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCoupon.Name = "pbtnCoupon";
            this.pbtnCoupon.OverColor = null;
            this.pbtnCoupon.Radius = 2;
            this.pbtnCoupon.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnCoupon.Size = new System.Drawing.Size(60, 30);
            this.pbtnCoupon.TabIndex = 0;
            this.pbtnCoupon.TabStop = false;
            this.pbtnCoupon.Text = "查看";
            this.pbtnCoupon.Click += new System.EventHandler(this.pbtnCoupon_Click);
            // 
            // pbtnExchange
            // 
            this.pbtnExchange.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnExchange.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnExchange.CheckText = null;
            this.pbtnExchange.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnExchange.Flag = 0L;
            this.pbtnExchange.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnExchange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnExchange.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnExchange.HalfFaceWidth = 0;
            this.pbtnExchange.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnExchange.HeadLined = false;
            this.pbtnExchange.Image = null;
            this.pbtnExchange.IsEnableColor = true;
            this.pbtnExchange.KeepMessage = null;
            this.pbtnExchange.Location = new System.Drawing.Point(619, 106);
            this.pbtnExchange.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnExchange.Name = "pbtnExchange";
            this.pbtnExchange.OverColor = null;
            this.pbtnExchange.Radius = 2;
            this.pbtnExchange.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnExchange.Size = new System.Drawing.Size(60, 30);
            this.pbtnExchange.TabIndex = 0;
            this.pbtnExchange.TabStop = false;
            this.pbtnExchange.Text = "兑换";
            this.pbtnExchange.Click += new System.EventHandler(this.pbtnExchange_Click);
            // 
            // lblCoupon
            // 
            this.lblCoupon.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblCoupon.AutoSize = true;
            this.lblCoupon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblCoupon.Location = new System.Drawing.Point(762, 32);
            this.lblCoupon.Name = "lblCoupon";
            this.lblCoupon.Size = new System.Drawing.Size(62, 18);
            this.lblCoupon.TabIndex = 0;
            this.lblCoupon.Text = "优惠券";
            // 
            // lblTCutomerPoint
            // 
            this.lblTCutomerPoint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblTCutomerPoint.AutoSize = true;
            this.lblTCutomerPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblTCutomerPoint.Location = new System.Drawing.Point(660, 32);
            this.lblTCutomerPoint.Name = "lblTCutomerPoint";
            this.lblTCutomerPoint.Size = new System.Drawing.Size(44, 18);
            this.lblTCutomerPoint.TabIndex = 0;
            this.lblTCutomerPoint.Text = "积分";
            // 
            // lblTMoney
            // 
            this.lblTMoney.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblTMoney.AutoSize = true;
            this.lblTMoney.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblTMoney.Location = new System.Drawing.Point(547, 32);
            this.lblTMoney.Name = "lblTMoney";
            this.lblTMoney.Size = new System.Drawing.Size(44, 18);
            this.lblTMoney.TabIndex = 0;
            this.lblTMoney.Text = "余额";
            // 
            // riCutomerCoupon
            // 
            this.riCutomerCoupon.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riCutomerCoupon.BorderBottom = 0F;
            this.riCutomerCoupon.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCutomerCoupon.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCutomerCoupon.BorderLeft = 0F;
            this.riCutomerCoupon.BorderRight = 1F;
            this.riCutomerCoupon.BorderTop = 0F;
            this.riCutomerCoupon.Flag = 0L;
            this.riCutomerCoupon.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riCutomerCoupon.Image = null;
            this.riCutomerCoupon.IsInnerBorder = false;
            this.riCutomerCoupon.Location = new System.Drawing.Point(738, 56);
            this.riCutomerCoupon.Lx = 0;
            this.riCutomerCoupon.Ly = 0;
            this.riCutomerCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCutomerCoupon.Name = "riCutomerCoupon";
            this.riCutomerCoupon.ShowTextWith = 0;
            this.riCutomerCoupon.Size = new System.Drawing.Size(112, 50);
            this.riCutomerCoupon.TabIndex = 0;
            this.riCutomerCoupon.TabStop = false;
            this.riCutomerCoupon.Text = "0";
            // 
            // riCutomerPoint
            // 
            this.riCutomerPoint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riCutomerPoint.BorderBottom = 0F;
            this.riCutomerPoint.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCutomerPoint.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCutomerPoint.BorderLeft = 0F;
            this.riCutomerPoint.BorderRight = 1F;
            this.riCutomerPoint.BorderTop = 0F;
            this.riCutomerPoint.Flag = 0L;
            this.riCutomerPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riCutomerPoint.Image = null;
            this.riCutomerPoint.IsInnerBorder = false;
            this.riCutomerPoint.Location = new System.Drawing.Point(626, 56);
            this.riCutomerPoint.Lx = 0;
            this.riCutomerPoint.Ly = 0;
            this.riCutomerPoint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCutomerPoint.Name = "riCutomerPoint";
            this.riCutomerPoint.ShowTextWith = 0;
            this.riCutomerPoint.Size = new System.Drawing.Size(112, 50);
            this.riCutomerPoint.TabIndex = 0;
            this.riCutomerPoint.TabStop = false;
            this.riCutomerPoint.Text = "0";
            // 
            // riCustomerMoney
            // 
            this.riCustomerMoney.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riCustomerMoney.BorderBottom = 0F;
            this.riCustomerMoney.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCustomerMoney.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCustomerMoney.BorderLeft = 1F;
            this.riCustomerMoney.BorderRight = 1F;
            this.riCustomerMoney.BorderTop = 0F;
            this.riCustomerMoney.Flag = 0L;
            this.riCustomerMoney.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Pixel);
            this.riCustomerMoney.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riCustomerMoney.Image = null;
            this.riCustomerMoney.IsInnerBorder = false;
            this.riCustomerMoney.Location = new System.Drawing.Point(514, 56);
            this.riCustomerMoney.Lx = 0;
            this.riCustomerMoney.Ly = 0;
            this.riCustomerMoney.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCustomerMoney.Name = "riCustomerMoney";
            this.riCustomerMoney.ShowTextWith = 0;
            this.riCustomerMoney.Size = new System.Drawing.Size(112, 50);
            this.riCustomerMoney.TabIndex = 0;
            this.riCustomerMoney.TabStop = false;
            this.riCustomerMoney.Text = "¥0.00";
            this.riCustomerMoney.Click += new System.EventHandler(this.riCustomerMoney_Click);
            // 
            // riRemark
            // 
            this.riRemark.BorderBottom = 0F;
            this.riRemark.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riRemark.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riRemark.BorderLeft = 0F;
            this.riRemark.BorderRight = 0F;
            this.riRemark.BorderTop = 0F;
            this.riRemark.Flag = 0L;
            this.riRemark.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riRemark.Image = null;
            this.riRemark.IsInnerBorder = false;
            this.riRemark.Location = new System.Drawing.Point(1, 301);
            this.riRemark.Lx = 0;
            this.riRemark.Ly = 0;
            this.riRemark.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riRemark.Name = "riRemark";
            this.riRemark.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riRemark.ShowTextWith = 0;
            this.riRemark.Size = new System.Drawing.Size(70, 50);
            this.riRemark.TabIndex = 1;
            this.riRemark.TabStop = false;
            this.riRemark.Text = "备注：";
            this.riRemark.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // wtxtRemark
            // 
            this.wtxtRemark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.wtxtRemark.BackColor = System.Drawing.Color.White;
            this.wtxtRemark.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtRemark.DisablePaste = false;
            this.wtxtRemark.Flag = 0L;
            this.wtxtRemark.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.wtxtRemark.Location = new System.Drawing.Point(131, 313);
            this.wtxtRemark.MaxLength = 120;
            this.wtxtRemark.Multiline = true;
            this.wtxtRemark.Name = "wtxtRemark";
            this.wtxtRemark.Size = new System.Drawing.Size(770, 88);
            this.wtxtRemark.TabIndex = 4;
            this.wtxtRemark.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(202)))), ((int)(((byte)(202)))));
            this.wtxtRemark.WaterText = "请填写会员备注";
            this.wtxtRemark.MouseMove += new System.Windows.Forms.MouseEventHandler(this.wtxtRemark_MouseMove);
            // 
            // riLine5
            // 
            this.riLine5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riLine5.BorderBottom = 1F;
            this.riLine5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLine5.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLine5.BorderLeft = 1F;
            this.riLine5.BorderRight = 0F;
            this.riLine5.BorderTop = 1F;
            this.riLine5.Controls.Add(this.riTAddress);
            this.riLine5.Flag = 0L;
            this.riLine5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riLine5.Image = null;
            this.riLine5.IsInnerBorder = false;
            this.riLine5.Location = new System.Drawing.Point(455, 251);
            this.riLine5.Lx = 0;
            this.riLine5.Ly = 0;
            this.riLine5.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLine5.Name = "riLine5";
            this.riLine5.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riLine5.ShowTextWith = 0;
            this.riLine5.Size = new System.Drawing.Size(447, 50);
            this.riLine5.TabIndex = 0;
            this.riLine5.TabStop = false;
            this.riLine5.Text = "联系地址：";
            this.riLine5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // riTAddress
            // 
            this.riTAddress.BackColor = System.Drawing.Color.White;
            this.riTAddress.BorderBottom = 0F;
            this.riTAddress.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTAddress.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTAddress.BorderLeft = 0F;
            this.riTAddress.BorderRight = 0F;
            this.riTAddress.BorderTop = 0F;
            this.riTAddress.Controls.Add(this.wtxtAddress);
            this.riTAddress.Flag = 0L;
            this.riTAddress.Image = null;
            this.riTAddress.IsInnerBorder = false;
            this.riTAddress.Location = new System.Drawing.Point(120, 1);
            this.riTAddress.Lx = 0;
            this.riTAddress.Ly = 0;
            this.riTAddress.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTAddress.Name = "riTAddress";
            this.riTAddress.ShowTextWith = 0;
            this.riTAddress.Size = new System.Drawing.Size(328, 48);
            this.riTAddress.TabIndex = 0;
            this.riTAddress.TabStop = false;
            this.riTAddress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // wtxtAddress
            // 
            this.wtxtAddress.BackColor = System.Drawing.Color.White;
            this.wtxtAddress.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtAddress.DisablePaste = false;
            this.wtxtAddress.Flag = 0L;
            this.wtxtAddress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.wtxtAddress.Location = new System.Drawing.Point(10, 13);
            this.wtxtAddress.Name = "wtxtAddress";
            this.wtxtAddress.Size = new System.Drawing.Size(312, 21);
            this.wtxtAddress.TabIndex = 3;
            this.wtxtAddress.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(202)))), ((int)(((byte)(202)))));
            this.wtxtAddress.WaterText = "请填写联系地址";
            // 
            // riLine4
            // 
            this.riLine4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riLine4.BorderBottom = 0F;
            this.riLine4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLine4.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLine4.BorderLeft = 0F;
            this.riLine4.BorderRight = 0F;
            this.riLine4.BorderTop = 1F;
            this.riLine4.Controls.Add(this.lblCreatedDate);
            this.riLine4.Controls.Add(this.riTExpiryDate);
            this.riLine4.Controls.Add(this.riExpiryDate);
            this.riLine4.Flag = 0L;
            this.riLine4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riLine4.Image = null;
            this.riLine4.IsInnerBorder = false;
            this.riLine4.Location = new System.Drawing.Point(1, 201);
            this.riLine4.Lx = 0;
            this.riLine4.Ly = 0;
            this.riLine4.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLine4.Name = "riLine4";
            this.riLine4.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riLine4.ShowTextWith = 0;
            this.riLine4.Size = new System.Drawing.Size(904, 50);
            this.riLine4.TabIndex = 3;
            this.riLine4.TabStop = false;
            this.riLine4.Text = "开卡日期：";
            this.riLine4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreatedDate
            // 
            this.lblCreatedDate.AutoSize = true;
            this.lblCreatedDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblCreatedDate.Location = new System.Drawing.Point(126, 16);
            this.lblCreatedDate.Name = "lblCreatedDate";
            this.lblCreatedDate.Size = new System.Drawing.Size(26, 18);
            this.lblCreatedDate.TabIndex = 0;
            this.lblCreatedDate.Text = "--";
            // 
            // riTExpiryDate
            // 
            this.riTExpiryDate.BorderBottom = 0F;
            this.riTExpiryDate.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTExpiryDate.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTExpiryDate.BorderLeft = 1F;
            this.riTExpiryDate.BorderRight = 0F;
            this.riTExpiryDate.BorderTop = 0F;
            this.riTExpiryDate.Flag = 0L;
            this.riTExpiryDate.Image = null;
            this.riTExpiryDate.IsInnerBorder = false;
            this.riTExpiryDate.Location = new System.Drawing.Point(454, 1);
            this.riTExpiryDate.Lx = 0;
            this.riTExpiryDate.Ly = 0;
            this.riTExpiryDate.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTExpiryDate.Name = "riTExpiryDate";
            this.riTExpiryDate.ShowTextWith = 0;
            this.riTExpiryDate.Size = new System.Drawing.Size(120, 50);
            this.riTExpiryDate.TabIndex = 0;
            this.riTExpiryDate.TabStop = false;
            this.riTExpiryDate.Text = "到期日期：";
            // 
            // riExpiryDate
            // 
            this.riExpiryDate.BackColor = System.Drawing.Color.White;
            this.riExpiryDate.BorderBottom = 0F;
            this.riExpiryDate.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riExpiryDate.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riExpiryDate.BorderLeft = 0F;
            this.riExpiryDate.BorderRight = 0F;
            this.riExpiryDate.BorderTop = 0F;
            this.riExpiryDate.Flag = 0L;
            this.riExpiryDate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.riExpiryDate.Image = null;
            this.riExpiryDate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.riExpiryDate.ImageOffset = 20;
            this.riExpiryDate.IsInnerBorder = false;
            this.riExpiryDate.Location = new System.Drawing.Point(574, 1);
            this.riExpiryDate.Lx = 0;
            this.riExpiryDate.Ly = 0;
            this.riExpiryDate.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riExpiryDate.Name = "riExpiryDate";
            this.riExpiryDate.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.riExpiryDate.ShowTextWith = 0;
            this.riExpiryDate.Size = new System.Drawing.Size(330, 50);
            this.riExpiryDate.TabIndex = 0;
            this.riExpiryDate.TabStop = false;
            this.riExpiryDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // riLine3
            // 
            this.riLine3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riLine3.BorderBottom = 0F;
            this.riLine3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLine3.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLine3.BorderLeft = 0F;
            this.riLine3.BorderRight = 0F;
            this.riLine3.BorderTop = 1F;
            this.riLine3.Controls.Add(this.lblCredit);
            this.riLine3.Controls.Add(this.riCredit);
            this.riLine3.Controls.Add(this.riBirthday);
            this.riLine3.Flag = 0L;
            this.riLine3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riLine3.Image = null;
            this.riLine3.IsInnerBorder = false;
            this.riLine3.Location = new System.Drawing.Point(1, 151);
            this.riLine3.Lx = 0;
            this.riLine3.Ly = 0;
            this.riLine3.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLine3.Name = "riLine3";
            this.riLine3.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riLine3.ShowTextWith = 0;
            this.riLine3.Size = new System.Drawing.Size(904, 50);
            this.riLine3.TabIndex = 4;
            this.riLine3.TabStop = false;
            this.riLine3.Text = "会员生日：";
            this.riLine3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCredit
            // 
            this.lblCredit.AutoSize = true;
            this.lblCredit.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblCredit.Location = new System.Drawing.Point(580, 16);
            this.lblCredit.Name = "lblCredit";
            this.lblCredit.Size = new System.Drawing.Size(26, 18);
            this.lblCredit.TabIndex = 0;
            this.lblCredit.Text = "--";
            // 
            // riCredit
            // 
            this.riCredit.BorderBottom = 0F;
            this.riCredit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCredit.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCredit.BorderLeft = 1F;
            this.riCredit.BorderRight = 0F;
            this.riCredit.BorderTop = 0F;
            this.riCredit.Flag = 0L;
            this.riCredit.Image = null;
            this.riCredit.IsInnerBorder = false;
            this.riCredit.Location = new System.Drawing.Point(454, 1);
            this.riCredit.Lx = 0;
            this.riCredit.Ly = 0;
            this.riCredit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCredit.Name = "riCredit";
            this.riCredit.ShowTextWith = 0;
            this.riCredit.Size = new System.Drawing.Size(120, 50);
            this.riCredit.TabIndex = 0;
            this.riCredit.TabStop = false;
            this.riCredit.Text = "能否赊账：";
            // 
            // riBirthday
            // 
            this.riBirthday.BackColor = System.Drawing.Color.White;
            this.riBirthday.BorderBottom = 0F;
            this.riBirthday.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riBirthday.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riBirthday.BorderLeft = 0F;
            this.riBirthday.BorderRight = 0F;
            this.riBirthday.BorderTop = 0F;
            this.riBirthday.Flag = 0L;
            this.riBirthday.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riBirthday.Image = null;
            this.riBirthday.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.riBirthday.ImageOffset = 20;
            this.riBirthday.IsInnerBorder = false;
            this.riBirthday.Location = new System.Drawing.Point(120, 1);
            this.riBirthday.Lx = 0;
            this.riBirthday.Ly = 0;
            this.riBirthday.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riBirthday.Name = "riBirthday";
            this.riBirthday.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.riBirthday.ShowTextWith = 0;
            this.riBirthday.Size = new System.Drawing.Size(334, 50);
            this.riBirthday.TabIndex = 0;
            this.riBirthday.TabStop = false;
            this.riBirthday.Text = "--";
            this.riBirthday.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // riLine2
            // 
            this.riLine2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riLine2.BorderBottom = 0F;
            this.riLine2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLine2.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLine2.BorderLeft = 0F;
            this.riLine2.BorderRight = 0F;
            this.riLine2.BorderTop = 1F;
            this.riLine2.Controls.Add(this.lblDiscountDetail);
            this.riLine2.Controls.Add(this.pBtnDiscountDetail);
            this.riLine2.Controls.Add(this.lblShoppingCard);
            this.riLine2.Controls.Add(this.lblDiscount);
            this.riLine2.Controls.Add(this.pbtnShoppingCard);
            this.riLine2.Controls.Add(this.riShoppingCard);
            this.riLine2.Flag = 0L;
            this.riLine2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riLine2.Image = null;
            this.riLine2.IsInnerBorder = false;
            this.riLine2.Location = new System.Drawing.Point(1, 101);
            this.riLine2.Lx = 0;
            this.riLine2.Ly = 0;
            this.riLine2.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLine2.Name = "riLine2";
            this.riLine2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riLine2.ShowTextWith = 0;
            this.riLine2.Size = new System.Drawing.Size(904, 50);
            this.riLine2.TabIndex = 5;
            this.riLine2.TabStop = false;
            this.riLine2.Text = "会员折扣：";
            this.riLine2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDiscountDetail
            // 
            this.lblDiscountDetail.AutoSize = true;
            this.lblDiscountDetail.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblDiscountDetail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblDiscountDetail.Location = new System.Drawing.Point(176, 16);
            this.lblDiscountDetail.Name = "lblDiscountDetail";
            this.lblDiscountDetail.Size = new System.Drawing.Size(0, 16);
            this.lblDiscountDetail.TabIndex = 2;
            this.lblDiscountDetail.Visible = false;
            // 
            // pBtnDiscountDetail
            // 
            this.pBtnDiscountDetail.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnDiscountDetail.CheckText = null;
            this.pBtnDiscountDetail.FirstGradualColor = System.Drawing.Color.White;
            this.pBtnDiscountDetail.Flag = 0L;
            this.pBtnDiscountDetail.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnDiscountDetail.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnDiscountDetail.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pBtnDiscountDetail.HalfFaceWidth = 0;
            this.pBtnDiscountDetail.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pBtnDiscountDetail.HeadLined = false;
            this.pBtnDiscountDetail.Image = null;
            this.pBtnDiscountDetail.IsEnableColor = true;
            this.pBtnDiscountDetail.KeepMessage = null;
            this.pBtnDiscountDetail.Location = new System.Drawing.Point(388, 10);
            this.pBtnDiscountDetail.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnDiscountDetail.Name = "pBtnDiscountDetail";
            this.pBtnDiscountDetail.OverColor = null;
            this.pBtnDiscountDetail.Radius = 2;
            this.pBtnDiscountDetail.SecondGradualColor = System.Drawing.Color.White;
            this.pBtnDiscountDetail.Size = new System.Drawing.Size(60, 30);
            this.pBtnDiscountDetail.TabIndex = 1;
            this.pBtnDiscountDetail.TabStop = false;
            this.pBtnDiscountDetail.Text = "明细";
            this.pBtnDiscountDetail.Visible = false;
            this.pBtnDiscountDetail.Click += new System.EventHandler(this.pBtnDiscountDetail_Click);
            // 
            // lblShoppingCard
            // 
            this.lblShoppingCard.AutoSize = true;
            this.lblShoppingCard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblShoppingCard.Location = new System.Drawing.Point(580, 16);
            this.lblShoppingCard.Name = "lblShoppingCard";
            this.lblShoppingCard.Size = new System.Drawing.Size(26, 18);
            this.lblShoppingCard.TabIndex = 0;
            this.lblShoppingCard.Text = "--";
            // 
            // lblDiscount
            // 
            this.lblDiscount.AutoSize = true;
            this.lblDiscount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblDiscount.Location = new System.Drawing.Point(126, 16);
            this.lblDiscount.Name = "lblDiscount";
            this.lblDiscount.Size = new System.Drawing.Size(44, 18);
            this.lblDiscount.TabIndex = 0;
            this.lblDiscount.Text = "100%";
            // 
            // pbtnShoppingCard
            // 
            this.pbtnShoppingCard.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnShoppingCard.CheckText = null;
            this.pbtnShoppingCard.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnShoppingCard.Flag = 0L;
            this.pbtnShoppingCard.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnShoppingCard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnShoppingCard.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnShoppingCard.HalfFaceWidth = 0;
            this.pbtnShoppingCard.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnShoppingCard.HeadLined = false;
            this.pbtnShoppingCard.Image = null;
            this.pbtnShoppingCard.IsEnableColor = true;
            this.pbtnShoppingCard.KeepMessage = null;
            this.pbtnShoppingCard.Location = new System.Drawing.Point(840, 10);
            this.pbtnShoppingCard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnShoppingCard.Name = "pbtnShoppingCard";
            this.pbtnShoppingCard.OverColor = null;
            this.pbtnShoppingCard.Radius = 2;
            this.pbtnShoppingCard.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnShoppingCard.Size = new System.Drawing.Size(60, 30);
            this.pbtnShoppingCard.TabIndex = 0;
            this.pbtnShoppingCard.TabStop = false;
            this.pbtnShoppingCard.Text = "查看";
            this.pbtnShoppingCard.Click += new System.EventHandler(this.pbtnShoppingCard_Click);
            // 
            // riShoppingCard
            // 
            this.riShoppingCard.BorderBottom = 0F;
            this.riShoppingCard.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riShoppingCard.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riShoppingCard.BorderLeft = 1F;
            this.riShoppingCard.BorderRight = 0F;
            this.riShoppingCard.BorderTop = 0F;
            this.riShoppingCard.Flag = 0L;
            this.riShoppingCard.Image = null;
            this.riShoppingCard.IsInnerBorder = false;
            this.riShoppingCard.Location = new System.Drawing.Point(454, 1);
            this.riShoppingCard.Lx = 0;
            this.riShoppingCard.Ly = 0;
            this.riShoppingCard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riShoppingCard.Name = "riShoppingCard";
            this.riShoppingCard.ShowTextWith = 0;
            this.riShoppingCard.Size = new System.Drawing.Size(120, 50);
            this.riShoppingCard.TabIndex = 0;
            this.riShoppingCard.TabStop = false;
            this.riShoppingCard.Text = "购 物 卡：";
            // 
            // riLine1
            // 
            this.riLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riLine1.BorderBottom = 0F;
            this.riLine1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLine1.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLine1.BorderLeft = 0F;
            this.riLine1.BorderRight = 0F;
            this.riLine1.BorderTop = 1F;
            this.riLine1.Controls.Add(this.lblPassProduct);
            this.riLine1.Controls.Add(this.pbtnPassProduct);
            this.riLine1.Controls.Add(this.riPassProduct);
            this.riLine1.Controls.Add(this.riLevel);
            this.riLine1.Flag = 0L;
            this.riLine1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riLine1.Image = null;
            this.riLine1.IsInnerBorder = false;
            this.riLine1.Location = new System.Drawing.Point(1, 51);
            this.riLine1.Lx = 0;
            this.riLine1.Ly = 0;
            this.riLine1.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLine1.Name = "riLine1";
            this.riLine1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riLine1.ShowTextWith = 0;
            this.riLine1.Size = new System.Drawing.Size(904, 50);
            this.riLine1.TabIndex = 6;
            this.riLine1.TabStop = false;
            this.riLine1.Text = "会员等级：";
            this.riLine1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPassProduct
            // 
            this.lblPassProduct.AutoSize = true;
            this.lblPassProduct.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lblPassProduct.Location = new System.Drawing.Point(580, 16);
            this.lblPassProduct.Name = "lblPassProduct";
            this.lblPassProduct.Size = new System.Drawing.Size(26, 18);
            this.lblPassProduct.TabIndex = 0;
            this.lblPassProduct.Text = "--";
            // 
            // pbtnPassProduct
            // 
            this.pbtnPassProduct.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnPassProduct.CheckText = null;
            this.pbtnPassProduct.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnPassProduct.Flag = 0L;
            this.pbtnPassProduct.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnPassProduct.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnPassProduct.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnPassProduct.HalfFaceWidth = 0;
            this.pbtnPassProduct.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnPassProduct.HeadLined = false;
            this.pbtnPassProduct.Image = null;
            this.pbtnPassProduct.IsEnableColor = true;
            this.pbtnPassProduct.KeepMessage = null;
            this.pbtnPassProduct.Location = new System.Drawing.Point(840, 10);
            this.pbtnPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnPassProduct.Name = "pbtnPassProduct";
            this.pbtnPassProduct.OverColor = null;
            this.pbtnPassProduct.Radius = 2;
            this.pbtnPassProduct.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnPassProduct.Size = new System.Drawing.Size(60, 30);
            this.pbtnPassProduct.TabIndex = 0;
            this.pbtnPassProduct.TabStop = false;
            this.pbtnPassProduct.Text = "查看";
            this.pbtnPassProduct.Click += new System.EventHandler(this.pbtnPassProduct_Click);
            // 
            // riPassProduct
            // 
            this.riPassProduct.BorderBottom = 0F;
            this.riPassProduct.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riPassProduct.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riPassProduct.BorderLeft = 1F;
            this.riPassProduct.BorderRight = 0F;
            this.riPassProduct.BorderTop = 0F;
            this.riPassProduct.Flag = 0L;
            this.riPassProduct.Image = null;
            this.riPassProduct.IsInnerBorder = false;
            this.riPassProduct.Location = new System.Drawing.Point(454, 1);
            this.riPassProduct.Lx = 0;
            this.riPassProduct.Ly = 0;
            this.riPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riPassProduct.Name = "riPassProduct";
            this.riPassProduct.ShowTextWith = 0;
            this.riPassProduct.Size = new System.Drawing.Size(120, 50);
            this.riPassProduct.TabIndex = 0;
            this.riPassProduct.TabStop = false;
            this.riPassProduct.Text = "持有次卡：";
            // 
            // riLevel
            // 
            this.riLevel.BackColor = System.Drawing.Color.White;
            this.riLevel.BorderBottom = 0F;
            this.riLevel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riLevel.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riLevel.BorderLeft = 0F;
            this.riLevel.BorderRight = 0F;
            this.riLevel.BorderTop = 0F;
            this.riLevel.Controls.Add(this.pBtnCustomerPrivilegeCard);
            this.riLevel.Controls.Add(this.pBtnCustomerLevel);
            this.riLevel.Flag = 0L;
            this.riLevel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riLevel.Image = null;
            this.riLevel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.riLevel.ImageOffset = 20;
            this.riLevel.IsInnerBorder = false;
            this.riLevel.Location = new System.Drawing.Point(120, 1);
            this.riLevel.Lx = 0;
            this.riLevel.Ly = 0;
            this.riLevel.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riLevel.Name = "riLevel";
            this.riLevel.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this.riLevel.ShowTextWith = 0;
            this.riLevel.Size = new System.Drawing.Size(334, 50);
            this.riLevel.TabIndex = 0;
            this.riLevel.TabStop = false;
            this.riLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.riLevel.Click += new System.EventHandler(this.riLevel_Click);
            // 
            // pBtnCustomerPrivilegeCard
            // 
            this.pBtnCustomerPrivilegeCard.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnCustomerPrivilegeCard.CheckText = null;
            this.pBtnCustomerPrivilegeCard.FirstGradualColor = System.Drawing.Color.White;
            this.pBtnCustomerPrivilegeCard.Flag = 0L;
            this.pBtnCustomerPrivilegeCard.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnCustomerPrivilegeCard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnCustomerPrivilegeCard.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pBtnCustomerPrivilegeCard.HalfFaceWidth = 0;
            this.pBtnCustomerPrivilegeCard.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pBtnCustomerPrivilegeCard.HeadLined = false;
            this.pBtnCustomerPrivilegeCard.Image = null;
            this.pBtnCustomerPrivilegeCard.IsEnableColor = true;
            this.pBtnCustomerPrivilegeCard.KeepMessage = null;
            this.pBtnCustomerPrivilegeCard.Location = new System.Drawing.Point(120, 9);
            this.pBtnCustomerPrivilegeCard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnCustomerPrivilegeCard.Name = "pBtnCustomerPrivilegeCard";
            this.pBtnCustomerPrivilegeCard.OverColor = null;
            this.pBtnCustomerPrivilegeCard.Radius = 2;
            this.pBtnCustomerPrivilegeCard.SecondGradualColor = System.Drawing.Color.White;
            this.pBtnCustomerPrivilegeCard.Size = new System.Drawing.Size(95, 30);
            this.pBtnCustomerPrivilegeCard.TabIndex = 3;
            this.pBtnCustomerPrivilegeCard.TabStop = false;
            this.pBtnCustomerPrivilegeCard.Text = "权益卡";
            this.pBtnCustomerPrivilegeCard.Click += new System.EventHandler(this.pBtnCustomerPrivilegeCard_Click);
            // 
            // pBtnCustomerLevel
            // 
            this.pBtnCustomerLevel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnCustomerLevel.CheckText = null;
            this.pBtnCustomerLevel.FirstGradualColor = System.Drawing.Color.White;
            this.pBtnCustomerLevel.Flag = 0L;
            this.pBtnCustomerLevel.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pBtnCustomerLevel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pBtnCustomerLevel.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pBtnCustomerLevel.HalfFaceWidth = 0;
            this.pBtnCustomerLevel.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pBtnCustomerLevel.HeadLined = false;
            this.pBtnCustomerLevel.Image = null;
            this.pBtnCustomerLevel.IsEnableColor = true;
            this.pBtnCustomerLevel.KeepMessage = null;
            this.pBtnCustomerLevel.Location = new System.Drawing.Point(233, 9);
            this.pBtnCustomerLevel.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pBtnCustomerLevel.Name = "pBtnCustomerLevel";
            this.pBtnCustomerLevel.OverColor = null;
            this.pBtnCustomerLevel.Radius = 2;
            this.pBtnCustomerLevel.SecondGradualColor = System.Drawing.Color.White;
            this.pBtnCustomerLevel.Size = new System.Drawing.Size(95, 30);
            this.pBtnCustomerLevel.TabIndex = 1;
            this.pBtnCustomerLevel.TabStop = false;
            this.pBtnCustomerLevel.Text = "付费升级入口";
            this.pBtnCustomerLevel.Click += new System.EventHandler(this.pBtnCustomerLevel_Click);
            // 
            // riCustomerTag
            // 
            this.riCustomerTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riCustomerTag.BorderBottom = 0F;
            this.riCustomerTag.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCustomerTag.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCustomerTag.BorderLeft = 0F;
            this.riCustomerTag.BorderRight = 0F;
            this.riCustomerTag.BorderTop = 1F;
            this.riCustomerTag.Controls.Add(this.pbtnEditTag);
            this.riCustomerTag.Controls.Add(this.riTagValue);
            this.riCustomerTag.Flag = 0L;
            this.riCustomerTag.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riCustomerTag.Image = null;
            this.riCustomerTag.IsInnerBorder = false;
            this.riCustomerTag.Location = new System.Drawing.Point(1, 1);
            this.riCustomerTag.Lx = 0;
            this.riCustomerTag.Ly = 0;
            this.riCustomerTag.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCustomerTag.Name = "riCustomerTag";
            this.riCustomerTag.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riCustomerTag.ShowTextWith = 0;
            this.riCustomerTag.Size = new System.Drawing.Size(904, 50);
            this.riCustomerTag.TabIndex = 0;
            this.riCustomerTag.TabStop = false;
            this.riCustomerTag.Text = "会员标签：";
            this.riCustomerTag.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbtnEditTag
            // 
            this.pbtnEditTag.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnEditTag.CheckText = null;
            this.pbtnEditTag.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnEditTag.Flag = 0L;
            this.pbtnEditTag.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnEditTag.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnEditTag.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnEditTag.HalfFaceWidth = 0;
            this.pbtnEditTag.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnEditTag.HeadLined = false;
            this.pbtnEditTag.Image = null;
            this.pbtnEditTag.IsEnableColor = true;
            this.pbtnEditTag.KeepMessage = null;
            this.pbtnEditTag.Location = new System.Drawing.Point(839, 11);
            this.pbtnEditTag.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnEditTag.Name = "pbtnEditTag";
            this.pbtnEditTag.OverColor = null;
            this.pbtnEditTag.Radius = 2;
            this.pbtnEditTag.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnEditTag.Size = new System.Drawing.Size(60, 30);
            this.pbtnEditTag.TabIndex = 0;
            this.pbtnEditTag.TabStop = false;
            this.pbtnEditTag.Text = "编辑";
            this.pbtnEditTag.Click += new System.EventHandler(this.pbtnEditTag_Click);
            // 
            // riTagValue
            // 
            this.riTagValue.BackColor = System.Drawing.Color.White;
            this.riTagValue.BorderBottom = 0F;
            this.riTagValue.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTagValue.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTagValue.BorderLeft = 0F;
            this.riTagValue.BorderRight = 0F;
            this.riTagValue.BorderTop = 0F;
            this.riTagValue.Flag = 0L;
            this.riTagValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.riTagValue.Image = null;
            this.riTagValue.IsInnerBorder = false;
            this.riTagValue.Location = new System.Drawing.Point(120, 1);
            this.riTagValue.Lx = 0;
            this.riTagValue.Ly = 0;
            this.riTagValue.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTagValue.Name = "riTagValue";
            this.riTagValue.ShowTextWith = 0;
            this.riTagValue.Size = new System.Drawing.Size(718, 50);
            this.riTagValue.TabIndex = 0;
            this.riTagValue.TabStop = false;
            this.riTagValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.riTagValue.Click += new System.EventHandler(this.pbtnEditTag_Click);
            // 
            // pbtnUploadFiles
            // 
            this.pbtnUploadFiles.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnUploadFiles.BackColor = System.Drawing.Color.White;
            this.pbtnUploadFiles.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnUploadFiles.CheckText = null;
            this.pbtnUploadFiles.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnUploadFiles.Flag = 0L;
            this.pbtnUploadFiles.ForeColor = System.Drawing.Color.White;
            this.pbtnUploadFiles.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnUploadFiles.HalfFaceWidth = 0;
            this.pbtnUploadFiles.HeadLined = false;
            this.pbtnUploadFiles.Image = null;
            this.pbtnUploadFiles.IsEnableColor = true;
            this.pbtnUploadFiles.KeepMessage = null;
            this.pbtnUploadFiles.Location = new System.Drawing.Point(74, 114);
            this.pbtnUploadFiles.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnUploadFiles.Name = "pbtnUploadFiles";
            this.pbtnUploadFiles.OverColor = null;
            this.pbtnUploadFiles.Radius = 0;
            this.pbtnUploadFiles.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnUploadFiles.Size = new System.Drawing.Size(128, 30);
            this.pbtnUploadFiles.TabIndex = 8;
            this.pbtnUploadFiles.TabStop = false;
            this.pbtnUploadFiles.Text = "编辑相片";
            this.pbtnUploadFiles.Visible = false;
            this.pbtnUploadFiles.Click += new System.EventHandler(this.pbPhoto_Click);
            // 
            // pbtnAddDeposit
            // 
            this.pbtnAddDeposit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnAddDeposit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnAddDeposit.CheckText = null;
            this.pbtnAddDeposit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnAddDeposit.Flag = 0L;
            this.pbtnAddDeposit.ForeColor = System.Drawing.Color.White;
            this.pbtnAddDeposit.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnAddDeposit.HalfFaceWidth = 0;
            this.pbtnAddDeposit.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnAddDeposit.HeadLined = false;
            this.pbtnAddDeposit.Image = null;
            this.pbtnAddDeposit.IsEnableColor = true;
            this.pbtnAddDeposit.KeepMessage = null;
            this.pbtnAddDeposit.Location = new System.Drawing.Point(571, 608);
            this.pbtnAddDeposit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnAddDeposit.Name = "pbtnAddDeposit";
            this.pbtnAddDeposit.OverColor = null;
            this.pbtnAddDeposit.Radius = 2;
            this.pbtnAddDeposit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnAddDeposit.Size = new System.Drawing.Size(80, 50);
            this.pbtnAddDeposit.TabIndex = 0;
            this.pbtnAddDeposit.TabStop = false;
            this.pbtnAddDeposit.Text = "寄件";
            this.pbtnAddDeposit.Visible = false;
            this.pbtnAddDeposit.Click += new System.EventHandler(this.pbtnAddDeposit_Click);
            // 
            // pbtnEdit
            // 
            this.pbtnEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnEdit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.CheckText = null;
            this.pbtnEdit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.Flag = 0L;
            this.pbtnEdit.ForeColor = System.Drawing.Color.White;
            this.pbtnEdit.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnEdit.HalfFaceWidth = 0;
            this.pbtnEdit.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnEdit.HeadLined = false;
            this.pbtnEdit.Image = null;
            this.pbtnEdit.IsEnableColor = true;
            this.pbtnEdit.KeepMessage = null;
            this.pbtnEdit.Location = new System.Drawing.Point(60, 608);
            this.pbtnEdit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnEdit.Name = "pbtnEdit";
            this.pbtnEdit.OverColor = null;
            this.pbtnEdit.Radius = 2;
            this.pbtnEdit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnEdit.Size = new System.Drawing.Size(100, 50);
            this.pbtnEdit.TabIndex = 0;
            this.pbtnEdit.TabStop = false;
            this.pbtnEdit.Text = "编辑(F5)";
            this.pbtnEdit.Click += new System.EventHandler(this.pbtnEdit_Click);
            // 
            // pbtnRechargeX
            // 
            this.pbtnRechargeX.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnRechargeX.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnRechargeX.CheckText = null;
            this.pbtnRechargeX.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnRechargeX.Flag = 0L;
            this.pbtnRechargeX.ForeColor = System.Drawing.Color.White;
            this.pbtnRechargeX.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnRechargeX.HalfFaceWidth = 0;
            this.pbtnRechargeX.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnRechargeX.HeadLined = false;
            this.pbtnRechargeX.Image = null;
            this.pbtnRechargeX.IsEnableColor = true;
            this.pbtnRechargeX.KeepForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(206)))), ((int)(((byte)(216)))));
            this.pbtnRechargeX.KeepMessage = null;
            this.pbtnRechargeX.Location = new System.Drawing.Point(446, 608);
            this.pbtnRechargeX.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRechargeX.Name = "pbtnRechargeX";
            this.pbtnRechargeX.OverColor = null;
            this.pbtnRechargeX.Radius = 2;
            this.pbtnRechargeX.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnRechargeX.Size = new System.Drawing.Size(100, 50);
            this.pbtnRechargeX.TabIndex = 0;
            this.pbtnRechargeX.TabStop = false;
            this.pbtnRechargeX.Text = "充值(F2)";
            this.pbtnRechargeX.Click += new System.EventHandler(this.pbtnRechargeX_Click);
            // 
            // pbtnBuyPassProduct
            // 
            this.pbtnBuyPassProduct.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnBuyPassProduct.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyPassProduct.CheckText = null;
            this.pbtnBuyPassProduct.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyPassProduct.Flag = 0L;
            this.pbtnBuyPassProduct.ForeColor = System.Drawing.Color.White;
            this.pbtnBuyPassProduct.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnBuyPassProduct.HalfFaceWidth = 0;
            this.pbtnBuyPassProduct.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyPassProduct.HeadLined = false;
            this.pbtnBuyPassProduct.Image = null;
            this.pbtnBuyPassProduct.IsEnableColor = true;
            this.pbtnBuyPassProduct.KeepForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(219)))), ((int)(((byte)(148)))));
            this.pbtnBuyPassProduct.KeepMessage = null;
            this.pbtnBuyPassProduct.Location = new System.Drawing.Point(166, 608);
            this.pbtnBuyPassProduct.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBuyPassProduct.Name = "pbtnBuyPassProduct";
            this.pbtnBuyPassProduct.OverColor = null;
            this.pbtnBuyPassProduct.Radius = 2;
            this.pbtnBuyPassProduct.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyPassProduct.Size = new System.Drawing.Size(140, 50);
            this.pbtnBuyPassProduct.TabIndex = 0;
            this.pbtnBuyPassProduct.TabStop = false;
            this.pbtnBuyPassProduct.Text = "购买次卡(F3)";
            this.pbtnBuyPassProduct.Click += new System.EventHandler(this.pbtnBuyPassProduct_Click);
            // 
            // riTCustomerNumber
            // 
            this.riTCustomerNumber.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riTCustomerNumber.BorderBottom = 0F;
            this.riTCustomerNumber.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTCustomerNumber.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTCustomerNumber.BorderLeft = 0F;
            this.riTCustomerNumber.BorderRight = 0F;
            this.riTCustomerNumber.BorderTop = 0F;
            this.riTCustomerNumber.Flag = 0L;
            this.riTCustomerNumber.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riTCustomerNumber.Image = null;
            this.riTCustomerNumber.IsInnerBorder = false;
            this.riTCustomerNumber.Location = new System.Drawing.Point(208, 24);
            this.riTCustomerNumber.Lx = 0;
            this.riTCustomerNumber.Ly = 0;
            this.riTCustomerNumber.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTCustomerNumber.Name = "riTCustomerNumber";
            this.riTCustomerNumber.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riTCustomerNumber.ShowTextWith = 0;
            this.riTCustomerNumber.Size = new System.Drawing.Size(80, 40);
            this.riTCustomerNumber.TabIndex = 0;
            this.riTCustomerNumber.TabStop = false;
            this.riTCustomerNumber.Text = "卡号：";
            // 
            // riTCustomerName
            // 
            this.riTCustomerName.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riTCustomerName.BorderBottom = 0F;
            this.riTCustomerName.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTCustomerName.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTCustomerName.BorderLeft = 0F;
            this.riTCustomerName.BorderRight = 0F;
            this.riTCustomerName.BorderTop = 0F;
            this.riTCustomerName.Flag = 0L;
            this.riTCustomerName.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riTCustomerName.Image = null;
            this.riTCustomerName.IsInnerBorder = false;
            this.riTCustomerName.Location = new System.Drawing.Point(208, 64);
            this.riTCustomerName.Lx = 0;
            this.riTCustomerName.Ly = 0;
            this.riTCustomerName.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTCustomerName.Name = "riTCustomerName";
            this.riTCustomerName.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riTCustomerName.ShowTextWith = 0;
            this.riTCustomerName.Size = new System.Drawing.Size(80, 40);
            this.riTCustomerName.TabIndex = 0;
            this.riTCustomerName.TabStop = false;
            this.riTCustomerName.Text = "姓名：";
            // 
            // riTCustomerTel
            // 
            this.riTCustomerTel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riTCustomerTel.BorderBottom = 0F;
            this.riTCustomerTel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riTCustomerTel.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riTCustomerTel.BorderLeft = 0F;
            this.riTCustomerTel.BorderRight = 0F;
            this.riTCustomerTel.BorderTop = 0F;
            this.riTCustomerTel.Flag = 0L;
            this.riTCustomerTel.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.riTCustomerTel.Image = null;
            this.riTCustomerTel.IsInnerBorder = false;
            this.riTCustomerTel.Location = new System.Drawing.Point(208, 104);
            this.riTCustomerTel.Lx = 0;
            this.riTCustomerTel.Ly = 0;
            this.riTCustomerTel.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riTCustomerTel.Name = "riTCustomerTel";
            this.riTCustomerTel.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riTCustomerTel.ShowTextWith = 0;
            this.riTCustomerTel.Size = new System.Drawing.Size(80, 40);
            this.riTCustomerTel.TabIndex = 0;
            this.riTCustomerTel.TabStop = false;
            this.riTCustomerTel.Text = "电话：";
            // 
            // riMiddle
            // 
            this.riMiddle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riMiddle.BorderBottom = 0F;
            this.riMiddle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riMiddle.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riMiddle.BorderLeft = 0F;
            this.riMiddle.BorderRight = 0F;
            this.riMiddle.BorderTop = 0F;
            this.riMiddle.Controls.Add(this.pSex);
            this.riMiddle.Controls.Add(this.wtxtCustomerName);
            this.riMiddle.Flag = 0L;
            this.riMiddle.Image = null;
            this.riMiddle.IsInnerBorder = false;
            this.riMiddle.Location = new System.Drawing.Point(288, 63);
            this.riMiddle.Lx = 0;
            this.riMiddle.Ly = 0;
            this.riMiddle.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riMiddle.Name = "riMiddle";
            this.riMiddle.ShowTextWith = 0;
            this.riMiddle.Size = new System.Drawing.Size(210, 41);
            this.riMiddle.TabIndex = 0;
            this.riMiddle.TabStop = false;
            // 
            // pSex
            // 
            this.pSex.Image = global::PosTouch.Properties.Resources.male;
            this.pSex.Location = new System.Drawing.Point(158, 10);
            this.pSex.Name = "pSex";
            this.pSex.Size = new System.Drawing.Size(25, 18);
            this.pSex.TabIndex = 2;
            this.pSex.TabStop = false;
            this.pSex.Visible = false;
            // 
            // wtxtCustomerName
            // 
            this.wtxtCustomerName.BackColor = System.Drawing.Color.White;
            this.wtxtCustomerName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtCustomerName.DisablePaste = false;
            this.wtxtCustomerName.Flag = 0L;
            this.wtxtCustomerName.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.wtxtCustomerName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.wtxtCustomerName.Location = new System.Drawing.Point(6, 8);
            this.wtxtCustomerName.Name = "wtxtCustomerName";
            this.wtxtCustomerName.Size = new System.Drawing.Size(146, 23);
            this.wtxtCustomerName.TabIndex = 1;
            this.wtxtCustomerName.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(202)))), ((int)(((byte)(202)))));
            this.wtxtCustomerName.WaterText = "请填写姓名";
            // 
            // lblCustomerNumber
            // 
            this.lblCustomerNumber.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblCustomerNumber.AutoSize = true;
            this.lblCustomerNumber.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCustomerNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblCustomerNumber.Location = new System.Drawing.Point(290, 31);
            this.lblCustomerNumber.Name = "lblCustomerNumber";
            this.lblCustomerNumber.Size = new System.Drawing.Size(49, 20);
            this.lblCustomerNumber.TabIndex = 0;
            this.lblCustomerNumber.Text = "卡号";
            // 
            // wtxtCustomerTel
            // 
            this.wtxtCustomerTel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.wtxtCustomerTel.BackColor = System.Drawing.Color.White;
            this.wtxtCustomerTel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.wtxtCustomerTel.DisablePaste = false;
            this.wtxtCustomerTel.Flag = 0L;
            this.wtxtCustomerTel.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.wtxtCustomerTel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.wtxtCustomerTel.Location = new System.Drawing.Point(294, 112);
            this.wtxtCustomerTel.Name = "wtxtCustomerTel";
            this.wtxtCustomerTel.Size = new System.Drawing.Size(200, 23);
            this.wtxtCustomerTel.TabIndex = 2;
            this.wtxtCustomerTel.WaterColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(202)))), ((int)(((byte)(202)))));
            this.wtxtCustomerTel.WaterText = "请填写电话";
            // 
            // pbtnSure
            // 
            this.pbtnSure.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnSure.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pbtnSure.CheckText = null;
            this.pbtnSure.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pbtnSure.Flag = 0L;
            this.pbtnSure.ForeColor = System.Drawing.Color.White;
            this.pbtnSure.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnSure.HalfFaceWidth = 0;
            this.pbtnSure.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pbtnSure.HeadLined = false;
            this.pbtnSure.Image = null;
            this.pbtnSure.IsEnableColor = true;
            this.pbtnSure.KeepMessage = null;
            this.pbtnSure.Location = new System.Drawing.Point(764, 568);
            this.pbtnSure.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSure.Name = "pbtnSure";
            this.pbtnSure.OverColor = null;
            this.pbtnSure.Radius = 0;
            this.pbtnSure.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.pbtnSure.Size = new System.Drawing.Size(200, 100);
            this.pbtnSure.TabIndex = 0;
            this.pbtnSure.TabStop = false;
            this.pbtnSure.Text = "选中会员";
            this.pbtnSure.Click += new System.EventHandler(this.pbtnSure_Click);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBottom.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlBottom.BorderBottom = 1F;
            this.pnlBottom.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(210)))), ((int)(((byte)(210)))));
            this.pnlBottom.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlBottom.BorderLeft = 0F;
            this.pnlBottom.BorderRight = 0F;
            this.pnlBottom.BorderTop = 0F;
            this.pnlBottom.Image = null;
            this.pnlBottom.IsInnerBorder = false;
            this.pnlBottom.Location = new System.Drawing.Point(0, 598);
            this.pnlBottom.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.ShowTextWith = 0;
            this.pnlBottom.Size = new System.Drawing.Size(1024, 1);
            this.pnlBottom.TabIndex = 0;
            this.pnlBottom.TabStop = false;
            // 
            // tSure
            // 
            this.tSure.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.tSure.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.tSure.HoverBackgroundColor = null;
            this.tSure.Location = new System.Drawing.Point(754, 568);
            this.tSure.Name = "tSure";
            this.tSure.Size = new System.Drawing.Size(10, 30);
            this.tSure.TabIndex = 0;
            this.tSure.TabStop = false;
            this.tSure.VertexPos = PosBar.PaintPosition.Right;
            this.tSure.Click += new System.EventHandler(this.pbtnSure_Click);
            // 
            // pbtnTakeDeposit
            // 
            this.pbtnTakeDeposit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnTakeDeposit.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnTakeDeposit.CheckText = null;
            this.pbtnTakeDeposit.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnTakeDeposit.Flag = 0L;
            this.pbtnTakeDeposit.ForeColor = System.Drawing.Color.White;
            this.pbtnTakeDeposit.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnTakeDeposit.HalfFaceWidth = 0;
            this.pbtnTakeDeposit.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnTakeDeposit.HeadLined = false;
            this.pbtnTakeDeposit.Image = null;
            this.pbtnTakeDeposit.IsEnableColor = true;
            this.pbtnTakeDeposit.KeepMessage = null;
            this.pbtnTakeDeposit.Location = new System.Drawing.Point(652, 608);
            this.pbtnTakeDeposit.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnTakeDeposit.Name = "pbtnTakeDeposit";
            this.pbtnTakeDeposit.OverColor = null;
            this.pbtnTakeDeposit.Radius = 2;
            this.pbtnTakeDeposit.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnTakeDeposit.Size = new System.Drawing.Size(80, 50);
            this.pbtnTakeDeposit.TabIndex = 0;
            this.pbtnTakeDeposit.TabStop = false;
            this.pbtnTakeDeposit.Text = "取件";
            this.pbtnTakeDeposit.Visible = false;
            this.pbtnTakeDeposit.Click += new System.EventHandler(this.pbtnTakeDeposit_Click);
            // 
            // pnlDetail
            // 
            this.pnlDetail.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlDetail.Controls.Add(this.pbtnDistributerShow);
            this.pnlDetail.Controls.Add(this.riGuiders);
            this.pnlDetail.Controls.Add(this.riCreateUserCompany);
            this.pnlDetail.Controls.Add(this.riCustomerTag);
            this.pnlDetail.Controls.Add(this.riLine1);
            this.pnlDetail.Controls.Add(this.riLine2);
            this.pnlDetail.Controls.Add(this.riLine3);
            this.pnlDetail.Controls.Add(this.wtxtRemark);
            this.pnlDetail.Controls.Add(this.riLine4);
            this.pnlDetail.Controls.Add(this.riLine5);
            this.pnlDetail.Controls.Add(this.riRemark);
            this.pnlDetail.Location = new System.Drawing.Point(58, 155);
            this.pnlDetail.Name = "pnlDetail";
            this.pnlDetail.Size = new System.Drawing.Size(906, 402);
            this.pnlDetail.TabIndex = 0;
            // 
            // pbtnDistributerShow
            // 
            this.pbtnDistributerShow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnDistributerShow.AutoSize = true;
            this.pbtnDistributerShow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(220)))), ((int)(((byte)(190)))));
            this.pbtnDistributerShow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(51)))), ((int)(((byte)(0)))));
            this.pbtnDistributerShow.Location = new System.Drawing.Point(1, 11);
            this.pbtnDistributerShow.Name = "pbtnDistributerShow";
            this.pbtnDistributerShow.Padding = new System.Windows.Forms.Padding(6);
            this.pbtnDistributerShow.Size = new System.Drawing.Size(12, 30);
            this.pbtnDistributerShow.TabIndex = 2;
            this.pbtnDistributerShow.Visible = false;
            // 
            // riGuiders
            // 
            this.riGuiders.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riGuiders.BorderBottom = 1F;
            this.riGuiders.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riGuiders.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riGuiders.BorderLeft = 0F;
            this.riGuiders.BorderRight = 0F;
            this.riGuiders.BorderTop = 0F;
            this.riGuiders.Controls.Add(this.lblGuiders);
            this.riGuiders.Flag = 0L;
            this.riGuiders.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riGuiders.Image = null;
            this.riGuiders.IsInnerBorder = false;
            this.riGuiders.Location = new System.Drawing.Point(1, 301);
            this.riGuiders.Lx = 0;
            this.riGuiders.Ly = 0;
            this.riGuiders.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riGuiders.Name = "riGuiders";
            this.riGuiders.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riGuiders.ShowTextWith = 0;
            this.riGuiders.Size = new System.Drawing.Size(904, 50);
            this.riGuiders.TabIndex = 1;
            this.riGuiders.TabStop = false;
            this.riGuiders.Text = "归属导购：";
            this.riGuiders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.riGuiders.Visible = false;
            // 
            // lblGuiders
            // 
            this.lblGuiders.AutoSize = true;
            this.lblGuiders.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblGuiders.Location = new System.Drawing.Point(126, 16);
            this.lblGuiders.Name = "lblGuiders";
            this.lblGuiders.Size = new System.Drawing.Size(26, 18);
            this.lblGuiders.TabIndex = 2;
            this.lblGuiders.Text = "--";
            // 
            // riCreateUserCompany
            // 
            this.riCreateUserCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.riCreateUserCompany.BorderBottom = 1F;
            this.riCreateUserCompany.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riCreateUserCompany.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riCreateUserCompany.BorderLeft = 0F;
            this.riCreateUserCompany.BorderRight = 0F;
            this.riCreateUserCompany.BorderTop = 1F;
            this.riCreateUserCompany.Controls.Add(this.lblCreateUserCompany);
            this.riCreateUserCompany.Flag = 0L;
            this.riCreateUserCompany.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.riCreateUserCompany.Image = null;
            this.riCreateUserCompany.IsInnerBorder = false;
            this.riCreateUserCompany.Location = new System.Drawing.Point(1, 251);
            this.riCreateUserCompany.Lx = 0;
            this.riCreateUserCompany.Ly = 0;
            this.riCreateUserCompany.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riCreateUserCompany.Name = "riCreateUserCompany";
            this.riCreateUserCompany.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.riCreateUserCompany.ShowTextWith = 0;
            this.riCreateUserCompany.Size = new System.Drawing.Size(454, 50);
            this.riCreateUserCompany.TabIndex = 7;
            this.riCreateUserCompany.TabStop = false;
            this.riCreateUserCompany.Text = "开卡门店：";
            this.riCreateUserCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblCreateUserCompany
            // 
            this.lblCreateUserCompany.AutoSize = true;
            this.lblCreateUserCompany.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.lblCreateUserCompany.Location = new System.Drawing.Point(126, 16);
            this.lblCreateUserCompany.Name = "lblCreateUserCompany";
            this.lblCreateUserCompany.Size = new System.Drawing.Size(26, 18);
            this.lblCreateUserCompany.TabIndex = 1;
            this.lblCreateUserCompany.Text = "--";
            // 
            // petList
            // 
            this.petList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.petList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.petList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.petList.HideSelection = false;
            this.petList.Images = new System.Drawing.Image[] {
        global::PosTouch.Properties.Resources.cat,
        global::PosTouch.Properties.Resources.dog,
        global::PosTouch.Properties.Resources.other,
        global::PosTouch.Properties.Resources.catLight,
        global::PosTouch.Properties.Resources.dogLight,
        global::PosTouch.Properties.Resources.otherLight,
        global::PosTouch.Properties.Resources.baby_body,
        global::PosTouch.Properties.Resources.baby_girl,
        global::PosTouch.Properties.Resources.beiyun,
        global::PosTouch.Properties.Resources.huaiyun,
        global::PosTouch.Properties.Resources.elder,
        global::PosTouch.Properties.Resources.spouse,
        global::PosTouch.Properties.Resources.children,
        global::PosTouch.Properties.Resources.family};
            this.petList.ImageSize = new System.Drawing.Size(60, 60);
            this.petList.Location = new System.Drawing.Point(0, 2);
            this.petList.Name = "petList";
            this.petList.OwnerDraw = true;
            this.petList.Size = new System.Drawing.Size(840, 80);
            this.petList.TabIndex = 0;
            this.petList.TabStop = false;
            this.petList.TileSize = new System.Drawing.Size(280, 80);
            this.petList.UseCompatibleStateImageBehavior = false;
            this.petList.View = System.Windows.Forms.View.Tile;
            this.petList.Visible = false;
            this.petList.ItemClick += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.petList_ItemClick);
            // 
            // picAddPet
            // 
            this.picAddPet.Image = global::PosTouch.Properties.Resources.addPet;
            this.picAddPet.Location = new System.Drawing.Point(844, 10);
            this.picAddPet.Name = "picAddPet";
            this.picAddPet.Size = new System.Drawing.Size(60, 60);
            this.picAddPet.TabIndex = 9;
            this.picAddPet.TabStop = false;
            this.picAddPet.Click += new System.EventHandler(this.picAddPet_Click);
            // 
            // pnlPet
            // 
            this.pnlPet.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlPet.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlPet.BorderBottom = 0F;
            this.pnlPet.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.pnlPet.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlPet.BorderLeft = 0F;
            this.pnlPet.BorderRight = 0F;
            this.pnlPet.BorderTop = 1F;
            this.pnlPet.Controls.Add(this.petList);
            this.pnlPet.Controls.Add(this.picAddPet);
            this.pnlPet.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.pnlPet.Image = null;
            this.pnlPet.IsInnerBorder = false;
            this.pnlPet.Location = new System.Drawing.Point(60, 150);
            this.pnlPet.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlPet.Name = "pnlPet";
            this.pnlPet.ShowTextWith = 0;
            this.pnlPet.Size = new System.Drawing.Size(904, 80);
            this.pnlPet.TabIndex = 0;
            this.pnlPet.TabStop = false;
            this.pnlPet.Visible = false;
            // 
            // pbPhoto
            // 
            this.pbPhoto.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbPhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pbPhoto.Image = global::PosTouch.Properties.Resources.customerPhoto;
            this.pbPhoto.Location = new System.Drawing.Point(74, 41);
            this.pbPhoto.Name = "pbPhoto";
            this.pbPhoto.Size = new System.Drawing.Size(128, 128);
            this.pbPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbPhoto.TabIndex = 3;
            this.pbPhoto.TabStop = false;
            this.pbPhoto.Click += new System.EventHandler(this.pbPhoto_Click);
            // 
            // pbtnBuyGiftPackage
            // 
            this.pbtnBuyGiftPackage.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnBuyGiftPackage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyGiftPackage.CheckText = null;
            this.pbtnBuyGiftPackage.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyGiftPackage.Flag = 0L;
            this.pbtnBuyGiftPackage.ForeColor = System.Drawing.Color.White;
            this.pbtnBuyGiftPackage.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnBuyGiftPackage.HalfFaceWidth = 0;
            this.pbtnBuyGiftPackage.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyGiftPackage.HeadLined = false;
            this.pbtnBuyGiftPackage.Image = null;
            this.pbtnBuyGiftPackage.IsEnableColor = true;
            this.pbtnBuyGiftPackage.KeepForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(181)))), ((int)(((byte)(219)))), ((int)(((byte)(148)))));
            this.pbtnBuyGiftPackage.KeepMessage = null;
            this.pbtnBuyGiftPackage.Location = new System.Drawing.Point(312, 608);
            this.pbtnBuyGiftPackage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBuyGiftPackage.Name = "pbtnBuyGiftPackage";
            this.pbtnBuyGiftPackage.OverColor = null;
            this.pbtnBuyGiftPackage.Radius = 2;
            this.pbtnBuyGiftPackage.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pbtnBuyGiftPackage.Size = new System.Drawing.Size(128, 50);
            this.pbtnBuyGiftPackage.TabIndex = 9;
            this.pbtnBuyGiftPackage.TabStop = false;
            this.pbtnBuyGiftPackage.Text = "购买礼品包";
            this.pbtnBuyGiftPackage.Click += new System.EventHandler(this.pbtnBuyGiftPackage_Click);
            // 
            // lblArrears
            // 
            this.lblArrears.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblArrears.AutoSize = true;
            this.lblArrears.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(102)))), ((int)(((byte)(102)))));
            this.lblArrears.Location = new System.Drawing.Point(874, 32);
            this.lblArrears.Name = "lblArrears";
            this.lblArrears.Size = new System.Drawing.Size(44, 18);
            this.lblArrears.TabIndex = 13;
            this.lblArrears.Text = "欠款";
            // 
            // riArrears
            // 
            this.riArrears.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.riArrears.BorderBottom = 0F;
            this.riArrears.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this.riArrears.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.riArrears.BorderLeft = 0F;
            this.riArrears.BorderRight = 1F;
            this.riArrears.BorderTop = 0F;
            this.riArrears.Flag = 0L;
            this.riArrears.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.riArrears.Image = null;
            this.riArrears.IsInnerBorder = false;
            this.riArrears.Location = new System.Drawing.Point(850, 56);
            this.riArrears.Lx = 0;
            this.riArrears.Ly = 0;
            this.riArrears.MaxImageSize = new System.Drawing.Point(0, 0);
            this.riArrears.Name = "riArrears";
            this.riArrears.ShowTextWith = 0;
            this.riArrears.Size = new System.Drawing.Size(112, 50);
            this.riArrears.TabIndex = 15;
            this.riArrears.TabStop = false;
            this.riArrears.Text = "0";
            this.riArrears.Visible = false;
            // 
            // pbtnBorrow
            // 
            this.pbtnBorrow.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnBorrow.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnBorrow.CheckText = null;
            this.pbtnBorrow.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnBorrow.Flag = 0L;
            this.pbtnBorrow.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnBorrow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnBorrow.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnBorrow.HalfFaceWidth = 0;
            this.pbtnBorrow.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnBorrow.HeadLined = false;
            this.pbtnBorrow.Image = null;
            this.pbtnBorrow.IsEnableColor = true;
            this.pbtnBorrow.KeepMessage = null;
            this.pbtnBorrow.Location = new System.Drawing.Point(860, 106);
            this.pbtnBorrow.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnBorrow.Name = "pbtnBorrow";
            this.pbtnBorrow.OverColor = null;
            this.pbtnBorrow.Radius = 2;
            this.pbtnBorrow.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnBorrow.Size = new System.Drawing.Size(40, 30);
            this.pbtnBorrow.TabIndex = 16;
            this.pbtnBorrow.TabStop = false;
            this.pbtnBorrow.Text = "借";
            this.pbtnBorrow.Visible = false;
            this.pbtnBorrow.Click += new System.EventHandler(this.pbtnBorrow_Click);
            // 
            // pbtnRepay
            // 
            this.pbtnRepay.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnRepay.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRepay.CheckText = null;
            this.pbtnRepay.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnRepay.Flag = 0L;
            this.pbtnRepay.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnRepay.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnRepay.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnRepay.HalfFaceWidth = 0;
            this.pbtnRepay.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnRepay.HeadLined = false;
            this.pbtnRepay.Image = null;
            this.pbtnRepay.IsEnableColor = true;
            this.pbtnRepay.KeepMessage = null;
            this.pbtnRepay.Location = new System.Drawing.Point(906, 106);
            this.pbtnRepay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnRepay.Name = "pbtnRepay";
            this.pbtnRepay.OverColor = null;
            this.pbtnRepay.Radius = 2;
            this.pbtnRepay.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnRepay.Size = new System.Drawing.Size(40, 30);
            this.pbtnRepay.TabIndex = 17;
            this.pbtnRepay.TabStop = false;
            this.pbtnRepay.Text = "还";
            this.pbtnRepay.Visible = false;
            this.pbtnRepay.Click += new System.EventHandler(this.pbtnRepay_Click);
            // 
            // remarkToolTip
            // 
            this.remarkToolTip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            // 
            // pbtnAddPoint
            // 
            this.pbtnAddPoint.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pbtnAddPoint.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnAddPoint.CheckText = null;
            this.pbtnAddPoint.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnAddPoint.Flag = 0L;
            this.pbtnAddPoint.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnAddPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnAddPoint.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnAddPoint.HalfFaceWidth = 0;
            this.pbtnAddPoint.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnAddPoint.HeadLined = false;
            this.pbtnAddPoint.Image = null;
            this.pbtnAddPoint.IsEnableColor = true;
            this.pbtnAddPoint.KeepMessage = null;
            this.pbtnAddPoint.Location = new System.Drawing.Point(685, 106);
            this.pbtnAddPoint.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnAddPoint.Name = "pbtnAddPoint";
            this.pbtnAddPoint.OverColor = null;
            this.pbtnAddPoint.Radius = 2;
            this.pbtnAddPoint.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnAddPoint.Size = new System.Drawing.Size(60, 30);
            this.pbtnAddPoint.TabIndex = 18;
            this.pbtnAddPoint.TabStop = false;
            this.pbtnAddPoint.Text = "加积分";
            this.pbtnAddPoint.Visible = false;
            this.pbtnAddPoint.Click += new System.EventHandler(this.pbtnAddPoint_Click);
            // 
            // pbtnDistributer
            // 
            this.pbtnDistributer.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pbtnDistributer.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDistributer.CheckText = null;
            this.pbtnDistributer.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDistributer.Flag = 0L;
            this.pbtnDistributer.ForeColor = System.Drawing.Color.White;
            this.pbtnDistributer.GradualAlign = PosBar.GradualMethod.ByDiagonal;
            this.pbtnDistributer.HalfFaceWidth = 0;
            this.pbtnDistributer.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDistributer.HeadLined = false;
            this.pbtnDistributer.Image = null;
            this.pbtnDistributer.IsEnableColor = true;
            this.pbtnDistributer.KeepForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(206)))), ((int)(((byte)(216)))));
            this.pbtnDistributer.KeepMessage = null;
            this.pbtnDistributer.Location = new System.Drawing.Point(446, 608);
            this.pbtnDistributer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDistributer.Name = "pbtnDistributer";
            this.pbtnDistributer.OverColor = null;
            this.pbtnDistributer.Radius = 2;
            this.pbtnDistributer.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(203)))));
            this.pbtnDistributer.Size = new System.Drawing.Size(100, 50);
            this.pbtnDistributer.TabIndex = 19;
            this.pbtnDistributer.TabStop = false;
            this.pbtnDistributer.Text = "合伙人签约";
            this.pbtnDistributer.Visible = false;
            this.pbtnDistributer.Click += new System.EventHandler(this.pbtnDistributer_Click);
            // 
            // ucCustomerDetail
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.pbtnAddPoint);
            this.Controls.Add(this.pbtnRepay);
            this.Controls.Add(this.pbtnBorrow);
            this.Controls.Add(this.riArrears);
            this.Controls.Add(this.lblArrears);
            this.Controls.Add(this.pbtnBuyGiftPackage);
            this.Controls.Add(this.pbtnUploadFiles);
            this.Controls.Add(this.pbPhoto);
            this.Controls.Add(this.tSure);
            this.Controls.Add(this.pbtnSure);
            this.Controls.Add(this.pbtnTakeDeposit);
            this.Controls.Add(this.pbtnAddDeposit);
            this.Controls.Add(this.pbtnEdit);
            this.Controls.Add(this.pbtnRechargeX);
            this.Controls.Add(this.pbtnDistributer);
            this.Controls.Add(this.pbtnBuyPassProduct);
            this.Controls.Add(this.wtxtCustomerTel);
            this.Controls.Add(this.riTCustomerTel);
            this.Controls.Add(this.riMiddle);
            this.Controls.Add(this.riTCustomerName);
            this.Controls.Add(this.riTCustomerNumber);
            this.Controls.Add(this.pbtnCoupon);
            this.Controls.Add(this.pbtnRecharge);
            this.Controls.Add(this.pbtnExchange);
            this.Controls.Add(this.lblCoupon);
            this.Controls.Add(this.lblTCutomerPoint);
            this.Controls.Add(this.lblTMoney);
            this.Controls.Add(this.riCutomerCoupon);
            this.Controls.Add(this.riCutomerPoint);
            this.Controls.Add(this.riCustomerMoney);
            this.Controls.Add(this.lblCustomerNumber);
            this.Controls.Add(this.pnlDetail);
            this.Controls.Add(this.pnlPet);
            this.Controls.Add(this.pnlBottom);
            this.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "ucCustomerDetail";
            this.Size = new System.Drawing.Size(1024, 668);
            this.riLine5.ResumeLayout(false);
            this.riTAddress.ResumeLayout(false);
            this.riTAddress.PerformLayout();
            this.riLine4.ResumeLayout(false);
            this.riLine4.PerformLayout();
            this.riLine3.ResumeLayout(false);
            this.riLine3.PerformLayout();
            this.riLine2.ResumeLayout(false);
            this.riLine2.PerformLayout();
            this.riLine1.ResumeLayout(false);
            this.riLine1.PerformLayout();
            this.riLevel.ResumeLayout(false);
            this.riCustomerTag.ResumeLayout(false);
            this.riMiddle.ResumeLayout(false);
            this.riMiddle.PerformLayout();
            this.pSex.ResumeLayout(false);
            this.pSex.PerformLayout();
            this.pnlDetail.ResumeLayout(false);
            this.pnlDetail.PerformLayout();
            this.riGuiders.ResumeLayout(false);
            this.riGuiders.PerformLayout();
            this.riCreateUserCompany.ResumeLayout(false);
            this.riCreateUserCompany.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picAddPet)).EndInit();
            this.pnlPet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbPhoto)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
