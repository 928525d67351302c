using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PosBar;
using PosTouch.Properties;

namespace PosTouch.CY
{
    public partial class frmAddInventory : BaseForm
    {

        // Methods
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTitle = new Label();
            this.btnReturn = new GoBackButton();
            this.pnlContent = new PanelX();
            this.cBarcode = new PosBar.Container();
            this.txtBarcode = new WatermakTextBox();
            this.pbtnScanMode = new PushButton();
            this.pbtnNotBarcode = new PushButton();
            this.pnlOrder = new PanelX();
            this.pbtnClear = new PushButton();
            this.pnlGiftQuantity = new PanelX();
            this.lblGiftQuantity = new Label();
            this.pnlQuantity = new PanelX();
            this.button2 = new Button();
            this.lblQuantity = new Label();
            this.pnlType = new PanelX();
            this.button1 = new Button();
            this.lblType = new Label();
            this.pnlTicketPage = new PanelX();
            this.pbtnTakingPrev = new PushButton();
            this.pnlOrderTitle = new PanelX();
            this.lblQuantitys = new Label();
            this.pbtnTakingNext = new PushButton();
            this.rTaking = new Repeater();
            this.pnlSubmit = new PanelX();
            this.riCategoryPrev = new RepeaterItem();
            this.riCategoryNext = new RepeaterItem();
            this.rCategory = new Repeater();
            this.pbtnProductPage = new PanelX();
            this.btnProductPrev = new PushButton();
            this.rProductList = new Repeater();
            this.btnProductNext = new PushButton();
            this.lblSellPrice = new Label();
            this.lblBuyPrice = new Label();
            this.lblTotalQty = new Label();
            this.timer = new Timer(this.components);
            this.lnklblTips = new LinkLabel();
            this.pbtnBarcodePrint = new PushButton();
            this.pnlContent.SuspendLayout();
            this.cBarcode.SuspendLayout();
            this.pnlOrder.SuspendLayout();
            this.pnlGiftQuantity.SuspendLayout();
            this.pnlQuantity.SuspendLayout();
            this.pnlType.SuspendLayout();
            this.pnlOrderTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("宋体", 32F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.lblTitle.ForeColor = Color.White;
            this.lblTitle.Location = new Point(0x1be, 30);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(147, 0x21);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "商品进货";
            // 
            // btnReturn
            // 
            this.btnReturn.BackColor = Color.Transparent;
            this.btnReturn.ColorBase = Color.FromArgb(0xba, 0xd1, 240);
            this.btnReturn.ColorBaseStroke = Color.FromArgb(100, 0x3b, 0x42, 0x4c);
            this.btnReturn.ColorOn = Color.FromArgb(0xba, 0xd1, 240);
            this.btnReturn.ColorOnStroke = Color.FromArgb(100, 0x3b, 0x42, 0x4c);
            this.btnReturn.ColorPress = Color.FromArgb(0xff, 0x80, 0);
            this.btnReturn.ColorPressStroke = Color.FromArgb(0x80, 0x40, 0);
            this.btnReturn.FadingSpeed = 0;
            this.btnReturn.Flag = 0L;
            this.btnReturn.Font = new Font("黑体", 10F, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.btnReturn.ForeColor = Color.White;
            this.btnReturn.Image = Resources.goback;
            this.btnReturn.Location = new Point(0, 0);
            this.btnReturn.MaxImageSize = new Point(0x1f, 0x1a);
            this.btnReturn.MenuPos = new Point(0, 0);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.ShowBase = ShowBase.B1;
            this.btnReturn.Size = new Size(0x7a, 100);
            this.btnReturn.TabIndex = 0;
            this.btnReturn.TabStop = false;
            this.btnReturn.Title = "";
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlContent.BackColor = Color.White;
            this.pnlContent.BackgroundImage = Resources.winbg;
            this.pnlContent.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlContent.BaseColor = SystemColors.Control;
            this.pnlContent.BorderBottom = 0f;
            this.pnlContent.BorderColor = Color.White;
            this.pnlContent.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlContent.BorderLeft = 0f;
            this.pnlContent.BorderRight = 0f;
            this.pnlContent.BorderTop = 0f;
            this.pnlContent.Controls.Add(this.cBarcode);
            this.pnlContent.Controls.Add(this.pbtnNotBarcode);
            this.pnlContent.Controls.Add(this.pnlOrder);
            this.pnlContent.Controls.Add(this.riCategoryPrev);
            this.pnlContent.Controls.Add(this.riCategoryNext);
            this.pnlContent.Controls.Add(this.rCategory);
            this.pnlContent.Controls.Add(this.pbtnProductPage);
            this.pnlContent.Controls.Add(this.btnProductPrev);
            this.pnlContent.Controls.Add(this.rProductList);
            this.pnlContent.Controls.Add(this.btnProductNext);
            this.pnlContent.Font = new Font("宋体", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new Point(0, 100);
            this.pnlContent.MaxImageSize = new Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = 0;
            this.pnlContent.Size = new Size(0x400, 0x29c);
            this.pnlContent.TabIndex = 0;
            this.pnlContent.TabStop = false;
            // 
            // cBarcode
            // 
            this.cBarcode.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cBarcode.BorderBottom = 1f;
            this.cBarcode.BorderColor = Color.FromArgb(0, 0x9a, 0xcd);
            this.cBarcode.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.cBarcode.BorderLeft = 1f;
            this.cBarcode.BorderRight = 1f;
            this.cBarcode.BorderTop = 1f;
            this.cBarcode.Controls.Add(this.txtBarcode);
            this.cBarcode.Controls.Add(this.pbtnScanMode);
            this.cBarcode.Flag = 0L;
            this.cBarcode.Font = new Font("宋体", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.cBarcode.ForeColor = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.cBarcode.HalfFaceColor = null;
            this.cBarcode.HalfFaceWidth = 0;
            this.cBarcode.Image = null;
            this.cBarcode.IsInnerBorder = false;
            this.cBarcode.Location = new Point(0x126, 0x265);
            this.cBarcode.MaxImageSize = new Point(0, 0);
            this.cBarcode.Name = "cBarcode";
            this.cBarcode.Padding = new Padding(0, 0, 5, 0);
            this.cBarcode.Radius = 2;
            this.cBarcode.ShowTextWith = 0;
            this.cBarcode.Size = new Size(330, 40);
            this.cBarcode.TabIndex = 1;
            this.cBarcode.TabStop = false;
            this.cBarcode.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // txtBarcode
            // 
            this.txtBarcode.BorderStyle = BorderStyle.None;
            this.txtBarcode.DisablePaste = false;
            this.txtBarcode.Flag = 0L;
            this.txtBarcode.Font = new Font("宋体", 24F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.txtBarcode.Location = new Point(3, 6);
            this.txtBarcode.Name = "txtBarcode";
            this.txtBarcode.Size = new Size(220, 0x1c);
            this.txtBarcode.TabIndex = 0;
            this.txtBarcode.WaterText = "条码/拼音码/编号";
            this.txtBarcode.KeyPress += new KeyPressEventHandler(this.txtBarcode_KeyPress);
            // 
            // pbtnScanMode
            // 
            this.pbtnScanMode.Bordered = false;
            this.pbtnScanMode.CheckText = null;
            this.pbtnScanMode.FirstGradualColor = Color.FromArgb(0xff, 0x55, 0x55);
            this.pbtnScanMode.Flag = 0L;
            this.pbtnScanMode.ForeColor = Color.White;
            this.pbtnScanMode.GeneralColor = Color.FromArgb(0xa6, 0x9f, 0x87);
            this.pbtnScanMode.GradualAlign = GradualMethod.Vertical;
            this.pbtnScanMode.Gradualed = false;
            this.pbtnScanMode.HalfFaceWidth = 0;
            this.pbtnScanMode.HeadLined = false;
            this.pbtnScanMode.Image = null;
            this.pbtnScanMode.IsEnableColor = true;
            this.pbtnScanMode.KeepMessage = null;
            this.pbtnScanMode.Location = new Point(0xe9, 6);
            this.pbtnScanMode.MaxImageSize = new Point(0, 0);
            this.pbtnScanMode.Name = "pbtnScanMode";
            this.pbtnScanMode.OverColor = null;
            this.pbtnScanMode.Radius = 0;
            this.pbtnScanMode.SecondGradualColor = Color.FromArgb(0xff, 0x55, 0x55);
            this.pbtnScanMode.Size = new Size(90, 0x1d);
            this.pbtnScanMode.TabIndex = 0;
            this.pbtnScanMode.TabStop = false;
            this.pbtnScanMode.Text = "扫码模式";
            this.pbtnScanMode.Click += new System.EventHandler(this.pbtnScanMode_Click);
            // 
            // pbtnNotBarcode
            // 
            this.pbtnNotBarcode.CheckText = null;
            this.pbtnNotBarcode.FirstGradualColor = Color.FromArgb(0, 0x99, 0xcb);
            this.pbtnNotBarcode.Flag = 0L;
            this.pbtnNotBarcode.GradualAlign = GradualMethod.Vertical;
            this.pbtnNotBarcode.HalfFaceWidth = 0;
            this.pbtnNotBarcode.Image = null;
            this.pbtnNotBarcode.IsEnableColor = true;
            this.pbtnNotBarcode.KeepMessage = null;
            this.pbtnNotBarcode.Location = new Point(0, 0);
            this.pbtnNotBarcode.MaxImageSize = new Point(0, 0);
            this.pbtnNotBarcode.Name = "pbtnNotBarcode";
            this.pbtnNotBarcode.OverColor = null;
            this.pbtnNotBarcode.SecondGradualColor = Color.FromArgb(0, 0x99, 0xcb);
            this.pbtnNotBarcode.Size = new Size(0, 0);
            this.pbtnNotBarcode.TabIndex = 0;
            this.pbtnNotBarcode.TabStop = false;
            // 
            // pnlOrder
            // 
            this.pnlOrder.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.pnlOrder.BackColor = Color.White;
            this.pnlOrder.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlOrder.BaseColor = SystemColors.Control;
            this.pnlOrder.BorderBottom = 0f;
            this.pnlOrder.BorderColor = Color.DarkGray;
            this.pnlOrder.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlOrder.BorderLeft = 0f;
            this.pnlOrder.BorderRight = 0f;
            this.pnlOrder.BorderTop = 0f;
            this.pnlOrder.Controls.Add(this.pbtnClear);
            this.pnlOrder.Controls.Add(this.pnlGiftQuantity);
            this.pnlOrder.Controls.Add(this.pnlQuantity);
            this.pnlOrder.Controls.Add(this.pnlType);
            this.pnlOrder.Controls.Add(this.pnlTicketPage);
            this.pnlOrder.Controls.Add(this.pbtnTakingPrev);
            this.pnlOrder.Controls.Add(this.pnlOrderTitle);
            this.pnlOrder.Controls.Add(this.pbtnTakingNext);
            this.pnlOrder.Controls.Add(this.rTaking);
            this.pnlOrder.Controls.Add(this.pnlSubmit);
            this.pnlOrder.Image = null;
            this.pnlOrder.IsInnerBorder = false;
            this.pnlOrder.Location = new Point(0, 0);
            this.pnlOrder.MaxImageSize = new Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.ShowTextWith = 0;
            this.pnlOrder.Size = new Size(0x11b, 0x29c);
            this.pnlOrder.TabIndex = 0;
            this.pnlOrder.TabStop = false;
            // 
            // pbtnClear
            // 
            this.pbtnClear.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pbtnClear.BackColor = Color.White;
            this.pbtnClear.BorderColor = Color.FromArgb(0xa6, 0x9f, 0x87);
            this.pbtnClear.CheckText = null;
            this.pbtnClear.FirstGradualColor = Color.FromArgb(0xa6, 0x9f, 0x87);
            this.pbtnClear.Flag = 0L;
            this.pbtnClear.Font = new Font("宋体", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pbtnClear.ForeColor = Color.White;
            this.pbtnClear.GradualAlign = GradualMethod.Vertical;
            this.pbtnClear.HalfFaceWidth = 0;
            this.pbtnClear.HeadLined = false;
            this.pbtnClear.Image = null;
            this.pbtnClear.IsEnableColor = true;
            this.pbtnClear.KeepMessage = null;
            this.pbtnClear.Location = new Point(0xcd, 0x21b);
            this.pbtnClear.MaxImageSize = new Point(0, 0);
            this.pbtnClear.Name = "pbtnClear";
            this.pbtnClear.OverColor = null;
            this.pbtnClear.SecondGradualColor = Color.FromArgb(0xa6, 0x9f, 0x87);
            this.pbtnClear.Size = new Size(0x44, 40);
            this.pbtnClear.TabIndex = 6;
            this.pbtnClear.TabStop = false;
            this.pbtnClear.Text = "清空";
            this.pbtnClear.Visible = false;
            this.pbtnClear.Click += new System.EventHandler(this.pbtnClear_Click);
            // 
            // pnlGiftQuantity
            // 
            this.pnlGiftQuantity.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pnlGiftQuantity.BackColor = Color.FromArgb(0xf2, 0xf1, 0xed);
            this.pnlGiftQuantity.BaseColor = SystemColors.Control;
            this.pnlGiftQuantity.BorderBottom = 0f;
            this.pnlGiftQuantity.BorderColor = Color.DarkGray;
            this.pnlGiftQuantity.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlGiftQuantity.BorderLeft = 0f;
            this.pnlGiftQuantity.BorderRight = 0f;
            this.pnlGiftQuantity.BorderTop = 0f;
            this.pnlGiftQuantity.Controls.Add(this.lblGiftQuantity);
            this.pnlGiftQuantity.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pnlGiftQuantity.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            this.pnlGiftQuantity.Image = null;
            this.pnlGiftQuantity.IsInnerBorder = false;
            this.pnlGiftQuantity.Location = new Point(140, 0x260);
            this.pnlGiftQuantity.MaxImageSize = new Point(0, 0);
            this.pnlGiftQuantity.Name = "pnlGiftQuantity";
            this.pnlGiftQuantity.Padding = new Padding(0x2d, 20, 10, 10);
            this.pnlGiftQuantity.ShowTextWith = 0;
            this.pnlGiftQuantity.Size = new Size(70, 60);
            this.pnlGiftQuantity.TabIndex = 5;
            this.pnlGiftQuantity.TabStop = false;
            this.pnlGiftQuantity.Text = "赠送量";
            this.pnlGiftQuantity.TextAlign = ContentAlignment.BottomCenter;
            // 
            // lblGiftQuantity
            // 
            this.lblGiftQuantity.AutoEllipsis = true;
            this.lblGiftQuantity.Font = new Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblGiftQuantity.ForeColor = Color.Black;
            this.lblGiftQuantity.Location = new Point(-1, 14);
            this.lblGiftQuantity.Name = "lblGiftQuantity";
            this.lblGiftQuantity.Size = new Size(0x47, 0x13);
            this.lblGiftQuantity.TabIndex = 1;
            this.lblGiftQuantity.Text = "0";
            this.lblGiftQuantity.TextAlign = ContentAlignment.TopCenter;
            // 
            // pnlQuantity
            // 
            this.pnlQuantity.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pnlQuantity.BackColor = Color.FromArgb(0xf2, 0xf1, 0xed);
            this.pnlQuantity.BaseColor = SystemColors.Control;
            this.pnlQuantity.BorderBottom = 0f;
            this.pnlQuantity.BorderColor = Color.DarkGray;
            this.pnlQuantity.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlQuantity.BorderLeft = 0f;
            this.pnlQuantity.BorderRight = 0f;
            this.pnlQuantity.BorderTop = 0f;
            this.pnlQuantity.Controls.Add(this.button2);
            this.pnlQuantity.Controls.Add(this.lblQuantity);
            this.pnlQuantity.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pnlQuantity.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            this.pnlQuantity.Image = null;
            this.pnlQuantity.IsInnerBorder = false;
            this.pnlQuantity.Location = new Point(70, 0x260);
            this.pnlQuantity.MaxImageSize = new Point(0, 0);
            this.pnlQuantity.Name = "pnlQuantity";
            this.pnlQuantity.Padding = new Padding(0x2d, 20, 10, 10);
            this.pnlQuantity.ShowTextWith = 0;
            this.pnlQuantity.Size = new Size(70, 60);
            this.pnlQuantity.TabIndex = 4;
            this.pnlQuantity.TabStop = false;
            this.pnlQuantity.Text = "进货量";
            this.pnlQuantity.TextAlign = ContentAlignment.BottomCenter;
            // 
            // button2
            // 
            this.button2.BackColor = Color.DarkGray;
            this.button2.FlatStyle = FlatStyle.Flat;
            this.button2.Location = new Point(0x45, 20);
            this.button2.Name = "button2";
            this.button2.Size = new Size(1, 20);
            this.button2.TabIndex = 2;
            this.button2.UseVisualStyleBackColor = false;
            // 
            // lblQuantity
            // 
            this.lblQuantity.AutoEllipsis = true;
            this.lblQuantity.Font = new Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblQuantity.ForeColor = Color.Black;
            this.lblQuantity.Location = new Point(-1, 14);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new Size(0x47, 0x13);
            this.lblQuantity.TabIndex = 1;
            this.lblQuantity.Text = "0";
            this.lblQuantity.TextAlign = ContentAlignment.TopCenter;
            // 
            // pnlType
            // 
            this.pnlType.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.pnlType.BackColor = Color.FromArgb(0xf2, 0xf1, 0xed);
            this.pnlType.BaseColor = SystemColors.Control;
            this.pnlType.BorderBottom = 0f;
            this.pnlType.BorderColor = Color.DarkGray;
            this.pnlType.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlType.BorderLeft = 0f;
            this.pnlType.BorderRight = 0f;
            this.pnlType.BorderTop = 0f;
            this.pnlType.Controls.Add(this.button1);
            this.pnlType.Controls.Add(this.lblType);
            this.pnlType.Font = new Font("微软雅黑", 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pnlType.ForeColor = Color.FromArgb(0x99, 0x99, 0x99);
            this.pnlType.Image = null;
            this.pnlType.IsInnerBorder = false;
            this.pnlType.Location = new Point(0, 0x260);
            this.pnlType.MaxImageSize = new Point(0, 0);
            this.pnlType.Name = "pnlType";
            this.pnlType.Padding = new Padding(0x2d, 20, 10, 10);
            this.pnlType.ShowTextWith = 0;
            this.pnlType.Size = new Size(70, 60);
            this.pnlType.TabIndex = 3;
            this.pnlType.TabStop = false;
            this.pnlType.Text = "款";
            this.pnlType.TextAlign = ContentAlignment.BottomCenter;
            // 
            // button1
            // 
            this.button1.BackColor = Color.DarkGray;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Location = new Point(0x45, 20);
            this.button1.Name = "button1";
            this.button1.Size = new Size(1, 20);
            this.button1.TabIndex = 1;
            this.button1.UseVisualStyleBackColor = false;
            // 
            // lblType
            // 
            this.lblType.AutoEllipsis = true;
            this.lblType.Font = new Font("微软雅黑", 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.lblType.ForeColor = Color.Black;
            this.lblType.Location = new Point(0, 14);
            this.lblType.Name = "lblType";
            this.lblType.Size = new Size(70, 0x13);
            this.lblType.TabIndex = 0;
            this.lblType.Text = "0";
            this.lblType.TextAlign = ContentAlignment.TopCenter;
            // 
            // pnlTicketPage
            // 
            this.pnlTicketPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pnlTicketPage.BackColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pnlTicketPage.BaseColor = SystemColors.Control;
            this.pnlTicketPage.BorderBottom = 1f;
            this.pnlTicketPage.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.pnlTicketPage.BorderColor2 = Color.FromArgb(0x94, 0xcd, 100);
            this.pnlTicketPage.BorderLeft = 1f;
            this.pnlTicketPage.BorderRight = 1f;
            this.pnlTicketPage.BorderTop = 1f;
            this.pnlTicketPage.Font = new Font("宋体", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pnlTicketPage.ForeColor = Color.White;
            this.pnlTicketPage.Image = null;
            this.pnlTicketPage.IsInnerBorder = true;
            this.pnlTicketPage.Location = new Point(0x4f, 0x21b);
            this.pnlTicketPage.Margin = new Padding(0);
            this.pnlTicketPage.MaxImageSize = new Point(0, 0);
            this.pnlTicketPage.Name = "pnlTicketPage";
            this.pnlTicketPage.ShowTextWith = 0;
            this.pnlTicketPage.Size = new Size(0x2d, 40);
            this.pnlTicketPage.TabIndex = 0;
            this.pnlTicketPage.TabStop = false;
            this.pnlTicketPage.Text = "1/1";
            this.pnlTicketPage.Visible = false;
            // 
            // pbtnTakingPrev
            // 
            this.pbtnTakingPrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pbtnTakingPrev.BackColor = Color.White;
            this.pbtnTakingPrev.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.pbtnTakingPrev.CheckText = null;
            this.pbtnTakingPrev.FirstGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pbtnTakingPrev.Flag = 0L;
            this.pbtnTakingPrev.Font = new Font("黑体", 10F);
            this.pbtnTakingPrev.ForeColor = Color.White;
            this.pbtnTakingPrev.GeneralColor = SystemColors.Control;
            this.pbtnTakingPrev.GradualAlign = GradualMethod.Vertical;
            this.pbtnTakingPrev.HalfFaceWidth = 0;
            this.pbtnTakingPrev.HeadLined = false;
            this.pbtnTakingPrev.Image = Resources.prev;
            this.pbtnTakingPrev.ImageAlign = ContentAlignment.MiddleLeft;
            this.pbtnTakingPrev.ImageOffset = 5;
            this.pbtnTakingPrev.IsEnableColor = true;
            this.pbtnTakingPrev.KeepMessage = null;
            this.pbtnTakingPrev.Location = new Point(11, 0x21b);
            this.pbtnTakingPrev.MaxImageSize = new Point(8, 12);
            this.pbtnTakingPrev.Name = "pbtnTakingPrev";
            this.pbtnTakingPrev.OverColor = null;
            this.pbtnTakingPrev.Radius = 2;
            this.pbtnTakingPrev.SecondGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pbtnTakingPrev.Size = new Size(70, 40);
            this.pbtnTakingPrev.TabIndex = 0;
            this.pbtnTakingPrev.TabStop = false;
            this.pbtnTakingPrev.Text = "上一页";
            this.pbtnTakingPrev.Visible = false;
            this.pbtnTakingPrev.Click += new System.EventHandler(this.pbtnTakingPrev_Click);
            // 
            // pnlOrderTitle
            // 
            this.pnlOrderTitle.BackColor = Color.FromArgb(0xd6, 0xe8, 0xec);
            this.pnlOrderTitle.BaseColor = SystemColors.Control;
            this.pnlOrderTitle.BorderBottom = 0f;
            this.pnlOrderTitle.BorderColor = Color.DarkGray;
            this.pnlOrderTitle.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlOrderTitle.BorderLeft = 0f;
            this.pnlOrderTitle.BorderRight = 0f;
            this.pnlOrderTitle.BorderTop = 0f;
            this.pnlOrderTitle.Controls.Add(this.lblQuantitys);
            this.pnlOrderTitle.Font = new Font("宋体", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pnlOrderTitle.ForeColor = Color.FromArgb(0x11, 0xa1, 0xc7);
            this.pnlOrderTitle.Image = null;
            this.pnlOrderTitle.IsInnerBorder = false;
            this.pnlOrderTitle.Location = new Point(0, 0);
            this.pnlOrderTitle.MaxImageSize = new Point(0, 0);
            this.pnlOrderTitle.Name = "pnlOrderTitle";
            this.pnlOrderTitle.Padding = new Padding(10, 0, 0, 0);
            this.pnlOrderTitle.ShowTextWith = 0;
            this.pnlOrderTitle.Size = new Size(0x11c, 40);
            this.pnlOrderTitle.TabIndex = 0;
            this.pnlOrderTitle.TabStop = false;
            this.pnlOrderTitle.Text = "品名";
            this.pnlOrderTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblQuantitys
            // 
            this.lblQuantitys.AutoSize = true;
            this.lblQuantitys.Location = new Point(200, 12);
            this.lblQuantitys.Name = "lblQuantitys";
            this.lblQuantitys.Size = new Size(0x25, 14);
            this.lblQuantitys.TabIndex = 0;
            this.lblQuantitys.Text = "数量";
            // 
            // pbtnTakingNext
            // 
            this.pbtnTakingNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pbtnTakingNext.BackColor = Color.White;
            this.pbtnTakingNext.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.pbtnTakingNext.CheckText = null;
            this.pbtnTakingNext.FirstGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pbtnTakingNext.Flag = 0L;
            this.pbtnTakingNext.Font = new Font("黑体", 10F);
            this.pbtnTakingNext.ForeColor = Color.White;
            this.pbtnTakingNext.GeneralColor = SystemColors.Control;
            this.pbtnTakingNext.GradualAlign = GradualMethod.Vertical;
            this.pbtnTakingNext.HalfFaceWidth = 0;
            this.pbtnTakingNext.HeadLined = false;
            this.pbtnTakingNext.Image = Resources.next;
            this.pbtnTakingNext.ImageAlign = ContentAlignment.MiddleRight;
            this.pbtnTakingNext.ImageOffset = 5;
            this.pbtnTakingNext.IsEnableColor = true;
            this.pbtnTakingNext.KeepMessage = null;
            this.pbtnTakingNext.Location = new Point(0x7b, 0x21b);
            this.pbtnTakingNext.MaxImageSize = new Point(8, 12);
            this.pbtnTakingNext.Name = "pbtnTakingNext";
            this.pbtnTakingNext.OverColor = null;
            this.pbtnTakingNext.Radius = 2;
            this.pbtnTakingNext.SecondGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pbtnTakingNext.Size = new Size(70, 40);
            this.pbtnTakingNext.TabIndex = 0;
            this.pbtnTakingNext.TabStop = false;
            this.pbtnTakingNext.Text = "下一页";
            this.pbtnTakingNext.Visible = false;
            this.pbtnTakingNext.Click += new System.EventHandler(this.pbtnTakingNext_Click);
            // 
            // rTaking
            // 
            this.rTaking.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rTaking.BaseItem = null;
            this.rTaking.BorderBottom = 0f;
            this.rTaking.BorderColor = Color.DarkGray;
            this.rTaking.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.rTaking.BorderLeft = 0f;
            this.rTaking.BorderRight = 0f;
            this.rTaking.BorderTop = 0f;
            this.rTaking.DataSource = null;
            this.rTaking.Image = null;
            this.rTaking.IsInnerBorder = false;
            this.rTaking.Location = new Point(0, 40);
            this.rTaking.MaxImageSize = new Point(0, 0);
            this.rTaking.Name = "rTaking";
            this.rTaking.PageSize = 8;
            this.rTaking.ShowTextWith = 0;
            this.rTaking.Size = new Size(0x11b, 490);
            this.rTaking.TabIndex = 0;
            this.rTaking.TabStop = false;
            // 
            // pnlSubmit
            // 
            this.pnlSubmit.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pnlSubmit.BackColor = Color.FromArgb(0xff, 0x11, 0x33);
            this.pnlSubmit.BaseColor = SystemColors.Control;
            this.pnlSubmit.BorderBottom = 0f;
            this.pnlSubmit.BorderColor = Color.DarkGray;
            this.pnlSubmit.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.pnlSubmit.BorderLeft = 0f;
            this.pnlSubmit.BorderRight = 0f;
            this.pnlSubmit.BorderTop = 0f;
            this.pnlSubmit.Font = new Font("微软雅黑", 18F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.pnlSubmit.ForeColor = Color.White;
            this.pnlSubmit.Image = null;
            this.pnlSubmit.IsInnerBorder = false;
            this.pnlSubmit.Location = new Point(210, 0x260);
            this.pnlSubmit.MaxImageSize = new Point(0, 0);
            this.pnlSubmit.Name = "pnlSubmit";
            this.pnlSubmit.SecondBorderColor = Color.FromArgb(0xff, 0x11, 0x33);
            this.pnlSubmit.ShowTextWith = 0;
            this.pnlSubmit.Size = new Size(0x49, 60);
            this.pnlSubmit.TabIndex = 0;
            this.pnlSubmit.TabStop = false;
            this.pnlSubmit.Text = "下一步";
            this.pnlSubmit.Click += new System.EventHandler(this.pnlSubmit_Click);
            // 
            // riCategoryPrev
            // 
            this.riCategoryPrev.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.riCategoryPrev.BackColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.riCategoryPrev.BorderBottom = 0f;
            this.riCategoryPrev.BorderColor = Color.FromArgb(0x6d, 0xa7, 0x43);
            this.riCategoryPrev.BorderColor2 = Color.FromArgb(0x94, 0xcd, 100);
            this.riCategoryPrev.BorderLeft = 1f;
            this.riCategoryPrev.BorderRight = 0f;
            this.riCategoryPrev.BorderTop = 1f;
            this.riCategoryPrev.Flag = 0L;
            this.riCategoryPrev.Font = new Font("宋体", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.riCategoryPrev.ForeColor = Color.FromArgb(0xb5, 0xdb, 0x94);
            this.riCategoryPrev.Image = null;
            this.riCategoryPrev.IsInnerBorder = true;
            this.riCategoryPrev.Location = new Point(0x37d, 0);
            this.riCategoryPrev.Lx = 0;
            this.riCategoryPrev.Ly = 0;
            this.riCategoryPrev.MaxImageSize = new Point(0, 0);
            this.riCategoryPrev.Name = "riCategoryPrev";
            this.riCategoryPrev.ShowTextWith = 0;
            this.riCategoryPrev.Size = new Size(130, 50);
            this.riCategoryPrev.TabIndex = 0;
            this.riCategoryPrev.TabStop = false;
            this.riCategoryPrev.Tag = "prev";
            this.riCategoryPrev.Text = "上一页";
            this.riCategoryPrev.Click += new System.EventHandler(this.imgbtnCategoryPager_Click);
            // 
            // riCategoryNext
            // 
            this.riCategoryNext.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.riCategoryNext.BackColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.riCategoryNext.BorderBottom = 0f;
            this.riCategoryNext.BorderColor = Color.FromArgb(0x6d, 0xa7, 0x43);
            this.riCategoryNext.BorderColor2 = Color.FromArgb(0x94, 0xcd, 100);
            this.riCategoryNext.BorderLeft = 1f;
            this.riCategoryNext.BorderRight = 0f;
            this.riCategoryNext.BorderTop = 1f;
            this.riCategoryNext.Flag = 0L;
            this.riCategoryNext.Font = new Font("宋体", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.riCategoryNext.ForeColor = Color.White;
            this.riCategoryNext.Image = null;
            this.riCategoryNext.IsInnerBorder = true;
            this.riCategoryNext.Location = new Point(0x37d, 50);
            this.riCategoryNext.Lx = 0;
            this.riCategoryNext.Ly = 0;
            this.riCategoryNext.MaxImageSize = new Point(0, 0);
            this.riCategoryNext.Name = "riCategoryNext";
            this.riCategoryNext.ShowTextWith = 0;
            this.riCategoryNext.Size = new Size(130, 50);
            this.riCategoryNext.TabIndex = 0;
            this.riCategoryNext.TabStop = false;
            this.riCategoryNext.Tag = "next";
            this.riCategoryNext.Text = "下一页";
            this.riCategoryNext.Click += new System.EventHandler(this.imgbtnCategoryPager_Click);
            // 
            // rCategory
            // 
            this.rCategory.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.rCategory.BackColor = Color.FromArgb(0, 0x84, 0xb0);
            this.rCategory.BaseItem = null;
            this.rCategory.BorderBottom = 0f;
            this.rCategory.BorderColor = Color.DarkGray;
            this.rCategory.BorderColor2 = Color.FromArgb(0x27, 0xa7, 0xd4);
            this.rCategory.BorderLeft = 0f;
            this.rCategory.BorderRight = 0f;
            this.rCategory.BorderTop = 0f;
            this.rCategory.DataSource = null;
            this.rCategory.Font = new Font("宋体", 24F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.rCategory.ForeColor = Color.White;
            this.rCategory.Image = null;
            this.rCategory.IsInnerBorder = false;
            this.rCategory.Location = new Point(0x11b, 0);
            this.rCategory.Margin = new Padding(0);
            this.rCategory.MaxImageSize = new Point(0, 0);
            this.rCategory.Name = "rCategory";
            this.rCategory.PageSize = 10;
            this.rCategory.RowCount = 5;
            this.rCategory.ShowTextWith = 0;
            this.rCategory.Size = new Size(610, 100);
            this.rCategory.TabIndex = 0;
            this.rCategory.TabStop = false;
            // 
            // pbtnProductPage
            // 
            this.pbtnProductPage.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pbtnProductPage.BackColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.pbtnProductPage.BaseColor = SystemColors.Control;
            this.pbtnProductPage.BorderBottom = 1f;
            this.pbtnProductPage.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.pbtnProductPage.BorderColor2 = Color.FromArgb(0x94, 0xcd, 100);
            this.pbtnProductPage.BorderLeft = 1f;
            this.pbtnProductPage.BorderRight = 1f;
            this.pbtnProductPage.BorderTop = 1f;
            this.pbtnProductPage.ForeColor = Color.White;
            this.pbtnProductPage.Image = null;
            this.pbtnProductPage.IsInnerBorder = true;
            this.pbtnProductPage.Location = new Point(0x36a, 0x265);
            this.pbtnProductPage.Margin = new Padding(0);
            this.pbtnProductPage.MaxImageSize = new Point(0, 0);
            this.pbtnProductPage.Name = "pbtnProductPage";
            this.pbtnProductPage.ShowTextWith = 0;
            this.pbtnProductPage.Size = new Size(0x39, 40);
            this.pbtnProductPage.TabIndex = 0;
            this.pbtnProductPage.TabStop = false;
            this.pbtnProductPage.Text = "1/1";
            // 
            // btnProductPrev
            // 
            this.btnProductPrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnProductPrev.BackColor = Color.Transparent;
            this.btnProductPrev.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.btnProductPrev.CheckText = null;
            this.btnProductPrev.FirstGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.btnProductPrev.Flag = 0L;
            this.btnProductPrev.Font = new Font("黑体", 10F);
            this.btnProductPrev.ForeColor = Color.White;
            this.btnProductPrev.GradualAlign = GradualMethod.Vertical;
            this.btnProductPrev.HalfFaceWidth = 0;
            this.btnProductPrev.HeadLined = false;
            this.btnProductPrev.Image = Resources.prev;
            this.btnProductPrev.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnProductPrev.ImageOffset = 5;
            this.btnProductPrev.IsEnableColor = true;
            this.btnProductPrev.KeepMessage = null;
            this.btnProductPrev.Location = new Point(0x318, 0x265);
            this.btnProductPrev.MaxImageSize = new Point(8, 12);
            this.btnProductPrev.Name = "btnProductPrev";
            this.btnProductPrev.OverColor = null;
            this.btnProductPrev.Radius = 2;
            this.btnProductPrev.SecondGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.btnProductPrev.Size = new Size(0x54, 40);
            this.btnProductPrev.TabIndex = 0;
            this.btnProductPrev.TabStop = false;
            this.btnProductPrev.Text = "上一页";
            this.btnProductPrev.Click += new System.EventHandler(this.btnProductPrev_Click);
            // 
            // rProductList
            // 
            this.rProductList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rProductList.BackColor = Color.Transparent;
            this.rProductList.BaseItem = null;
            this.rProductList.BorderBottom = 1f;
            this.rProductList.BorderColor = Color.FromArgb(140, 0xd5, 0xb8);
            this.rProductList.BorderColor2 = Color.FromArgb(0x41, 0xb2, 0x7e);
            this.rProductList.BorderLeft = 0f;
            this.rProductList.BorderRight = 0f;
            this.rProductList.BorderTop = 0f;
            this.rProductList.DataSource = null;
            this.rProductList.Image = null;
            this.rProductList.IsInnerBorder = true;
            this.rProductList.Location = new Point(0x126, 0x6b);
            this.rProductList.MaxImageSize = new Point(0, 0);
            this.rProductList.Name = "rProductList";
            this.rProductList.PageSize = 0x1c;
            this.rProductList.RowCount = 4;
            this.rProductList.ShowTextWith = 0;
            this.rProductList.Size = new Size(0x2ce, 0x1ef);
            this.rProductList.TabIndex = 0;
            this.rProductList.TabStop = false;
            this.rProductList.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnProductNext
            // 
            this.btnProductNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnProductNext.BackColor = Color.Transparent;
            this.btnProductNext.BorderColor = Color.FromArgb(0x73, 0xb1, 0x3d);
            this.btnProductNext.CheckText = null;
            this.btnProductNext.FirstGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.btnProductNext.Flag = 0L;
            this.btnProductNext.Font = new Font("黑体", 10F);
            this.btnProductNext.ForeColor = Color.White;
            this.btnProductNext.GradualAlign = GradualMethod.Vertical;
            this.btnProductNext.HalfFaceWidth = 0;
            this.btnProductNext.HeadLined = false;
            this.btnProductNext.Image = Resources.next;
            this.btnProductNext.ImageAlign = ContentAlignment.MiddleRight;
            this.btnProductNext.ImageOffset = 5;
            this.btnProductNext.IsEnableColor = true;
            this.btnProductNext.KeepMessage = null;
            this.btnProductNext.Location = new Point(0x3a0, 0x265);
            this.btnProductNext.MaxImageSize = new Point(8, 12);
            this.btnProductNext.Name = "btnProductNext";
            this.btnProductNext.OverColor = null;
            this.btnProductNext.Radius = 2;
            this.btnProductNext.SecondGradualColor = Color.FromArgb(0x84, 0xc4, 0x4c);
            this.btnProductNext.Size = new Size(0x54, 40);
            this.btnProductNext.TabIndex = 0;
            this.btnProductNext.TabStop = false;
            this.btnProductNext.Text = "下一页";
            this.btnProductNext.Click += new System.EventHandler(this.btnProductNext_Click);
            // 
            // lblSellPrice
            // 
            this.lblSellPrice.Font = new Font("黑体", 12F);
            this.lblSellPrice.ForeColor = Color.White;
            this.lblSellPrice.Location = new Point(0x8e, 0x3e);
            this.lblSellPrice.Name = "lblSellPrice";
            this.lblSellPrice.Size = new Size(0xae, 20);
            this.lblSellPrice.TabIndex = 2;
            this.lblSellPrice.Text = "总售价：0";
            this.lblSellPrice.TextAlign = ContentAlignment.MiddleRight;
            this.lblSellPrice.Visible = false;
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.Font = new Font("黑体", 12F);
            this.lblBuyPrice.ForeColor = Color.White;
            this.lblBuyPrice.Location = new Point(0x8e, 0x23);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new Size(0xae, 20);
            this.lblBuyPrice.TabIndex = 1;
            this.lblBuyPrice.Text = "总进价：0";
            this.lblBuyPrice.TextAlign = ContentAlignment.MiddleRight;
            this.lblBuyPrice.Visible = false;
            // 
            // lblTotalQty
            // 
            this.lblTotalQty.Font = new Font("黑体", 12F);
            this.lblTotalQty.ForeColor = Color.White;
            this.lblTotalQty.Location = new Point(0x8e, 9);
            this.lblTotalQty.Name = "lblTotalQty";
            this.lblTotalQty.Size = new Size(0xae, 20);
            this.lblTotalQty.TabIndex = 0;
            this.lblTotalQty.Text = "总入库：0";
            this.lblTotalQty.TextAlign = ContentAlignment.MiddleRight;
            this.lblTotalQty.Visible = false;
            this.lblTotalQty.Click += new System.EventHandler(this.pnlSubmit_Click);
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 300000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // lnklblTips
            // 
            this.lnklblTips.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lnklblTips.Font = new Font("黑体", 13.5F);
            this.lnklblTips.Image = Resources.info;
            this.lnklblTips.ImageAlign = ContentAlignment.MiddleLeft;
            this.lnklblTips.LinkBehavior = LinkBehavior.HoverUnderline;
            this.lnklblTips.LinkColor = Color.White;
            this.lnklblTips.Location = new Point(0x3aa, 0x23);
            this.lnklblTips.Name = "lnklblTips";
            this.lnklblTips.Size = new Size(0x49, 30);
            this.lnklblTips.TabIndex = 0;
            this.lnklblTips.TabStop = true;
            this.lnklblTips.Text = "设置";
            this.lnklblTips.TextAlign = ContentAlignment.MiddleRight;
            this.lnklblTips.VisitedLinkColor = Color.White;
            this.lnklblTips.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnklblTips_LinkClicked);
            // 
            // pbtnBarcodePrint
            // 
            this.pbtnBarcodePrint.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pbtnBarcodePrint.CheckText = null;
            this.pbtnBarcodePrint.FirstGradualColor = Color.FromArgb(0xff, 0x55, 0x55);
            this.pbtnBarcodePrint.Flag = 0L;
            this.pbtnBarcodePrint.Font = new Font("宋体", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            this.pbtnBarcodePrint.ForeColor = Color.White;
            this.pbtnBarcodePrint.GradualAlign = GradualMethod.Vertical;
            this.pbtnBarcodePrint.HalfFaceWidth = 0;
            this.pbtnBarcodePrint.HeadLineColor = Color.FromArgb(0x92, 0x8b, 0x7d);
            this.pbtnBarcodePrint.HeadLined = false;
            this.pbtnBarcodePrint.Image = null;
            this.pbtnBarcodePrint.IsEnableColor = true;
            this.pbtnBarcodePrint.KeepMessage = null;
            this.pbtnBarcodePrint.Location = new Point(0x30f, 0x1c);
            this.pbtnBarcodePrint.MaxImageSize = new Point(0, 0);
            this.pbtnBarcodePrint.Name = "pbtnBarcodePrint";
            this.pbtnBarcodePrint.OverColor = null;
            this.pbtnBarcodePrint.Radius = 2;
            this.pbtnBarcodePrint.SecondGradualColor = Color.FromArgb(0xff, 0x55, 0x55);
            this.pbtnBarcodePrint.Size = new Size(110, 0x2a);
            this.pbtnBarcodePrint.TabIndex = 1;
            this.pbtnBarcodePrint.TabStop = false;
            this.pbtnBarcodePrint.Text = "条码打印";
            this.pbtnBarcodePrint.Click += new System.EventHandler(this.pbtnBarcodePrint_Click);
            // 
            // frmAddInventory
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.FromArgb(0, 0x99, 0xcb);
            this.ClientSize = new Size(0x400, 0x300);
            this.Controls.Add(this.lblSellPrice);
            this.Controls.Add(this.pbtnBarcodePrint);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.lnklblTips);
            this.Controls.Add(this.lblTotalQty);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.pnlContent);
            this.Font = new Font("宋体", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmAddInventory";
            this.Text = "盘点模式";
            this.Load += new System.EventHandler(this.frmAddInventory_Load);
            this.Shown += new System.EventHandler(this.frmAddInventory_Shown);
            this.KeyDown += new KeyEventHandler(this.frmAddInventory_KeyDown);
            this.pnlContent.ResumeLayout(false);
            this.cBarcode.ResumeLayout(false);
            this.cBarcode.PerformLayout();
            this.pnlOrder.ResumeLayout(false);
            this.pnlGiftQuantity.ResumeLayout(false);
            this.pnlQuantity.ResumeLayout(false);
            this.pnlType.ResumeLayout(false);
            this.pnlOrderTitle.ResumeLayout(false);
            this.pnlOrderTitle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        // Fields
        private System.ComponentModel.Container components;
        private PosBar.Container cBarcode;
        private LinkLabel lnklblTips;
        private PanelX pnlContent;
        private PanelX pnlOrder;
        private PanelX pnlOrderTitle;
        private PushButton pbtnClear;
        private PushButton pbtnNotBarcode;
        private PanelX pbtnProductPage;
        private PushButton pbtnScanMode;
        private PushButton btnProductNext;
        private PushButton btnProductPrev;
        private PushButton pbtnBarcodePrint;
        private PushButton pbtnTakingNext;
        private PushButton pbtnTakingPrev;
        private Repeater rCategory;
        private Repeater rProductList;
        private Repeater rTaking;
        private RepeaterItem riCategoryNext;
        private RepeaterItem riCategoryPrev;
        private WatermakTextBox txtBarcode;
        private Button button1;
        private Button button2;
        private GoBackButton btnReturn;
        private Label lblBuyPrice;
        private Label lblGiftQuantity;
        private Label lblQuantity;
        private Label lblQuantitys;
        private Label lblSellPrice;
        private Label lblTitle;
        private Label lblTotalQty;
        private Label lblType;
        private PanelX pnlGiftQuantity;
        private PanelX pnlQuantity;
        private PanelX pnlSubmit;
        private PanelX pnlTicketPage;
        private PanelX pnlType;
        private Timer timer;

    }
}
