namespace PosTouch
{
    partial class frmCashierDepositBaking
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbtnShowCoupon = new PosBar.PushButton();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pMore = new PosBar.PanelX();
            this.pnlDiscountContainer = new PosBar.PanelX();
            this.pbtnDiscount = new PosBar.PushButton();
            this.pbtnCoupon = new PosBar.PushButton();
            this.pnlCoupon = new PosBar.PanelX();
            this.pnlDiscount = new PosBar.PanelX();
            this.pblDiscount = new PosBar.PanelX();
            this.txtDiscount = new System.Windows.Forms.TextBox();
            this.pbtnZ95 = new PosBar.PushButton();
            this.pbtnZ90 = new PosBar.PushButton();
            this.pbtnZ85 = new PosBar.PushButton();
            this.pbtnZ75 = new PosBar.PushButton();
            this.pbtnZ60 = new PosBar.PushButton();
            this.pbtnZ0 = new PosBar.PushButton();
            this.pbtnCouponOK = new PosBar.PushButton();
            this.rCoupon = new PosBar.Repeater();
            this.pnlCouponCode = new PosBar.PanelX();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.txtCouponCode = new PosBar.WatermakTextBox();
            this.pnlContent = new PosBar.PanelX();
            this.cTotalAmount = new PosBar.Container();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
            this.pbtnPaymentType = new PosBar.PushButton();
            this.pnlPaymentContainer = new PosBar.PanelX();
            this.pnlPayment = new PosBar.PanelX();
            this.cPayment1 = new PosBar.Container();
            this.txtPayment1 = new System.Windows.Forms.TextBox();
            this.cDepositAmount = new PosBar.Container();
            this.lblPassProductMoney = new System.Windows.Forms.Label();
            this.txtDepositAmount = new System.Windows.Forms.TextBox();
            this.cKeepChange = new PosBar.Container();
            this.lblKeepChange = new System.Windows.Forms.Label();
            this.cPayment2 = new PosBar.Container();
            this.txtPayment2 = new System.Windows.Forms.TextBox();
            this.pnlKeyboard = new PosBar.PanelX();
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
            this.pnlCustomerPwd = new PosBar.PanelX();
            this.cCustomerPwd = new PosBar.Container();
            this.txtCustomerPwd = new System.Windows.Forms.TextBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnReturn = new PosBar.GoBackButton();
            PosBar.PushButton btnPaymenPanelClose = new PosBar.PushButton();
            PosBar.PushButton pbtnZ80 = new PosBar.PushButton();
            PosBar.PushButton pbtnZ70 = new PosBar.PushButton();
            PosBar.PushButton pbtnZ50 = new PosBar.PushButton();
            PosBar.PushButton pbtnWipeZero = new PosBar.PushButton();
            PosBar.PushButton btnMore = new PosBar.PushButton();
            this.pnlBody.SuspendLayout();
            this.pnlDiscountContainer.SuspendLayout();
            this.pnlCoupon.SuspendLayout();
            this.pnlDiscount.SuspendLayout();
            this.pblDiscount.SuspendLayout();
            this.pnlCouponCode.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.cTotalAmount.SuspendLayout();
            this.pnlPaymentContainer.SuspendLayout();
            this.cPayment1.SuspendLayout();
            this.cDepositAmount.SuspendLayout();
            this.cKeepChange.SuspendLayout();
            this.cPayment2.SuspendLayout();
            this.pnlKeyboard.SuspendLayout();
            this.pnlKeys.SuspendLayout();
            this.pnlCustomerPwd.SuspendLayout();
            this.cCustomerPwd.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnPaymenPanelClose
            // 
            btnPaymenPanelClose.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            btnPaymenPanelClose.CheckText = null;
            btnPaymenPanelClose.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            btnPaymenPanelClose.Flag = ((long)(0));
            btnPaymenPanelClose.ForeColor = System.Drawing.Color.White;
            btnPaymenPanelClose.GeneralColor = System.Drawing.Color.FromArgb(115, 183, 184);
            btnPaymenPanelClose.GradualAlign = PosBar.GradualMethod.LeftToRight;
            btnPaymenPanelClose.Gradualed = false;
            btnPaymenPanelClose.HalfFaceWidth = 0;
            btnPaymenPanelClose.HeadLined = false;
            btnPaymenPanelClose.Image = ((System.Drawing.Image)(null));
            btnPaymenPanelClose.IsEnableColor = true;
            btnPaymenPanelClose.KeepMessage = null;
            btnPaymenPanelClose.Location = new System.Drawing.Point(903, 67);
            btnPaymenPanelClose.MaxImageSize = new System.Drawing.Point(0, 0);
            btnPaymenPanelClose.Name = "btnPaymenPanelClose";
            btnPaymenPanelClose.OverColor = null;
            btnPaymenPanelClose.Radius = 2;
            btnPaymenPanelClose.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            btnPaymenPanelClose.Size = new System.Drawing.Size(119, 40);
            btnPaymenPanelClose.TabIndex = 7;
            btnPaymenPanelClose.TabStop = false;
            btnPaymenPanelClose.Tag = "70";
            btnPaymenPanelClose.Text = "收起";
            btnPaymenPanelClose.Visible = false;
            btnPaymenPanelClose.Click += new System.EventHandler(this.btnPaymenPanelClose_Click);
            // 
            // pbtnZ80
            // 
            pbtnZ80.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnZ80.CheckText = null;
            pbtnZ80.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ80.Flag = ((long)(0));
            pbtnZ80.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ80.GradualAlign = PosBar.GradualMethod.LeftToRight;
            pbtnZ80.Gradualed = false;
            pbtnZ80.HalfFaceWidth = 0;
            pbtnZ80.HeadLined = false;
            pbtnZ80.Image = ((System.Drawing.Image)(null));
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
            // pbtnZ70
            // 
            pbtnZ70.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnZ70.CheckText = null;
            pbtnZ70.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnZ70.Flag = ((long)(0));
            pbtnZ70.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ70.GradualAlign = PosBar.GradualMethod.LeftToRight;
            pbtnZ70.Gradualed = false;
            pbtnZ70.HalfFaceWidth = 0;
            pbtnZ70.HeadLined = false;
            pbtnZ70.Image = ((System.Drawing.Image)(null));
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
            pbtnZ50.Flag = ((long)(0));
            pbtnZ50.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnZ50.GradualAlign = PosBar.GradualMethod.LeftToRight;
            pbtnZ50.Gradualed = false;
            pbtnZ50.HalfFaceWidth = 0;
            pbtnZ50.HeadLined = false;
            pbtnZ50.Image = ((System.Drawing.Image)(null));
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
            pbtnWipeZero.Flag = ((long)(0));
            pbtnWipeZero.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            pbtnWipeZero.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            pbtnWipeZero.GradualAlign = PosBar.GradualMethod.LeftToRight;
            pbtnWipeZero.Gradualed = false;
            pbtnWipeZero.HalfFaceWidth = 0;
            pbtnWipeZero.HeadLined = false;
            pbtnWipeZero.Image = ((System.Drawing.Image)(null));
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
            btnMore.Flag = ((long)(0));
            btnMore.ForeColor = System.Drawing.Color.White;
            btnMore.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            btnMore.GradualAlign = PosBar.GradualMethod.LeftToRight;
            btnMore.Gradualed = false;
            btnMore.HalfFaceWidth = 0;
            btnMore.HeadLined = false;
            btnMore.Image = ((System.Drawing.Image)(null));
            btnMore.IsEnableColor = true;
            btnMore.KeepMessage = null;
            btnMore.Location = new System.Drawing.Point(661, 317);
            btnMore.MaxImageSize = new System.Drawing.Point(0, 0);
            btnMore.Name = "btnMore";
            btnMore.OverColor = null;
            btnMore.Radius = 2;
            btnMore.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            btnMore.Size = new System.Drawing.Size(79, 28);
            btnMore.TabIndex = 8;
            btnMore.TabStop = false;
            btnMore.Tag = "70";
            btnMore.Text = "更多支付";
            btnMore.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // pbtnShowCoupon
            // 
            this.pbtnShowCoupon.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnShowCoupon.CheckText = null;
            this.pbtnShowCoupon.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnShowCoupon.Flag = ((long)(0));
            this.pbtnShowCoupon.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pbtnShowCoupon.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnShowCoupon.GeneralColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnShowCoupon.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnShowCoupon.HalfFaceWidth = 0;
            this.pbtnShowCoupon.HeadLined = false;
            this.pbtnShowCoupon.Image = ((System.Drawing.Image)(null));
            this.pbtnShowCoupon.IsEnableColor = true;
            this.pbtnShowCoupon.KeepMessage = null;
            this.pbtnShowCoupon.Location = new System.Drawing.Point(0, 58);
            this.pbtnShowCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnShowCoupon.Name = "pbtnShowCoupon";
            this.pbtnShowCoupon.OverColor = null;
            this.pbtnShowCoupon.Radius = 2;
            this.pbtnShowCoupon.SecondGradualColor = System.Drawing.Color.White;
            this.pbtnShowCoupon.Size = new System.Drawing.Size(40, 80);
            this.pbtnShowCoupon.TabIndex = 3;
            this.pbtnShowCoupon.TabStop = false;
            this.pbtnShowCoupon.Tag = "";
            this.pbtnShowCoupon.Text = "优惠";
            this.pbtnShowCoupon.TextDirection = PosBar.TextDirections.Vertical;
            this.toolTip.SetToolTip(this.pbtnShowCoupon, "快捷键 Ctrl+D");
            this.pbtnShowCoupon.Visible = false;
            this.pbtnShowCoupon.Click += new System.EventHandler(this.pbtnShowCoupon_Click);
            // 
            // pnlBody
            // 
            this.pnlBody.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlBody.BackColor = System.Drawing.Color.White;
            this.pnlBody.Controls.Add(this.pMore);
            this.pnlBody.Controls.Add(this.pbtnShowCoupon);
            this.pnlBody.Controls.Add(this.pnlDiscountContainer);
            this.pnlBody.Controls.Add(this.pnlContent);
            this.pnlBody.Controls.Add(this.pnlKeyboard);
            this.pnlBody.Controls.Add(this.pnlCustomerPwd);
            this.pnlBody.Location = new System.Drawing.Point(0, 101);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(1024, 667);
            this.pnlBody.TabIndex = 0;
            // 
            // pMore
            // 
            this.pMore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pMore.BaseColor = System.Drawing.SystemColors.Control;
            this.pMore.BorderBottom = 2F;
            this.pMore.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pMore.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pMore.BorderLeft = 2F;
            this.pMore.BorderRight = 2F;
            this.pMore.BorderTop = 2F;
            this.pMore.Image = ((System.Drawing.Image)(null));
            this.pMore.IsInnerBorder = false;
            this.pMore.Location = new System.Drawing.Point(374, 6);
            this.pMore.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pMore.Name = "pMore";
            this.pMore.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pMore.Size = new System.Drawing.Size(650, 325);
            this.pMore.TabIndex = 5;
            this.pMore.TabStop = false;
            this.pMore.Visible = false;
            this.pMore.VisibleChanged += new System.EventHandler(this.pMore_VisibleChanged);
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
            this.pnlDiscountContainer.Controls.Add(this.pbtnDiscount);
            this.pnlDiscountContainer.Controls.Add(this.pbtnCoupon);
            this.pnlDiscountContainer.Controls.Add(this.pnlCoupon);
            this.pnlDiscountContainer.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold);
            this.pnlDiscountContainer.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            this.pnlDiscountContainer.Image = ((System.Drawing.Image)(null));
            this.pnlDiscountContainer.IsInnerBorder = false;
            this.pnlDiscountContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.Name = "pnlDiscountContainer";
            this.pnlDiscountContainer.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlDiscountContainer.Size = new System.Drawing.Size(304, 375);
            this.pnlDiscountContainer.TabIndex = 4;
            this.pnlDiscountContainer.TabStop = false;
            this.pnlDiscountContainer.Visible = false;
            // 
            // pbtnDiscount
            // 
            this.pbtnDiscount.Bordered = false;
            this.pbtnDiscount.CheckText = null;
            this.pbtnDiscount.FirstGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnDiscount.Flag = ((long)(0));
            this.pbtnDiscount.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pbtnDiscount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnDiscount.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnDiscount.Gradualed = false;
            this.pbtnDiscount.HalfFaceWidth = 0;
            this.pbtnDiscount.HeadLined = false;
            this.pbtnDiscount.Image = ((System.Drawing.Image)(null));
            this.pbtnDiscount.IsEnableColor = true;
            this.pbtnDiscount.KeepMessage = null;
            this.pbtnDiscount.Location = new System.Drawing.Point(153, 3);
            this.pbtnDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnDiscount.Name = "pbtnDiscount";
            this.pbtnDiscount.OverColor = null;
            this.pbtnDiscount.Radius = 0;
            this.pbtnDiscount.SecondGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnDiscount.Size = new System.Drawing.Size(152, 58);
            this.pbtnDiscount.TabIndex = 1;
            this.pbtnDiscount.TabStop = false;
            this.pbtnDiscount.Tag = "1356752344715408820";
            this.pbtnDiscount.Text = "整单折扣";
            this.pbtnDiscount.Click += new System.EventHandler(this.pbtnDiscount_Click);
            // 
            // pbtnCoupon
            // 
            this.pbtnCoupon.BackColor = System.Drawing.Color.White;
            this.pbtnCoupon.BorderColor = System.Drawing.Color.DarkGray;
            this.pbtnCoupon.Bordered = false;
            this.pbtnCoupon.CheckText = null;
            this.pbtnCoupon.FirstGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnCoupon.Flag = ((long)(0));
            this.pbtnCoupon.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pbtnCoupon.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnCoupon.HalfFaceWidth = 0;
            this.pbtnCoupon.HeadLined = false;
            this.pbtnCoupon.Image = ((System.Drawing.Image)(null));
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
            // pnlCoupon
            // 
            this.pnlCoupon.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlCoupon.BorderBottom = 0F;
            this.pnlCoupon.BorderColor = System.Drawing.Color.DarkGray;
            this.pnlCoupon.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCoupon.BorderLeft = 0F;
            this.pnlCoupon.BorderRight = 0F;
            this.pnlCoupon.BorderTop = 0F;
            this.pnlCoupon.Controls.Add(this.pnlDiscount);
            this.pnlCoupon.Controls.Add(this.pbtnCouponOK);
            this.pnlCoupon.Controls.Add(this.rCoupon);
            this.pnlCoupon.Controls.Add(this.pnlCouponCode);
            this.pnlCoupon.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.pnlCoupon.Image = ((System.Drawing.Image)(null));
            this.pnlCoupon.IsInnerBorder = false;
            this.pnlCoupon.Location = new System.Drawing.Point(0, 60);
            this.pnlCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCoupon.Name = "pnlCoupon";
            this.pnlCoupon.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlCoupon.Size = new System.Drawing.Size(303, 310);
            this.pnlCoupon.TabIndex = 0;
            this.pnlCoupon.TabStop = false;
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
            this.pnlDiscount.Image = ((System.Drawing.Image)(null));
            this.pnlDiscount.IsInnerBorder = false;
            this.pnlDiscount.Location = new System.Drawing.Point(16, 5);
            this.pnlDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDiscount.Name = "pnlDiscount";
            this.pnlDiscount.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlDiscount.Size = new System.Drawing.Size(277, 307);
            this.pnlDiscount.TabIndex = 2;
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
            this.pblDiscount.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pblDiscount.ForeColor = System.Drawing.Color.White;
            this.pblDiscount.Image = ((System.Drawing.Image)(null));
            this.pblDiscount.IsInnerBorder = false;
            this.pblDiscount.Location = new System.Drawing.Point(7, 7);
            this.pblDiscount.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pblDiscount.Name = "pblDiscount";
            this.pblDiscount.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.pblDiscount.Radius = 6;
            this.pblDiscount.ShowTextWith = PosBar.ShowTextWiths.None;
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
            this.txtDiscount.TextChanged += new System.EventHandler(this.txtDiscount_TextChanged);
            this.txtDiscount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDiscount_KeyPress);
            // 
            // pbtnZ95
            // 
            this.pbtnZ95.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnZ95.CheckText = null;
            this.pbtnZ95.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnZ95.Flag = ((long)(0));
            this.pbtnZ95.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ95.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ95.Gradualed = false;
            this.pbtnZ95.HalfFaceWidth = 0;
            this.pbtnZ95.HeadLined = false;
            this.pbtnZ95.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZ90.Flag = ((long)(0));
            this.pbtnZ90.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ90.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ90.Gradualed = false;
            this.pbtnZ90.HalfFaceWidth = 0;
            this.pbtnZ90.HeadLined = false;
            this.pbtnZ90.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZ85.Flag = ((long)(0));
            this.pbtnZ85.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ85.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ85.Gradualed = false;
            this.pbtnZ85.HalfFaceWidth = 0;
            this.pbtnZ85.HeadLined = false;
            this.pbtnZ85.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZ75.Flag = ((long)(0));
            this.pbtnZ75.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ75.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ75.Gradualed = false;
            this.pbtnZ75.HalfFaceWidth = 0;
            this.pbtnZ75.HeadLined = false;
            this.pbtnZ75.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZ60.Flag = ((long)(0));
            this.pbtnZ60.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ60.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ60.Gradualed = false;
            this.pbtnZ60.HalfFaceWidth = 0;
            this.pbtnZ60.HeadLined = false;
            this.pbtnZ60.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZ0.Flag = ((long)(0));
            this.pbtnZ0.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            this.pbtnZ0.GeneralColor = System.Drawing.Color.FromArgb(248, 243, 237);
            this.pbtnZ0.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZ0.Gradualed = false;
            this.pbtnZ0.HalfFaceWidth = 0;
            this.pbtnZ0.HeadLined = false;
            this.pbtnZ0.Image = ((System.Drawing.Image)(null));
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
            // pbtnCouponOK
            // 
            this.pbtnCouponOK.BorderColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnCouponOK.CheckText = null;
            this.pbtnCouponOK.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnCouponOK.Flag = ((long)(0));
            this.pbtnCouponOK.ForeColor = System.Drawing.Color.White;
            this.pbtnCouponOK.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnCouponOK.HalfFaceWidth = 0;
            this.pbtnCouponOK.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnCouponOK.HeadLined = false;
            this.pbtnCouponOK.Image = ((System.Drawing.Image)(null));
            this.pbtnCouponOK.IsEnableColor = true;
            this.pbtnCouponOK.KeepMessage = null;
            this.pbtnCouponOK.Location = new System.Drawing.Point(208, 277);
            this.pbtnCouponOK.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCouponOK.Name = "pbtnCouponOK";
            this.pbtnCouponOK.OverColor = null;
            this.pbtnCouponOK.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnCouponOK.Size = new System.Drawing.Size(85, 32);
            this.pbtnCouponOK.TabIndex = 1;
            this.pbtnCouponOK.TabStop = false;
            this.pbtnCouponOK.Text = "确认";
            this.pbtnCouponOK.Click += new System.EventHandler(this.pbtnCouponOK_Click);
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
            this.rCoupon.Image = ((System.Drawing.Image)(null));
            this.rCoupon.IsInnerBorder = false;
            this.rCoupon.Location = new System.Drawing.Point(6, 70);
            this.rCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rCoupon.Name = "rCoupon";
            this.rCoupon.PageSize = 5;
            this.rCoupon.ShowTextWith = PosBar.ShowTextWiths.None;
            this.rCoupon.Size = new System.Drawing.Size(290, 201);
            this.rCoupon.TabIndex = 0;
            this.rCoupon.TabStop = false;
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
            this.pnlCouponCode.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlCouponCode.ForeColor = System.Drawing.Color.White;
            this.pnlCouponCode.Image = ((System.Drawing.Image)(null));
            this.pnlCouponCode.IsInnerBorder = false;
            this.pnlCouponCode.Location = new System.Drawing.Point(19, 13);
            this.pnlCouponCode.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCouponCode.Name = "pnlCouponCode";
            this.pnlCouponCode.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.pnlCouponCode.Radius = 6;
            this.pnlCouponCode.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlCouponCode.Size = new System.Drawing.Size(263, 53);
            this.pnlCouponCode.TabIndex = 0;
            this.pnlCouponCode.TabStop = false;
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.White;
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Location = new System.Drawing.Point(210, 2);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(50, 50);
            this.metroPanel1.TabIndex = 3;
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
            this.txtCouponCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCouponCode_KeyPress);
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
            this.pnlContent.Controls.Add(this.cTotalAmount);
            this.pnlContent.Controls.Add(btnMore);
            this.pnlContent.Controls.Add(this.pbtnPaymentType);
            this.pnlContent.Controls.Add(this.pnlPaymentContainer);
            this.pnlContent.Controls.Add(this.cPayment1);
            this.pnlContent.Controls.Add(this.cDepositAmount);
            this.pnlContent.Controls.Add(this.cKeepChange);
            this.pnlContent.Controls.Add(this.cPayment2);
            this.pnlContent.Image = ((System.Drawing.Image)(null));
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new System.Drawing.Point(139, 20);
            this.pnlContent.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlContent.Size = new System.Drawing.Size(743, 346);
            this.pnlContent.TabIndex = 0;
            this.pnlContent.TabStop = false;
            // 
            // cTotalAmount
            // 
            this.cTotalAmount.BorderBottom = 1F;
            this.cTotalAmount.BorderColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.cTotalAmount.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cTotalAmount.BorderLeft = 1F;
            this.cTotalAmount.BorderRight = 1F;
            this.cTotalAmount.BorderTop = 1F;
            this.cTotalAmount.Controls.Add(this.txtTotalAmount);
            this.cTotalAmount.Flag = ((long)(0));
            this.cTotalAmount.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.cTotalAmount.ForeColor = System.Drawing.Color.White;
            this.cTotalAmount.HalfFaceColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cTotalAmount.HalfFaceWidth = 106;
            this.cTotalAmount.Image = ((System.Drawing.Image)(null));
            this.cTotalAmount.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cTotalAmount.ImageOffset = 10;
            this.cTotalAmount.IsInnerBorder = false;
            this.cTotalAmount.Location = new System.Drawing.Point(3, 3);
            this.cTotalAmount.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cTotalAmount.Name = "cTotalAmount";
            this.cTotalAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cTotalAmount.Radius = 2;
            this.cTotalAmount.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cTotalAmount.Size = new System.Drawing.Size(580, 70);
            this.cTotalAmount.TabIndex = 3;
            this.cTotalAmount.TabStop = false;
            this.cTotalAmount.Text = "总额：";
            this.cTotalAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtTotalAmount
            // 
            this.txtTotalAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTotalAmount.BackColor = System.Drawing.Color.White;
            this.txtTotalAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTotalAmount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtTotalAmount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtTotalAmount.Location = new System.Drawing.Point(138, 20);
            this.txtTotalAmount.MaxLength = 8;
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.Size = new System.Drawing.Size(426, 31);
            this.txtTotalAmount.TabIndex = 2;
            this.txtTotalAmount.Tag = "1356752337446494220";
            this.txtTotalAmount.Text = "0";
            this.txtTotalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtTotalAmount.TextChanged += new System.EventHandler(this.txtTotalAmount_TextChanged);
            // 
            // pbtnPaymentType
            // 
            this.pbtnPaymentType.CheckText = " ";
            this.pbtnPaymentType.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnPaymentType.Flag = ((long)(0));
            this.pbtnPaymentType.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
            this.pbtnPaymentType.ForeColor = System.Drawing.Color.White;
            this.pbtnPaymentType.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            this.pbtnPaymentType.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnPaymentType.Gradualed = false;
            this.pbtnPaymentType.HalfFaceWidth = 0;
            this.pbtnPaymentType.HeadLined = false;
            this.pbtnPaymentType.Image = ((System.Drawing.Image)(null));
            this.pbtnPaymentType.IsEnableColor = true;
            this.pbtnPaymentType.KeepMessage = null;
            this.pbtnPaymentType.Location = new System.Drawing.Point(590, 316);
            this.pbtnPaymentType.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnPaymentType.Name = "pbtnPaymentType";
            this.pbtnPaymentType.OverColor = null;
            this.pbtnPaymentType.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.pbtnPaymentType.SecondGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnPaymentType.Size = new System.Drawing.Size(63, 30);
            this.pbtnPaymentType.TabIndex = 1;
            this.pbtnPaymentType.TabStop = false;
            this.pbtnPaymentType.Text = "组合   ";
            this.pbtnPaymentType.Visible = false;
            this.pbtnPaymentType.Click += new System.EventHandler(this.pbtnPaymentType_Click);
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
            this.pnlPaymentContainer.Image = ((System.Drawing.Image)(null));
            this.pnlPaymentContainer.IsInnerBorder = false;
            this.pnlPaymentContainer.Location = new System.Drawing.Point(590, 3);
            this.pnlPaymentContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlPaymentContainer.Name = "pnlPaymentContainer";
            this.pnlPaymentContainer.ShowTextWith = PosBar.ShowTextWiths.None;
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
            this.pnlPayment.Image = ((System.Drawing.Image)(null));
            this.pnlPayment.IsInnerBorder = false;
            this.pnlPayment.Location = new System.Drawing.Point(0, 0);
            this.pnlPayment.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlPayment.Name = "pnlPayment";
            this.pnlPayment.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlPayment.Size = new System.Drawing.Size(150, 305);
            this.pnlPayment.TabIndex = 0;
            this.pnlPayment.TabStop = false;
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
            this.cPayment1.Flag = ((long)(0));
            this.cPayment1.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold);
            this.cPayment1.ForeColor = System.Drawing.Color.White;
            this.cPayment1.HalfFaceColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(203, 99, 110));
            this.cPayment1.HalfFaceWidth = 106;
            this.cPayment1.Image = ((System.Drawing.Image)(null));
            this.cPayment1.IsInnerBorder = false;
            this.cPayment1.Location = new System.Drawing.Point(3, 154);
            this.cPayment1.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cPayment1.Name = "cPayment1";
            this.cPayment1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cPayment1.Radius = 2;
            this.cPayment1.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cPayment1.Size = new System.Drawing.Size(580, 70);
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
            this.txtPayment1.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.txtPayment1.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.txtPayment1.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPayment1.Location = new System.Drawing.Point(138, 20);
            this.txtPayment1.MaxLength = 8;
            this.txtPayment1.Name = "txtPayment1";
            this.txtPayment1.Size = new System.Drawing.Size(426, 31);
            this.txtPayment1.TabIndex = 0;
            this.txtPayment1.Text = "0";
            this.txtPayment1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPayment1.TextChanged += new System.EventHandler(this.txtPayment1_TextChanged);
            this.txtPayment1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPayment1_KeyPress);
            // 
            // cDepositAmount
            // 
            this.cDepositAmount.BorderBottom = 1F;
            this.cDepositAmount.BorderColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.cDepositAmount.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cDepositAmount.BorderLeft = 1F;
            this.cDepositAmount.BorderRight = 1F;
            this.cDepositAmount.BorderTop = 1F;
            this.cDepositAmount.Controls.Add(this.lblPassProductMoney);
            this.cDepositAmount.Controls.Add(this.txtDepositAmount);
            this.cDepositAmount.Flag = ((long)(0));
            this.cDepositAmount.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.cDepositAmount.ForeColor = System.Drawing.Color.White;
            this.cDepositAmount.HalfFaceColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cDepositAmount.HalfFaceWidth = 106;
            this.cDepositAmount.Image = ((System.Drawing.Image)(null));
            this.cDepositAmount.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cDepositAmount.ImageOffset = 10;
            this.cDepositAmount.IsInnerBorder = false;
            this.cDepositAmount.Location = new System.Drawing.Point(3, 78);
            this.cDepositAmount.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cDepositAmount.Name = "cDepositAmount";
            this.cDepositAmount.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cDepositAmount.Radius = 2;
            this.cDepositAmount.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cDepositAmount.Size = new System.Drawing.Size(580, 70);
            this.cDepositAmount.TabIndex = 0;
            this.cDepositAmount.TabStop = false;
            this.cDepositAmount.Text = "定金：";
            this.cDepositAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cDepositAmount.Click += new System.EventHandler(this.cDepositAmount_Click);
            // 
            // lblPassProductMoney
            // 
            this.lblPassProductMoney.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblPassProductMoney.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold);
            this.lblPassProductMoney.ForeColor = System.Drawing.Color.FromArgb(205, 99, 111);
            this.lblPassProductMoney.Location = new System.Drawing.Point(372, 45);
            this.lblPassProductMoney.Name = "lblPassProductMoney";
            this.lblPassProductMoney.Size = new System.Drawing.Size(200, 22);
            this.lblPassProductMoney.TabIndex = 0;
            this.lblPassProductMoney.Text = "(次卡消费：¥0)";
            this.lblPassProductMoney.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPassProductMoney.Visible = false;
            // 
            // txtDepositAmount
            // 
            this.txtDepositAmount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDepositAmount.BackColor = System.Drawing.Color.White;
            this.txtDepositAmount.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDepositAmount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtDepositAmount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtDepositAmount.Location = new System.Drawing.Point(138, 20);
            this.txtDepositAmount.MaxLength = 8;
            this.txtDepositAmount.Name = "txtDepositAmount";
            this.txtDepositAmount.ReadOnly = true;
            this.txtDepositAmount.Size = new System.Drawing.Size(426, 31);
            this.txtDepositAmount.TabIndex = 2;
            this.txtDepositAmount.Tag = "1356752337446494220";
            this.txtDepositAmount.Text = "0";
            this.txtDepositAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDepositAmount.ReadOnlyChanged += new System.EventHandler(this.txtDepositAmount_ReadOnlyChanged);
            this.txtDepositAmount.TextChanged += new System.EventHandler(this.txtDepositAmount_TextChanged);
            // 
            // cKeepChange
            // 
            this.cKeepChange.BorderBottom = 1F;
            this.cKeepChange.BorderColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.cKeepChange.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cKeepChange.BorderLeft = 1F;
            this.cKeepChange.BorderRight = 1F;
            this.cKeepChange.BorderTop = 1F;
            this.cKeepChange.Controls.Add(this.lblKeepChange);
            this.cKeepChange.Flag = ((long)(0));
            this.cKeepChange.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.cKeepChange.ForeColor = System.Drawing.Color.White;
            this.cKeepChange.HalfFaceColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cKeepChange.HalfFaceWidth = 106;
            this.cKeepChange.Image = ((System.Drawing.Image)(null));
            this.cKeepChange.IsInnerBorder = false;
            this.cKeepChange.Location = new System.Drawing.Point(3, 230);
            this.cKeepChange.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cKeepChange.Name = "cKeepChange";
            this.cKeepChange.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cKeepChange.Radius = 2;
            this.cKeepChange.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cKeepChange.Size = new System.Drawing.Size(580, 70);
            this.cKeepChange.TabIndex = 0;
            this.cKeepChange.TabStop = false;
            this.cKeepChange.Text = "找零：";
            this.cKeepChange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblKeepChange
            // 
            this.lblKeepChange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblKeepChange.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold);
            this.lblKeepChange.ForeColor = System.Drawing.Color.FromArgb(84, 84, 84);
            this.lblKeepChange.Location = new System.Drawing.Point(138, 19);
            this.lblKeepChange.Name = "lblKeepChange";
            this.lblKeepChange.Size = new System.Drawing.Size(434, 34);
            this.lblKeepChange.TabIndex = 0;
            this.lblKeepChange.Text = "0";
            this.lblKeepChange.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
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
            this.cPayment2.Flag = ((long)(0));
            this.cPayment2.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Bold);
            this.cPayment2.ForeColor = System.Drawing.Color.White;
            this.cPayment2.HalfFaceColor = new System.Drawing.Color?(System.Drawing.Color.FromArgb(203, 99, 110));
            this.cPayment2.HalfFaceWidth = 106;
            this.cPayment2.Image = ((System.Drawing.Image)(null));
            this.cPayment2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cPayment2.ImageOffset = 10;
            this.cPayment2.IsInnerBorder = false;
            this.cPayment2.Location = new System.Drawing.Point(294, 154);
            this.cPayment2.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cPayment2.Name = "cPayment2";
            this.cPayment2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cPayment2.Radius = 2;
            this.cPayment2.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cPayment2.Size = new System.Drawing.Size(285, 70);
            this.cPayment2.TabIndex = 1;
            this.cPayment2.TabStop = false;
            this.cPayment2.Text = "收款：";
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
            this.txtPayment2.Location = new System.Drawing.Point(138, 20);
            this.txtPayment2.MaxLength = 8;
            this.txtPayment2.Name = "txtPayment2";
            this.txtPayment2.Size = new System.Drawing.Size(131, 31);
            this.txtPayment2.TabIndex = 1;
            this.txtPayment2.Text = "0";
            this.txtPayment2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPayment2.TextChanged += new System.EventHandler(this.txtPayment2_TextChanged);
            this.txtPayment2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPayment2_KeyPress);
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
            this.pnlKeyboard.Image = ((System.Drawing.Image)(null));
            this.pnlKeyboard.IsInnerBorder = false;
            this.pnlKeyboard.Location = new System.Drawing.Point(0, 372);
            this.pnlKeyboard.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlKeyboard.Name = "pnlKeyboard";
            this.pnlKeyboard.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlKeyboard.Size = new System.Drawing.Size(1023, 294);
            this.pnlKeyboard.TabIndex = 0;
            this.pnlKeyboard.TabStop = false;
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
            this.pnlKeys.Image = ((System.Drawing.Image)(null));
            this.pnlKeys.IsInnerBorder = false;
            this.pnlKeys.Location = new System.Drawing.Point(139, 10);
            this.pnlKeys.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlKeys.Name = "pnlKeys";
            this.pnlKeys.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlKeys.Size = new System.Drawing.Size(743, 276);
            this.pnlKeys.TabIndex = 20;
            this.pnlKeys.TabStop = false;
            // 
            // pbtnSure
            // 
            this.pbtnSure.Bordered = false;
            this.pbtnSure.CheckText = null;
            this.pbtnSure.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnSure.Flag = ((long)(0));
            this.pbtnSure.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnSure.ForeColor = System.Drawing.Color.White;
            this.pbtnSure.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnSure.HalfFaceWidth = 0;
            this.pbtnSure.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnSure.Image = ((System.Drawing.Image)(null));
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
            this.pbtnComplete.Flag = ((long)(0));
            this.pbtnComplete.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold);
            this.pbtnComplete.ForeColor = System.Drawing.Color.White;
            this.pbtnComplete.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnComplete.HalfFaceWidth = 0;
            this.pbtnComplete.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnComplete.Image = ((System.Drawing.Image)(null));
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
            // 
            // pbtnOne
            // 
            this.pbtnOne.Bordered = false;
            this.pbtnOne.CheckText = null;
            this.pbtnOne.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnOne.Flag = ((long)(0));
            this.pbtnOne.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnOne.ForeColor = System.Drawing.Color.White;
            this.pbtnOne.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnOne.HalfFaceWidth = 0;
            this.pbtnOne.Image = ((System.Drawing.Image)(null));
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
            this.pbtnTwo.Flag = ((long)(0));
            this.pbtnTwo.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnTwo.ForeColor = System.Drawing.Color.White;
            this.pbtnTwo.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnTwo.HalfFaceWidth = 0;
            this.pbtnTwo.Image = ((System.Drawing.Image)(null));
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
            this.pbtnBackspace.Flag = ((long)(0));
            this.pbtnBackspace.ForeColor = System.Drawing.Color.White;
            this.pbtnBackspace.GradualAlign = PosBar.GradualMethod.LeftToRight;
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
            this.pbtnFour.Flag = ((long)(0));
            this.pbtnFour.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnFour.ForeColor = System.Drawing.Color.White;
            this.pbtnFour.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnFour.HalfFaceWidth = 0;
            this.pbtnFour.Image = ((System.Drawing.Image)(null));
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
            this.pbtnThreeHundred.Flag = ((long)(0));
            this.pbtnThreeHundred.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnThreeHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnThreeHundred.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnThreeHundred.HalfFaceWidth = 0;
            this.pbtnThreeHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnThreeHundred.Image = ((System.Drawing.Image)(null));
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
            this.pbtnFive.Flag = ((long)(0));
            this.pbtnFive.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnFive.ForeColor = System.Drawing.Color.White;
            this.pbtnFive.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnFive.HalfFaceWidth = 0;
            this.pbtnFive.Image = ((System.Drawing.Image)(null));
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
            this.pbtnTwoHundred.Flag = ((long)(0));
            this.pbtnTwoHundred.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnTwoHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnTwoHundred.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnTwoHundred.HalfFaceWidth = 0;
            this.pbtnTwoHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnTwoHundred.Image = ((System.Drawing.Image)(null));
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
            this.pbtnSeven.Flag = ((long)(0));
            this.pbtnSeven.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnSeven.ForeColor = System.Drawing.Color.White;
            this.pbtnSeven.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnSeven.HalfFaceWidth = 0;
            this.pbtnSeven.Image = ((System.Drawing.Image)(null));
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
            this.pbtnHundred.Flag = ((long)(0));
            this.pbtnHundred.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnHundred.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnHundred.HalfFaceWidth = 0;
            this.pbtnHundred.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnHundred.Image = ((System.Drawing.Image)(null));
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
            this.pbtnThree.Flag = ((long)(0));
            this.pbtnThree.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnThree.ForeColor = System.Drawing.Color.White;
            this.pbtnThree.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnThree.HalfFaceWidth = 0;
            this.pbtnThree.Image = ((System.Drawing.Image)(null));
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
            this.pbtnFifty.Flag = ((long)(0));
            this.pbtnFifty.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnFifty.ForeColor = System.Drawing.Color.White;
            this.pbtnFifty.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnFifty.HalfFaceWidth = 0;
            this.pbtnFifty.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnFifty.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZero.Flag = ((long)(0));
            this.pbtnZero.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZero.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZero.HalfFaceWidth = 0;
            this.pbtnZero.Image = ((System.Drawing.Image)(null));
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
            this.pbtnDecimalPoint.Flag = ((long)(0));
            this.pbtnDecimalPoint.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnDecimalPoint.ForeColor = System.Drawing.Color.White;
            this.pbtnDecimalPoint.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnDecimalPoint.HalfFaceWidth = 0;
            this.pbtnDecimalPoint.Image = ((System.Drawing.Image)(null));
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
            this.pbtnEight.Flag = ((long)(0));
            this.pbtnEight.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnEight.ForeColor = System.Drawing.Color.White;
            this.pbtnEight.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnEight.HalfFaceWidth = 0;
            this.pbtnEight.Image = ((System.Drawing.Image)(null));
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
            this.pbtnNine.Flag = ((long)(0));
            this.pbtnNine.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnNine.ForeColor = System.Drawing.Color.White;
            this.pbtnNine.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnNine.HalfFaceWidth = 0;
            this.pbtnNine.Image = ((System.Drawing.Image)(null));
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
            this.pbtnZeroZero.Flag = ((long)(0));
            this.pbtnZeroZero.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnZeroZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZeroZero.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnZeroZero.HalfFaceWidth = 0;
            this.pbtnZeroZero.Image = ((System.Drawing.Image)(null));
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
            this.pbtnSix.Flag = ((long)(0));
            this.pbtnSix.Font = new System.Drawing.Font("宋体", 24F);
            this.pbtnSix.ForeColor = System.Drawing.Color.White;
            this.pbtnSix.GradualAlign = PosBar.GradualMethod.LeftToRight;
            this.pbtnSix.HalfFaceWidth = 0;
            this.pbtnSix.Image = ((System.Drawing.Image)(null));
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
            // pnlCustomerPwd
            // 
            this.pnlCustomerPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlCustomerPwd.BackColor = System.Drawing.Color.FromArgb(0, 153, 204);
            this.pnlCustomerPwd.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlCustomerPwd.BorderBottom = 0F;
            this.pnlCustomerPwd.BorderColor = System.Drawing.Color.FromArgb(0, 122, 189);
            this.pnlCustomerPwd.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.pnlCustomerPwd.BorderLeft = 0F;
            this.pnlCustomerPwd.BorderRight = 0F;
            this.pnlCustomerPwd.BorderTop = 0F;
            this.pnlCustomerPwd.Controls.Add(this.cCustomerPwd);
            this.pnlCustomerPwd.ForeColor = System.Drawing.Color.FromArgb(53, 53, 53);
            this.pnlCustomerPwd.Image = ((System.Drawing.Image)(null));
            this.pnlCustomerPwd.IsInnerBorder = false;
            this.pnlCustomerPwd.Location = new System.Drawing.Point(0, 322);
            this.pnlCustomerPwd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCustomerPwd.Name = "pnlCustomerPwd";
            this.pnlCustomerPwd.ShowTextWith = PosBar.ShowTextWiths.None;
            this.pnlCustomerPwd.Size = new System.Drawing.Size(1024, 50);
            this.pnlCustomerPwd.TabIndex = 0;
            this.pnlCustomerPwd.TabStop = false;
            this.pnlCustomerPwd.Visible = false;
            // 
            // cCustomerPwd
            // 
            this.cCustomerPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cCustomerPwd.BackColor = System.Drawing.Color.FromArgb(0, 153, 204);
            this.cCustomerPwd.BorderBottom = 1F;
            this.cCustomerPwd.BorderColor = System.Drawing.Color.FromArgb(130, 201, 197);
            this.cCustomerPwd.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cCustomerPwd.BorderLeft = 1F;
            this.cCustomerPwd.BorderRight = 1F;
            this.cCustomerPwd.BorderTop = 1F;
            this.cCustomerPwd.Controls.Add(this.txtCustomerPwd);
            this.cCustomerPwd.Flag = ((long)(0));
            this.cCustomerPwd.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.cCustomerPwd.HalfFaceColor = null;
            this.cCustomerPwd.HalfFaceWidth = 0;
            this.cCustomerPwd.Image = ((System.Drawing.Image)(null));
            this.cCustomerPwd.IsInnerBorder = false;
            this.cCustomerPwd.Location = new System.Drawing.Point(142, 5);
            this.cCustomerPwd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cCustomerPwd.Name = "cCustomerPwd";
            this.cCustomerPwd.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cCustomerPwd.Radius = 2;
            this.cCustomerPwd.ShowTextWith = PosBar.ShowTextWiths.None;
            this.cCustomerPwd.Size = new System.Drawing.Size(737, 40);
            this.cCustomerPwd.TabIndex = 0;
            this.cCustomerPwd.TabStop = false;
            this.cCustomerPwd.Text = "会员密码";
            this.cCustomerPwd.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCustomerPwd
            // 
            this.txtCustomerPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomerPwd.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtCustomerPwd.Font = new System.Drawing.Font("宋体", 24F);
            this.txtCustomerPwd.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtCustomerPwd.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtCustomerPwd.Location = new System.Drawing.Point(125, 1);
            this.txtCustomerPwd.Name = "txtCustomerPwd";
            this.txtCustomerPwd.PasswordChar = '☺';
            this.txtCustomerPwd.Size = new System.Drawing.Size(611, 37);
            this.txtCustomerPwd.TabIndex = 0;
            this.txtCustomerPwd.Leave += new System.EventHandler(this.txtCustomerPwd_Leave);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 24F, System.Drawing.FontStyle.Bold);
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(453, 33);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(114, 33);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "收定金";
            // 
            // btnReturn
            // 
            this.btnReturn.BackColor = System.Drawing.Color.Transparent;
            this.btnReturn.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.btnReturn.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(59)))), ((int)(((byte)(66)))), ((int)(((byte)(76)))));
            this.btnReturn.ColorOn = System.Drawing.Color.Empty;
            this.btnReturn.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))), ((int)(((byte)(153)))));
            this.btnReturn.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.btnReturn.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.btnReturn.FadingSpeed = 0;
            this.btnReturn.Flag = ((long)(0));
            this.btnReturn.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnReturn.ForeColor = System.Drawing.Color.White;
            this.btnReturn.Image = global::PosTouch.Properties.Resources.goback;
            this.btnReturn.Location = new System.Drawing.Point(0, 0);
            this.btnReturn.MaxImageSize = new System.Drawing.Point(31, 26);
            this.btnReturn.MenuPos = new System.Drawing.Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = PosBar.ShowBase.Black;
            this.btnReturn.Size = new System.Drawing.Size(122, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.btnReturn.Click += new System.EventHandler(this.imgbtnReturn_Click);
            // 
            // frmCashierDepositBaking
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(btnPaymenPanelClose);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnReturn);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 13.5F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmCashierDepositBaking";
            this.Text = "收款";
            this.Activated += new System.EventHandler(this.frmCashierDeposit_Activated);
            this.Deactivate += new System.EventHandler(this.frmCashierDeposit_Deactivate);
            this.Load += new System.EventHandler(this.frmCashierDeposit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCashierDeposit_KeyDown);
            this.pnlBody.ResumeLayout(false);
            this.pnlDiscountContainer.ResumeLayout(false);
            this.pnlCoupon.ResumeLayout(false);
            this.pnlDiscount.ResumeLayout(false);
            this.pblDiscount.ResumeLayout(false);
            this.pblDiscount.PerformLayout();
            this.pnlCouponCode.ResumeLayout(false);
            this.pnlCouponCode.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.cTotalAmount.ResumeLayout(false);
            this.cTotalAmount.PerformLayout();
            this.pnlPaymentContainer.ResumeLayout(false);
            this.cPayment1.ResumeLayout(false);
            this.cPayment1.PerformLayout();
            this.cDepositAmount.ResumeLayout(false);
            this.cDepositAmount.PerformLayout();
            this.cKeepChange.ResumeLayout(false);
            this.cPayment2.ResumeLayout(false);
            this.cPayment2.PerformLayout();
            this.pnlKeyboard.ResumeLayout(false);
            this.pnlKeys.ResumeLayout(false);
            this.pnlCustomerPwd.ResumeLayout(false);
            this.cCustomerPwd.ResumeLayout(false);
            this.cCustomerPwd.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
