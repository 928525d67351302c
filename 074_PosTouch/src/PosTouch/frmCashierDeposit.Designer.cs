namespace PosTouch
{
    public partial class frmCashierDeposit : BaseForm
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pbtnShowCoupon = new PosBar.PushButton();
            this.pnlBody = new System.Windows.Forms.Panel();
            this.pMore = new PosBar.PanelX();
            this.pnlDiscountContainer = new PosBar.PanelX();
            this.pbtnCoupon = new PosBar.PushButton();
            this.pnlCoupon = new PosBar.PanelX();
            this.pbtnCouponOK = new PosBar.PushButton();
            this.rCoupon = new PosBar.Repeater();
            this.pnlCouponCode = new PosBar.PanelX();
            this.txtCouponCode = new PosBar.WatermakTextBox();
            this.pnlContent = new PosBar.PanelX();
            this.pbtnPaymentType = new PosBar.PushButton();
            this.pnlPaymentContainer = new PosBar.PanelX();
            this.pnlPayment = new PosBar.PanelX();
            this.cPayment1 = new PosBar.Container();
            this.txtPayment1 = new System.Windows.Forms.TextBox();
            this.cTotalAmount = new PosBar.Container();
            this.lblPassProductMoney = new System.Windows.Forms.Label();
            this.txtTotalAmount = new System.Windows.Forms.TextBox();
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
            global::PosBar.PushButton pbtnMoreDiscoutn = new global::PosBar.PushButton();
            global::PosBar.PushButton pbtnClosePayType = new global::PosBar.PushButton();
            this.pnlBody.SuspendLayout();
            this.pnlDiscountContainer.SuspendLayout();
            this.pnlCoupon.SuspendLayout();
            this.pnlCouponCode.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.pnlPaymentContainer.SuspendLayout();
            this.cPayment1.SuspendLayout();
            this.cTotalAmount.SuspendLayout();
            this.cKeepChange.SuspendLayout();
            this.cPayment2.SuspendLayout();
            this.pnlKeyboard.SuspendLayout();
            this.pnlKeys.SuspendLayout();
            this.pnlCustomerPwd.SuspendLayout();
            this.cCustomerPwd.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbtnMoreDiscoutn
            // 
            pbtnMoreDiscoutn.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnMoreDiscoutn.CheckText = null;
            pbtnMoreDiscoutn.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnMoreDiscoutn.Flag = 0L;
            pbtnMoreDiscoutn.ForeColor = System.Drawing.Color.White;
            pbtnMoreDiscoutn.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            pbtnMoreDiscoutn.GradualAlign = PosBar.GradualMethod.TopToBottom;
            pbtnMoreDiscoutn.Gradualed = false;
            pbtnMoreDiscoutn.HalfFaceWidth = 0;
            pbtnMoreDiscoutn.HeadLined = false;
            pbtnMoreDiscoutn.Image = null;
            pbtnMoreDiscoutn.IsEnableColor = true;
            pbtnMoreDiscoutn.KeepMessage = null;
            pbtnMoreDiscoutn.Location = new System.Drawing.Point(661, 317);
            pbtnMoreDiscoutn.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnMoreDiscoutn.Name = "btnMore";
            pbtnMoreDiscoutn.OverColor = null;
            pbtnMoreDiscoutn.Radius = 2;
            pbtnMoreDiscoutn.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnMoreDiscoutn.Size = new System.Drawing.Size(79, 28);
            pbtnMoreDiscoutn.TabIndex = 8;
            pbtnMoreDiscoutn.TabStop = false;
            pbtnMoreDiscoutn.Tag = "70";
            pbtnMoreDiscoutn.Text = "更多支付";
            pbtnMoreDiscoutn.Click += new System.EventHandler(this.btnMore_Click);
            // 
            // pbtnClosePayType
            // 
            pbtnClosePayType.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            pbtnClosePayType.CheckText = null;
            pbtnClosePayType.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnClosePayType.Flag = 0L;
            pbtnClosePayType.ForeColor = System.Drawing.Color.White;
            pbtnClosePayType.GeneralColor = System.Drawing.Color.FromArgb(115, 183, 184);
            pbtnClosePayType.GradualAlign = PosBar.GradualMethod.TopToBottom;
            pbtnClosePayType.Gradualed = false;
            pbtnClosePayType.HalfFaceWidth = 0;
            pbtnClosePayType.HeadLined = false;
            pbtnClosePayType.Image = null;
            pbtnClosePayType.IsEnableColor = true;
            pbtnClosePayType.KeepMessage = null;
            pbtnClosePayType.Location = new System.Drawing.Point(903, 67);
            pbtnClosePayType.MaxImageSize = new System.Drawing.Point(0, 0);
            pbtnClosePayType.Name = "btnPaymenPanelClose";
            pbtnClosePayType.OverColor = null;
            pbtnClosePayType.Radius = 2;
            pbtnClosePayType.SecondGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            pbtnClosePayType.Size = new System.Drawing.Size(119, 40);
            pbtnClosePayType.TabIndex = 7;
            pbtnClosePayType.TabStop = false;
            pbtnClosePayType.Tag = "70";
            pbtnClosePayType.Text = "收起";
            pbtnClosePayType.Visible = false;
            pbtnClosePayType.Click += new System.EventHandler(this.btnPaymenPanelClose_Click);
            // 
            // pbtnShowCoupon
            // 
            this.pbtnShowCoupon.BorderColor = System.Drawing.Color.FromArgb(220, 218, 217);
            this.pbtnShowCoupon.CheckText = null;
            this.pbtnShowCoupon.FirstGradualColor = System.Drawing.Color.White;
            this.pbtnShowCoupon.Flag = 0L;
            this.pbtnShowCoupon.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnShowCoupon.ForeColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnShowCoupon.GeneralColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnShowCoupon.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnShowCoupon.HalfFaceWidth = 0;
            this.pbtnShowCoupon.HeadLined = false;
            this.pbtnShowCoupon.Image = null;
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
            this.pbtnShowCoupon.Text = "优惠券";
            this.pbtnShowCoupon.TextDirection = PosBar.TextDirections.TopToBottom;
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
            this.pMore.Image = null;
            this.pMore.IsInnerBorder = false;
            this.pMore.Location = new System.Drawing.Point(374, 6);
            this.pMore.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pMore.Name = "pMore";
            this.pMore.ShowTextWith = 0;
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
            this.pnlDiscountContainer.Controls.Add(this.pbtnCoupon);
            this.pnlDiscountContainer.Controls.Add(this.pnlCoupon);
            this.pnlDiscountContainer.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlDiscountContainer.ForeColor = System.Drawing.Color.FromArgb(107, 107, 107);
            this.pnlDiscountContainer.Image = null;
            this.pnlDiscountContainer.IsInnerBorder = false;
            this.pnlDiscountContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlDiscountContainer.Name = "pnlDiscountContainer";
            this.pnlDiscountContainer.ShowTextWith = 0;
            this.pnlDiscountContainer.Size = new System.Drawing.Size(304, 375);
            this.pnlDiscountContainer.TabIndex = 4;
            this.pnlDiscountContainer.TabStop = false;
            this.pnlDiscountContainer.Visible = false;
            // 
            // pbtnCoupon
            // 
            this.pbtnCoupon.BackColor = System.Drawing.Color.White;
            this.pbtnCoupon.BorderColor = System.Drawing.Color.DarkGray;
            this.pbtnCoupon.Bordered = false;
            this.pbtnCoupon.CheckText = null;
            this.pbtnCoupon.FirstGradualColor = System.Drawing.Color.FromArgb(213, 236, 242);
            this.pbtnCoupon.Flag = 0L;
            this.pbtnCoupon.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCoupon.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.pbtnCoupon.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnCoupon.Size = new System.Drawing.Size(306, 58);
            this.pbtnCoupon.TabIndex = 0;
            this.pbtnCoupon.TabStop = false;
            this.pbtnCoupon.Text = "优惠券";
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
            this.pnlCoupon.Controls.Add(this.pbtnCouponOK);
            this.pnlCoupon.Controls.Add(this.rCoupon);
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
            // 
            // pbtnCouponOK
            // 
            this.pbtnCouponOK.BorderColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnCouponOK.CheckText = null;
            this.pbtnCouponOK.FirstGradualColor = System.Drawing.Color.FromArgb(156, 207, 112);
            this.pbtnCouponOK.Flag = 0L;
            this.pbtnCouponOK.ForeColor = System.Drawing.Color.White;
            this.pbtnCouponOK.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnCouponOK.HalfFaceWidth = 0;
            this.pbtnCouponOK.HeadLineColor = System.Drawing.Color.FromArgb(218, 143, 148);
            this.pbtnCouponOK.HeadLined = false;
            this.pbtnCouponOK.Image = null;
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
            this.rCoupon.Image = null;
            this.rCoupon.IsInnerBorder = false;
            this.rCoupon.Location = new System.Drawing.Point(6, 70);
            this.rCoupon.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rCoupon.Name = "rCoupon";
            this.rCoupon.PageSize = 5;
            this.rCoupon.ShowTextWith = 0;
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
            this.txtCouponCode.Flag = 0L;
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
            this.pnlContent.Controls.Add(pbtnMoreDiscoutn);
            this.pnlContent.Controls.Add(this.pbtnPaymentType);
            this.pnlContent.Controls.Add(this.pnlPaymentContainer);
            this.pnlContent.Controls.Add(this.cPayment1);
            this.pnlContent.Controls.Add(this.cTotalAmount);
            this.pnlContent.Controls.Add(this.cKeepChange);
            this.pnlContent.Controls.Add(this.cPayment2);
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
            // pbtnPaymentType
            // 
            this.pbtnPaymentType.CheckText = " ";
            this.pbtnPaymentType.FirstGradualColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.pbtnPaymentType.Flag = 0L;
            this.pbtnPaymentType.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnPaymentType.ForeColor = System.Drawing.Color.White;
            this.pbtnPaymentType.GeneralColor = System.Drawing.Color.FromArgb(166, 158, 135);
            this.pbtnPaymentType.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnPaymentType.Gradualed = false;
            this.pbtnPaymentType.HalfFaceWidth = 0;
            this.pbtnPaymentType.HeadLined = false;
            this.pbtnPaymentType.Image = null;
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
            // cPayment1
            // 
            this.cPayment1.BorderBottom = 1F;
            this.cPayment1.BorderColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.cPayment1.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cPayment1.BorderLeft = 1F;
            this.cPayment1.BorderRight = 1F;
            this.cPayment1.BorderTop = 1F;
            this.cPayment1.Controls.Add(this.txtPayment1);
            this.cPayment1.Flag = 0L;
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
            this.txtPayment1.Size = new System.Drawing.Size(426, 31);
            this.txtPayment1.TabIndex = 0;
            this.txtPayment1.Text = "0";
            this.txtPayment1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtPayment1.TextChanged += new System.EventHandler(this.txtPayment1_TextChanged);
            this.txtPayment1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPayment1_KeyPress);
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
            this.cTotalAmount.Flag = 0L;
            this.cTotalAmount.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cTotalAmount.ForeColor = System.Drawing.Color.White;
            this.cTotalAmount.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(115, 183, 184));
            this.cTotalAmount.HalfFaceWidth = 106;
            this.cTotalAmount.Image = null;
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
            this.txtTotalAmount.Enabled = false;
            this.txtTotalAmount.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.txtTotalAmount.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtTotalAmount.Location = new System.Drawing.Point(138, 31);
            this.txtTotalAmount.MaxLength = 8;
            this.txtTotalAmount.Name = "txtTotalAmount";
            this.txtTotalAmount.Size = new System.Drawing.Size(426, 31);
            this.txtTotalAmount.TabIndex = 2;
            this.txtTotalAmount.Tag = "1356752337446494220";
            this.txtTotalAmount.Text = "0";
            this.txtTotalAmount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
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
            this.cKeepChange.Flag = 0L;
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
            // cPayment2
            // 
            this.cPayment2.BorderBottom = 1F;
            this.cPayment2.BorderColor = System.Drawing.Color.FromArgb(203, 99, 110);
            this.cPayment2.BorderColor2 = System.Drawing.Color.FromArgb(39, 167, 212);
            this.cPayment2.BorderLeft = 1F;
            this.cPayment2.BorderRight = 1F;
            this.cPayment2.BorderTop = 1F;
            this.cPayment2.Controls.Add(this.txtPayment2);
            this.cPayment2.Flag = 0L;
            this.cPayment2.Font = new System.Drawing.Font("宋体", 26F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.cPayment2.ForeColor = System.Drawing.Color.White;
            this.cPayment2.HalfFaceColor = new System.Nullable<System.Drawing.Color>(System.Drawing.Color.FromArgb(203, 99, 110));
            this.cPayment2.HalfFaceWidth = 106;
            this.cPayment2.Image = null;
            this.cPayment2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cPayment2.ImageOffset = 10;
            this.cPayment2.IsInnerBorder = false;
            this.cPayment2.Location = new System.Drawing.Point(294, 108);
            this.cPayment2.MaxImageSize = new System.Drawing.Point(20, 27);
            this.cPayment2.Name = "cPayment2";
            this.cPayment2.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cPayment2.Radius = 2;
            this.cPayment2.ShowTextWith = 0;
            this.cPayment2.Size = new System.Drawing.Size(285, 95);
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
            this.txtPayment2.Location = new System.Drawing.Point(138, 30);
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
            this.pbtnSure.Flag = 0L;
            this.pbtnSure.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSure.ForeColor = System.Drawing.Color.White;
            this.pbtnSure.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnComplete.Flag = 0L;
            this.pbtnComplete.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnComplete.ForeColor = System.Drawing.Color.White;
            this.pbtnComplete.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            // 
            // pbtnOne
            // 
            this.pbtnOne.Bordered = false;
            this.pbtnOne.CheckText = null;
            this.pbtnOne.FirstGradualColor = System.Drawing.Color.FromArgb(115, 183, 184);
            this.pbtnOne.Flag = 0L;
            this.pbtnOne.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnOne.ForeColor = System.Drawing.Color.White;
            this.pbtnOne.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnTwo.Flag = 0L;
            this.pbtnTwo.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTwo.ForeColor = System.Drawing.Color.White;
            this.pbtnTwo.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnBackspace.Flag = 0L;
            this.pbtnBackspace.ForeColor = System.Drawing.Color.White;
            this.pbtnBackspace.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnFour.Flag = 0L;
            this.pbtnFour.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFour.ForeColor = System.Drawing.Color.White;
            this.pbtnFour.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnThreeHundred.Flag = 0L;
            this.pbtnThreeHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnThreeHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnThreeHundred.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnFive.Flag = 0L;
            this.pbtnFive.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFive.ForeColor = System.Drawing.Color.White;
            this.pbtnFive.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnTwoHundred.Flag = 0L;
            this.pbtnTwoHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnTwoHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnTwoHundred.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnSeven.Flag = 0L;
            this.pbtnSeven.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSeven.ForeColor = System.Drawing.Color.White;
            this.pbtnSeven.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnHundred.Flag = 0L;
            this.pbtnHundred.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnHundred.ForeColor = System.Drawing.Color.White;
            this.pbtnHundred.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnThree.Flag = 0L;
            this.pbtnThree.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnThree.ForeColor = System.Drawing.Color.White;
            this.pbtnThree.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnFifty.Flag = 0L;
            this.pbtnFifty.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnFifty.ForeColor = System.Drawing.Color.White;
            this.pbtnFifty.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnZero.Flag = 0L;
            this.pbtnZero.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZero.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnDecimalPoint.Flag = 0L;
            this.pbtnDecimalPoint.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnDecimalPoint.ForeColor = System.Drawing.Color.White;
            this.pbtnDecimalPoint.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnEight.Flag = 0L;
            this.pbtnEight.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnEight.ForeColor = System.Drawing.Color.White;
            this.pbtnEight.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnNine.Flag = 0L;
            this.pbtnNine.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnNine.ForeColor = System.Drawing.Color.White;
            this.pbtnNine.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnZeroZero.Flag = 0L;
            this.pbtnZeroZero.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnZeroZero.ForeColor = System.Drawing.Color.White;
            this.pbtnZeroZero.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pbtnSix.Flag = 0L;
            this.pbtnSix.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSix.ForeColor = System.Drawing.Color.White;
            this.pbtnSix.GradualAlign = PosBar.GradualMethod.TopToBottom;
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
            this.pnlCustomerPwd.Image = null;
            this.pnlCustomerPwd.IsInnerBorder = false;
            this.pnlCustomerPwd.Location = new System.Drawing.Point(0, 322);
            this.pnlCustomerPwd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlCustomerPwd.Name = "pnlCustomerPwd";
            this.pnlCustomerPwd.ShowTextWith = 0;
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
            this.cCustomerPwd.Flag = 0L;
            this.cCustomerPwd.ForeColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.cCustomerPwd.HalfFaceColor = null;
            this.cCustomerPwd.HalfFaceWidth = 0;
            this.cCustomerPwd.Image = null;
            this.cCustomerPwd.IsInnerBorder = false;
            this.cCustomerPwd.Location = new System.Drawing.Point(142, 5);
            this.cCustomerPwd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.cCustomerPwd.Name = "cCustomerPwd";
            this.cCustomerPwd.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.cCustomerPwd.Radius = 2;
            this.cCustomerPwd.ShowTextWith = 0;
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
            this.txtCustomerPwd.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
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
            this.lblTitle.Font = new System.Drawing.Font("宋体", 32F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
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
            this.btnReturn.Flag = 0L;
            this.btnReturn.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnReturn.ForeColor = System.Drawing.Color.White;
            this.btnReturn.Image = global::PosTouch.Properties.Resources.goback;
            this.btnReturn.Location = new System.Drawing.Point(0, 0);
            this.btnReturn.MaxImageSize = new System.Drawing.Point(31, 26);
            this.btnReturn.MenuPos = new System.Drawing.Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = PosBar.ShowBase.Always;
            this.btnReturn.Size = new System.Drawing.Size(122, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.btnReturn.Click += new System.EventHandler(this.imgbtnReturn_Click);
            // 
            // frmCashierDeposit
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 203);
            this.ClientSize = new System.Drawing.Size(1024, 768);
            this.Controls.Add(pbtnClosePayType);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnReturn);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("宋体", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "frmCashierDeposit";
            this.Text = "收款";
            this.Activated += new System.EventHandler(this.frmCashierDeposit_Activated);
            this.Deactivate += new System.EventHandler(this.frmCashierDeposit_Deactivate);
            this.Load += new System.EventHandler(this.frmCashierDeposit_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmCashierDeposit_KeyDown);
            this.pnlBody.ResumeLayout(false);
            this.pnlDiscountContainer.ResumeLayout(false);
            this.pnlCoupon.ResumeLayout(false);
            this.pnlCouponCode.ResumeLayout(false);
            this.pnlCouponCode.PerformLayout();
            this.pnlContent.ResumeLayout(false);
            this.pnlPaymentContainer.ResumeLayout(false);
            this.cPayment1.ResumeLayout(false);
            this.cPayment1.PerformLayout();
            this.cTotalAmount.ResumeLayout(false);
            this.cTotalAmount.PerformLayout();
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
