using System.Drawing;
using System.Windows.Forms;
using PosBar;
using PosCheckout;
using PosTouch;

namespace PosTouch
{
    partial class ucTakeOrderTable
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContent = new PosBar.PanelX();
            this.pbtnMergeTicket = new PosBar.PushButton();
            this.pnlProductPage = new PosBar.PanelX();
            this.pnlOrder = new PosBar.PanelX();
            this.pnlOrderPager = new PosBar.PanelX();
            this.pnlOrderPage = new PosBar.PanelX();
            this.pbtnOrderNext = new PosBar.PushButton();
            this.pbtnOrderPrev = new PosBar.PushButton();
            this.panelFilter = new PosBar.PanelX();
            this.btnEmpty = new PosBar.PushButton();
            this.btnAll = new PosBar.PushButton();
            this.areaListSwitchpanel = new PosBar.PanelX();
            this.pushButton1 = new PosBar.PushButton();
            this.panelX1 = new PosBar.PanelX();
            this.rAreaList = new PosBar.Repeater();
            this.pnlOrderTitle = new PosBar.PanelX();
            this.pbtnClear = new PosBar.PushButton();
            this.sbSearch = new PosBar.SearchBar();
            this.txtSearch = new PosBar.WatermakTextBox();
            this.pbtnSearch = new PosBar.PushButton();
            this.rRestaurantTable = new PosBar.Repeater();
            this.btnProductNext = new PosBar.PushButton();
            this.pbtnChangeTable = new PosBar.PushButton();
            this.btnProductPrev = new PosBar.PushButton();
            this.pbtnMergeTable = new PosBar.PushButton();
            this.pnlMergeTicket = new PosBar.PanelX();
            this.pbtnSureMergeTicket = new PosBar.PushButton();
            this.pbtnCancelMergeTicket = new PosBar.PushButton();
            this.pnlContent.SuspendLayout();
            this.pnlOrder.SuspendLayout();
            this.pnlOrderPager.SuspendLayout();
            this.panelFilter.SuspendLayout();
            this.areaListSwitchpanel.SuspendLayout();
            this.pnlOrderTitle.SuspendLayout();
            this.pnlMergeTicket.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.pnlContent.BackColor = System.Drawing.Color.White;
            this.pnlContent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlContent.BaseColor = System.Drawing.Color.Empty;
            this.pnlContent.BorderBottom = 0F;
            this.pnlContent.BorderColor = System.Drawing.Color.White;
            this.pnlContent.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlContent.BorderLeft = 0F;
            this.pnlContent.BorderRight = 0F;
            this.pnlContent.BorderTop = 0F;
            this.pnlContent.Controls.Add(this.pbtnMergeTicket);
            this.pnlContent.Controls.Add(this.pnlProductPage);
            this.pnlContent.Controls.Add(this.pnlOrder);
            this.pnlContent.Controls.Add(this.rRestaurantTable);
            this.pnlContent.Controls.Add(this.btnProductNext);
            this.pnlContent.Controls.Add(this.pbtnChangeTable);
            this.pnlContent.Controls.Add(this.btnProductPrev);
            this.pnlContent.Controls.Add(this.pbtnMergeTable);
            this.pnlContent.Controls.Add(this.pnlMergeTicket);
            this.pnlContent.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.pnlContent.Image = null;
            this.pnlContent.IsInnerBorder = false;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.ShowTextWith = 0;
            this.pnlContent.Size = new System.Drawing.Size(1023, 666);
            this.pnlContent.TabIndex = 26;
            this.pnlContent.TabStop = false;
            // 
            // pbtnMergeTicket
            // 
            this.pbtnMergeTicket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnMergeTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTicket.CheckText = null;
            this.pbtnMergeTicket.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTicket.Flag = ((long)(0));
            this.pbtnMergeTicket.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnMergeTicket.ForeColor = System.Drawing.Color.White;
            this.pbtnMergeTicket.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnMergeTicket.HalfFaceWidth = 0;
            this.pbtnMergeTicket.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnMergeTicket.HeadLined = false;
            this.pbtnMergeTicket.Image = null;
            this.pbtnMergeTicket.IsEnableColor = true;
            this.pbtnMergeTicket.KeepMessage = null;
            this.pbtnMergeTicket.Location = new System.Drawing.Point(383, 610);
            this.pbtnMergeTicket.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnMergeTicket.Name = "pbtnMergeTicket";
            this.pbtnMergeTicket.OverColor = null;
            this.pbtnMergeTicket.Radius = 2;
            this.pbtnMergeTicket.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTicket.Size = new System.Drawing.Size(90, 40);
            this.pbtnMergeTicket.TabIndex = 0;
            this.pbtnMergeTicket.TabStop = false;
            this.pbtnMergeTicket.Text = "并单收银";
            this.pbtnMergeTicket.Click += new System.EventHandler(this.pbtnMergeTicket_Click);
            // 
            // pnlProductPage
            // 
            this.pnlProductPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlProductPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.pnlProductPage.BaseColor = System.Drawing.Color.Empty;
            this.pnlProductPage.BorderBottom = 0F;
            this.pnlProductPage.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(175)))), ((int)(((byte)(63)))));
            this.pnlProductPage.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(205)))), ((int)(((byte)(100)))));
            this.pnlProductPage.BorderLeft = 1F;
            this.pnlProductPage.BorderRight = 1F;
            this.pnlProductPage.BorderTop = 0F;
            this.pnlProductPage.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlProductPage.ForeColor = System.Drawing.Color.White;
            this.pnlProductPage.Image = null;
            this.pnlProductPage.IsInnerBorder = true;
            this.pnlProductPage.Location = new System.Drawing.Point(879, 610);
            this.pnlProductPage.Margin = new System.Windows.Forms.Padding(0);
            this.pnlProductPage.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlProductPage.Name = "pnlProductPage";
            this.pnlProductPage.ShowTextWith = 0;
            this.pnlProductPage.Size = new System.Drawing.Size(57, 40);
            this.pnlProductPage.TabIndex = 31;
            this.pnlProductPage.TabStop = false;
            this.pnlProductPage.Text = "1/1";
            this.pnlProductPage.Visible = false;
            // 
            // pnlOrder
            // 
            this.pnlOrder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlOrder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlOrder.BaseColor = System.Drawing.Color.Empty;
            this.pnlOrder.BorderBottom = 0F;
            this.pnlOrder.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(178)))), ((int)(((byte)(141)))));
            this.pnlOrder.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrder.BorderLeft = 0F;
            this.pnlOrder.BorderRight = 1F;
            this.pnlOrder.BorderTop = 0F;
            this.pnlOrder.Controls.Add(this.pnlOrderPager);
            this.pnlOrder.Controls.Add(this.panelFilter);
            this.pnlOrder.Controls.Add(this.areaListSwitchpanel);
            this.pnlOrder.Controls.Add(this.rAreaList);
            this.pnlOrder.Controls.Add(this.pnlOrderTitle);
            this.pnlOrder.Image = null;
            this.pnlOrder.IsInnerBorder = false;
            this.pnlOrder.Location = new System.Drawing.Point(0, 0);
            this.pnlOrder.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrder.Name = "pnlOrder";
            this.pnlOrder.ShowTextWith = 0;
            this.pnlOrder.Size = new System.Drawing.Size(284, 666);
            this.pnlOrder.TabIndex = 1;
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
            this.pnlOrderPager.TabIndex = 12;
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
            this.pbtnOrderNext.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnOrderNext.HalfFaceWidth = 0;
            this.pbtnOrderNext.HeadLined = false;
            this.pbtnOrderNext.Image = ((System.Drawing.Image)(PosTouch.Properties.Resources.next));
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
            this.pbtnOrderPrev.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnOrderPrev.HalfFaceWidth = 0;
            this.pbtnOrderPrev.HeadLined = false;
            this.pbtnOrderPrev.Image = ((System.Drawing.Image)(PosTouch.Properties.Resources.prev));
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
            // panelFilter
            // 
            this.panelFilter.BaseColor = System.Drawing.Color.Empty;
            this.panelFilter.BorderBottom = 1F;
            this.panelFilter.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(222)))), ((int)(((byte)(215)))));
            this.panelFilter.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelFilter.BorderLeft = 0F;
            this.panelFilter.BorderRight = 0F;
            this.panelFilter.BorderTop = 0F;
            this.panelFilter.Controls.Add(this.btnEmpty);
            this.panelFilter.Controls.Add(this.btnAll);
            this.panelFilter.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelFilter.Image = null;
            this.panelFilter.IsInnerBorder = false;
            this.panelFilter.Location = new System.Drawing.Point(0, 42);
            this.panelFilter.MaxImageSize = new System.Drawing.Point(0, 0);
            this.panelFilter.Name = "panelFilter";
            this.panelFilter.ShowTextWith = 0;
            this.panelFilter.Size = new System.Drawing.Size(283, 40);
            this.panelFilter.TabIndex = 1;
            this.panelFilter.TabStop = false;
            // 
            // btnEmpty
            // 
            this.btnEmpty.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEmpty.BackColor = System.Drawing.Color.White;
            this.btnEmpty.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.CheckText = null;
            this.btnEmpty.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.Flag = ((long)(0));
            this.btnEmpty.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnEmpty.ForeColor = System.Drawing.Color.White;
            this.btnEmpty.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.btnEmpty.HalfFaceWidth = 0;
            this.btnEmpty.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.btnEmpty.HeadLined = false;
            this.btnEmpty.Image = null;
            this.btnEmpty.IsEnableColor = true;
            this.btnEmpty.KeepMessage = null;
            this.btnEmpty.Location = new System.Drawing.Point(141, 0);
            this.btnEmpty.Margin = new System.Windows.Forms.Padding(0);
            this.btnEmpty.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnEmpty.Name = "btnEmpty";
            this.btnEmpty.OverColor = null;
            this.btnEmpty.Radius = 0;
            this.btnEmpty.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnEmpty.Size = new System.Drawing.Size(140, 40);
            this.btnEmpty.TabIndex = 2;
            this.btnEmpty.TabStop = false;
            this.btnEmpty.Text = "空桌";
            this.btnEmpty.Click += new System.EventHandler(this.btnEmpty_Click);
            // 
            // btnAll
            // 
            this.btnAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAll.BackColor = System.Drawing.Color.White;
            this.btnAll.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.btnAll.CheckText = null;
            this.btnAll.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(237)))), ((int)(((byte)(246)))));
            this.btnAll.Flag = ((long)(0));
            this.btnAll.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(204)))));
            this.btnAll.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.btnAll.HalfFaceWidth = 0;
            this.btnAll.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.btnAll.HeadLined = false;
            this.btnAll.Image = null;
            this.btnAll.IsEnableColor = true;
            this.btnAll.KeepMessage = null;
            this.btnAll.Location = new System.Drawing.Point(1, 0);
            this.btnAll.Margin = new System.Windows.Forms.Padding(0);
            this.btnAll.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnAll.Name = "btnAll";
            this.btnAll.OverColor = null;
            this.btnAll.Radius = 0;
            this.btnAll.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(209)))), ((int)(((byte)(237)))), ((int)(((byte)(246)))));
            this.btnAll.Size = new System.Drawing.Size(140, 40);
            this.btnAll.TabIndex = 1;
            this.btnAll.TabStop = false;
            this.btnAll.Text = "全部";
            this.btnAll.Click += new System.EventHandler(this.btnAll_Click);
            // 
            // areaListSwitchpanel
            // 
            this.areaListSwitchpanel.BaseColor = System.Drawing.Color.Empty;
            this.areaListSwitchpanel.BorderBottom = 1F;
            this.areaListSwitchpanel.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(222)))), ((int)(((byte)(215)))));
            this.areaListSwitchpanel.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.areaListSwitchpanel.BorderLeft = 0F;
            this.areaListSwitchpanel.BorderRight = 0F;
            this.areaListSwitchpanel.BorderTop = 0F;
            this.areaListSwitchpanel.Controls.Add(this.pushButton1);
            this.areaListSwitchpanel.Controls.Add(this.panelX1);
            this.areaListSwitchpanel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.areaListSwitchpanel.Image = null;
            this.areaListSwitchpanel.IsInnerBorder = false;
            this.areaListSwitchpanel.Location = new System.Drawing.Point(0, 42);
            this.areaListSwitchpanel.MaxImageSize = new System.Drawing.Point(0, 0);
            this.areaListSwitchpanel.Name = "areaListSwitchpanel";
            this.areaListSwitchpanel.ShowTextWith = 0;
            this.areaListSwitchpanel.Size = new System.Drawing.Size(283, 40);
            this.areaListSwitchpanel.TabIndex = 11;
            this.areaListSwitchpanel.TabStop = false;
            // 
            // pushButton1
            // 
            this.pushButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pushButton1.BackColor = System.Drawing.Color.White;
            this.pushButton1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pushButton1.CheckText = null;
            this.pushButton1.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pushButton1.Flag = ((long)(0));
            this.pushButton1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pushButton1.ForeColor = System.Drawing.Color.White;
            this.pushButton1.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pushButton1.HalfFaceWidth = 0;
            this.pushButton1.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pushButton1.HeadLined = false;
            this.pushButton1.Image = null;
            this.pushButton1.IsEnableColor = true;
            this.pushButton1.KeepMessage = null;
            this.pushButton1.Location = new System.Drawing.Point(138, 0);
            this.pushButton1.Margin = new System.Windows.Forms.Padding(0);
            this.pushButton1.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pushButton1.Name = "pushButton1";
            this.pushButton1.OverColor = null;
            this.pushButton1.Radius = 0;
            this.pushButton1.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pushButton1.Size = new System.Drawing.Size(145, 40);
            this.pushButton1.TabIndex = 10;
            this.pushButton1.TabStop = false;
            this.pushButton1.Text = "列表";
            this.pushButton1.Click += new System.EventHandler(this.pushButton1_Click);
            // 
            // panelX1
            // 
            this.panelX1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(232)))), ((int)(((byte)(236)))));
            this.panelX1.BaseColor = System.Drawing.SystemColors.Control;
            this.panelX1.BorderBottom = 0F;
            this.panelX1.BorderColor = System.Drawing.Color.DarkGray;
            this.panelX1.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.panelX1.BorderLeft = 0F;
            this.panelX1.BorderRight = 0F;
            this.panelX1.BorderTop = 0F;
            this.panelX1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.panelX1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.panelX1.Image = null;
            this.panelX1.IsInnerBorder = false;
            this.panelX1.Location = new System.Drawing.Point(0, 0);
            this.panelX1.MaxImageSize = new System.Drawing.Point(0, 0);
            this.panelX1.Name = "panelX1";
            this.panelX1.ShowTextWith = 0;
            this.panelX1.Size = new System.Drawing.Size(138, 40);
            this.panelX1.TabIndex = 9;
            this.panelX1.TabStop = false;
            this.panelX1.Text = "区域";
            // 
            // rAreaList
            // 
            this.rAreaList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rAreaList.BaseColor = System.Drawing.Color.Empty;
            this.rAreaList.BaseItem = null;
            this.rAreaList.BorderBottom = 0F;
            this.rAreaList.BorderColor = System.Drawing.Color.DarkGray;
            this.rAreaList.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.rAreaList.BorderLeft = 0F;
            this.rAreaList.BorderRight = 0F;
            this.rAreaList.BorderTop = 0F;
            this.rAreaList.DataSource = null;
            this.rAreaList.Image = null;
            this.rAreaList.IsInnerBorder = false;
            this.rAreaList.Location = new System.Drawing.Point(0, 88);
            this.rAreaList.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rAreaList.Name = "rAreaList";
            this.rAreaList.Opacity = 100;
            this.rAreaList.PageSize = 9;
            this.rAreaList.ShowTextWith = 0;
            this.rAreaList.Size = new System.Drawing.Size(283, 507);
            this.rAreaList.TabIndex = 0;
            this.rAreaList.TabStop = false;
            // 
            // pnlOrderTitle
            // 
            this.pnlOrderTitle.BaseColor = System.Drawing.Color.Empty;
            this.pnlOrderTitle.BorderBottom = 1F;
            this.pnlOrderTitle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(222)))), ((int)(((byte)(215)))));
            this.pnlOrderTitle.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlOrderTitle.BorderLeft = 0F;
            this.pnlOrderTitle.BorderRight = 0F;
            this.pnlOrderTitle.BorderTop = 0F;
            this.pnlOrderTitle.Controls.Add(this.pbtnClear);
            this.pnlOrderTitle.Controls.Add(this.sbSearch);
            this.pnlOrderTitle.Controls.Add(this.txtSearch);
            this.pnlOrderTitle.Controls.Add(this.pbtnSearch);
            this.pnlOrderTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(161)))), ((int)(((byte)(199)))));
            this.pnlOrderTitle.Image = null;
            this.pnlOrderTitle.IsInnerBorder = false;
            this.pnlOrderTitle.Location = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlOrderTitle.Name = "pnlOrderTitle";
            this.pnlOrderTitle.ShowTextWith = 0;
            this.pnlOrderTitle.Size = new System.Drawing.Size(283, 40);
            this.pnlOrderTitle.TabIndex = 0;
            this.pnlOrderTitle.TabStop = false;
            // 
            // pbtnClear
            // 
            this.pbtnClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.pbtnClear.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.CheckText = null;
            this.pbtnClear.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.Flag = ((long)(0));
            this.pbtnClear.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnClear.ForeColor = System.Drawing.Color.White;
            this.pbtnClear.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnClear.HalfFaceWidth = 0;
            this.pbtnClear.HeadLined = false;
            this.pbtnClear.Image = global::PosTouch.Properties.Resources.close1;
            this.pbtnClear.IsEnableColor = true;
            this.pbtnClear.KeepMessage = null;
            this.pbtnClear.Location = new System.Drawing.Point(184, 8);
            this.pbtnClear.MaxImageSize = new System.Drawing.Point(12, 12);
            this.pbtnClear.Name = "pbtnClear";
            this.pbtnClear.OverColor = null;
            this.pbtnClear.Radius = 24;
            this.pbtnClear.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnClear.Size = new System.Drawing.Size(24, 24);
            this.pbtnClear.TabIndex = 0;
            this.pbtnClear.TabStop = false;
            this.pbtnClear.Click += new System.EventHandler(this.pbtnClear_Click);
            // 
            // sbSearch
            // 
            this.sbSearch.BorderWidth = 1;
            this.sbSearch.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.sbSearch.HandleHorzWidth = 2;
            this.sbSearch.Location = new System.Drawing.Point(10, 12);
            this.sbSearch.Name = "sbSearch";
            this.sbSearch.Size = new System.Drawing.Size(16, 16);
            this.sbSearch.TabIndex = 0;
            this.sbSearch.TabStop = false;
            this.sbSearch.Click += new System.EventHandler(this.pbtnSearch_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSearch.DisablePaste = false;
            this.txtSearch.Flag = ((long)(0));
            this.txtSearch.Location = new System.Drawing.Point(34, 12);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(144, 16);
            this.txtSearch.TabIndex = 0;
            this.txtSearch.WaterText = "搜索当前区域桌号";
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearch_KeyDown);
            // 
            // pbtnSearch
            // 
            this.pbtnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbtnSearch.BackColor = System.Drawing.Color.White;
            this.pbtnSearch.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.CheckText = null;
            this.pbtnSearch.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.Flag = ((long)(0));
            this.pbtnSearch.ForeColor = System.Drawing.Color.White;
            this.pbtnSearch.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnSearch.HalfFaceWidth = 0;
            this.pbtnSearch.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(146)))), ((int)(((byte)(139)))), ((int)(((byte)(125)))));
            this.pbtnSearch.HeadLined = false;
            this.pbtnSearch.Image = null;
            this.pbtnSearch.IsEnableColor = true;
            this.pbtnSearch.KeepMessage = null;
            this.pbtnSearch.Location = new System.Drawing.Point(210, 4);
            this.pbtnSearch.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSearch.Name = "pbtnSearch";
            this.pbtnSearch.OverColor = null;
            this.pbtnSearch.Radius = 2;
            this.pbtnSearch.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(203)))), ((int)(((byte)(203)))));
            this.pbtnSearch.Size = new System.Drawing.Size(70, 32);
            this.pbtnSearch.TabIndex = 0;
            this.pbtnSearch.TabStop = false;
            this.pbtnSearch.Text = "搜索";
            this.pbtnSearch.Click += new System.EventHandler(this.pbtnSearch_Click);
            // 
            // rRestaurantTable
            // 
            this.rRestaurantTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rRestaurantTable.BaseColor = System.Drawing.Color.Empty;
            this.rRestaurantTable.BaseItem = null;
            this.rRestaurantTable.BorderBottom = 1F;
            this.rRestaurantTable.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(229)))), ((int)(((byte)(216)))));
            this.rRestaurantTable.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(178)))), ((int)(((byte)(126)))));
            this.rRestaurantTable.BorderLeft = 0F;
            this.rRestaurantTable.BorderRight = 0F;
            this.rRestaurantTable.BorderTop = 0F;
            this.rRestaurantTable.DataSource = null;
            this.rRestaurantTable.Image = null;
            this.rRestaurantTable.IsInnerBorder = false;
            this.rRestaurantTable.Location = new System.Drawing.Point(289, 6);
            this.rRestaurantTable.MaxImageSize = new System.Drawing.Point(0, 0);
            this.rRestaurantTable.Name = "rRestaurantTable";
            this.rRestaurantTable.PageSize = 40;
            this.rRestaurantTable.RowCount = 4;
            this.rRestaurantTable.ShowTextWith = 0;
            this.rRestaurantTable.Size = new System.Drawing.Size(728, 598);
            this.rRestaurantTable.TabIndex = 0;
            this.rRestaurantTable.TabStop = false;
            // 
            // btnProductNext
            // 
            this.btnProductNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProductNext.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductNext.CheckText = null;
            this.btnProductNext.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductNext.Flag = ((long)(0));
            this.btnProductNext.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnProductNext.ForeColor = System.Drawing.Color.White;
            this.btnProductNext.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.btnProductNext.HalfFaceWidth = 0;
            this.btnProductNext.HeadLined = false;
            this.btnProductNext.Image = ((System.Drawing.Image)(PosTouch.Properties.Resources.next));
            this.btnProductNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnProductNext.ImageOffset = 5;
            this.btnProductNext.IsEnableColor = true;
            this.btnProductNext.KeepMessage = null;
            this.btnProductNext.Location = new System.Drawing.Point(933, 610);
            this.btnProductNext.MaxImageSize = new System.Drawing.Point(8, 12);
            this.btnProductNext.Name = "btnProductNext";
            this.btnProductNext.OverColor = null;
            this.btnProductNext.Radius = 2;
            this.btnProductNext.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductNext.Size = new System.Drawing.Size(84, 40);
            this.btnProductNext.TabIndex = 0;
            this.btnProductNext.TabStop = false;
            this.btnProductNext.Text = "下一页";
            this.btnProductNext.Visible = false;
            this.btnProductNext.Click += new System.EventHandler(this.btnProductNext_Click);
            // 
            // pbtnChangeTable
            // 
            this.pbtnChangeTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnChangeTable.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnChangeTable.CheckText = null;
            this.pbtnChangeTable.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnChangeTable.Flag = ((long)(0));
            this.pbtnChangeTable.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnChangeTable.ForeColor = System.Drawing.Color.White;
            this.pbtnChangeTable.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnChangeTable.HalfFaceWidth = 0;
            this.pbtnChangeTable.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnChangeTable.HeadLined = false;
            this.pbtnChangeTable.Image = null;
            this.pbtnChangeTable.IsEnableColor = true;
            this.pbtnChangeTable.KeepMessage = null;
            this.pbtnChangeTable.Location = new System.Drawing.Point(289, 610);
            this.pbtnChangeTable.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnChangeTable.Name = "pbtnChangeTable";
            this.pbtnChangeTable.OverColor = null;
            this.pbtnChangeTable.Radius = 2;
            this.pbtnChangeTable.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnChangeTable.Size = new System.Drawing.Size(80, 40);
            this.pbtnChangeTable.TabIndex = 0;
            this.pbtnChangeTable.TabStop = false;
            this.pbtnChangeTable.Text = "换桌";
            this.pbtnChangeTable.Visible = false;
            this.pbtnChangeTable.Click += new System.EventHandler(this.pbtnChangeTable_Click);
            // 
            // btnProductPrev
            // 
            this.btnProductPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProductPrev.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductPrev.CheckText = null;
            this.btnProductPrev.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductPrev.Flag = ((long)(0));
            this.btnProductPrev.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.btnProductPrev.ForeColor = System.Drawing.Color.White;
            this.btnProductPrev.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.btnProductPrev.HalfFaceWidth = 0;
            this.btnProductPrev.HeadLined = false;
            this.btnProductPrev.Image = ((System.Drawing.Image)(PosTouch.Properties.Resources.prev));
            this.btnProductPrev.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnProductPrev.ImageOffset = 5;
            this.btnProductPrev.IsEnableColor = true;
            this.btnProductPrev.KeepMessage = null;
            this.btnProductPrev.Location = new System.Drawing.Point(797, 610);
            this.btnProductPrev.MaxImageSize = new System.Drawing.Point(8, 12);
            this.btnProductPrev.Name = "btnProductPrev";
            this.btnProductPrev.OverColor = null;
            this.btnProductPrev.Radius = 2;
            this.btnProductPrev.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(196)))), ((int)(((byte)(76)))));
            this.btnProductPrev.Size = new System.Drawing.Size(84, 40);
            this.btnProductPrev.TabIndex = 0;
            this.btnProductPrev.TabStop = false;
            this.btnProductPrev.Text = "上一页";
            this.btnProductPrev.Visible = false;
            this.btnProductPrev.Click += new System.EventHandler(this.btnProductPrev_Click);
            // 
            // pbtnMergeTable
            // 
            this.pbtnMergeTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pbtnMergeTable.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTable.CheckText = null;
            this.pbtnMergeTable.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTable.Flag = ((long)(0));
            this.pbtnMergeTable.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnMergeTable.ForeColor = System.Drawing.Color.White;
            this.pbtnMergeTable.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnMergeTable.HalfFaceWidth = 0;
            this.pbtnMergeTable.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnMergeTable.HeadLined = false;
            this.pbtnMergeTable.Image = null;
            this.pbtnMergeTable.IsEnableColor = true;
            this.pbtnMergeTable.KeepMessage = null;
            this.pbtnMergeTable.Location = new System.Drawing.Point(289, 610);
            this.pbtnMergeTable.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnMergeTable.Name = "pbtnMergeTable";
            this.pbtnMergeTable.OverColor = null;
            this.pbtnMergeTable.Radius = 2;
            this.pbtnMergeTable.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(152)))), ((int)(((byte)(203)))));
            this.pbtnMergeTable.Size = new System.Drawing.Size(91, 40);
            this.pbtnMergeTable.TabIndex = 32;
            this.pbtnMergeTable.TabStop = false;
            this.pbtnMergeTable.Text = "确定并桌";
            this.pbtnMergeTable.Visible = false;
            this.pbtnMergeTable.Click += new System.EventHandler(this.pbtnMergeTable_Click);
            // 
            // pnlMergeTicket
            // 
            this.pnlMergeTicket.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pnlMergeTicket.BaseColor = System.Drawing.SystemColors.Control;
            this.pnlMergeTicket.BorderBottom = 0F;
            this.pnlMergeTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(122)))), ((int)(((byte)(189)))));
            this.pnlMergeTicket.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(167)))), ((int)(((byte)(212)))));
            this.pnlMergeTicket.BorderLeft = 0F;
            this.pnlMergeTicket.BorderRight = 0F;
            this.pnlMergeTicket.BorderTop = 0F;
            this.pnlMergeTicket.Controls.Add(this.pbtnSureMergeTicket);
            this.pnlMergeTicket.Controls.Add(this.pbtnCancelMergeTicket);
            this.pnlMergeTicket.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pnlMergeTicket.Image = null;
            this.pnlMergeTicket.IsInnerBorder = false;
            this.pnlMergeTicket.Location = new System.Drawing.Point(399, 609);
            this.pnlMergeTicket.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pnlMergeTicket.Name = "pnlMergeTicket";
            this.pnlMergeTicket.ShowTextWith = 0;
            this.pnlMergeTicket.Size = new System.Drawing.Size(227, 42);
            this.pnlMergeTicket.TabIndex = 0;
            this.pnlMergeTicket.TabStop = false;
            this.pnlMergeTicket.Text = "并单收银：";
            this.pnlMergeTicket.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.pnlMergeTicket.Visible = false;
            // 
            // pbtnSureMergeTicket
            // 
            this.pbtnSureMergeTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSureMergeTicket.CheckText = null;
            this.pbtnSureMergeTicket.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSureMergeTicket.Flag = ((long)(0));
            this.pbtnSureMergeTicket.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnSureMergeTicket.ForeColor = System.Drawing.Color.White;
            this.pbtnSureMergeTicket.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnSureMergeTicket.HalfFaceWidth = 0;
            this.pbtnSureMergeTicket.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(218)))), ((int)(((byte)(143)))), ((int)(((byte)(148)))));
            this.pbtnSureMergeTicket.HeadLined = false;
            this.pbtnSureMergeTicket.Image = null;
            this.pbtnSureMergeTicket.IsEnableColor = true;
            this.pbtnSureMergeTicket.KeepMessage = null;
            this.pbtnSureMergeTicket.Location = new System.Drawing.Point(87, 1);
            this.pbtnSureMergeTicket.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnSureMergeTicket.Name = "pbtnSureMergeTicket";
            this.pbtnSureMergeTicket.OverColor = null;
            this.pbtnSureMergeTicket.Radius = 2;
            this.pbtnSureMergeTicket.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(99)))), ((int)(((byte)(110)))));
            this.pbtnSureMergeTicket.Size = new System.Drawing.Size(70, 40);
            this.pbtnSureMergeTicket.TabIndex = 0;
            this.pbtnSureMergeTicket.TabStop = false;
            this.pbtnSureMergeTicket.Text = "确认";
            this.pbtnSureMergeTicket.Click += new System.EventHandler(this.pbtnSureMergeTicket_Click);
            // 
            // pbtnCancelMergeTicket
            // 
            this.pbtnCancelMergeTicket.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancelMergeTicket.CheckText = null;
            this.pbtnCancelMergeTicket.FirstGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancelMergeTicket.Flag = ((long)(0));
            this.pbtnCancelMergeTicket.Font = new System.Drawing.Font("宋体", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.pbtnCancelMergeTicket.ForeColor = System.Drawing.Color.White;
            this.pbtnCancelMergeTicket.GradualAlign = PosBar.GradualMethod.TopToBottom;
            this.pbtnCancelMergeTicket.HalfFaceWidth = 0;
            this.pbtnCancelMergeTicket.HeadLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(150)))), ((int)(((byte)(92)))));
            this.pbtnCancelMergeTicket.HeadLined = false;
            this.pbtnCancelMergeTicket.Image = null;
            this.pbtnCancelMergeTicket.IsEnableColor = true;
            this.pbtnCancelMergeTicket.KeepMessage = null;
            this.pbtnCancelMergeTicket.Location = new System.Drawing.Point(163, 1);
            this.pbtnCancelMergeTicket.MaxImageSize = new System.Drawing.Point(0, 0);
            this.pbtnCancelMergeTicket.Name = "pbtnCancelMergeTicket";
            this.pbtnCancelMergeTicket.OverColor = null;
            this.pbtnCancelMergeTicket.Radius = 2;
            this.pbtnCancelMergeTicket.SecondGradualColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(159)))), ((int)(((byte)(135)))));
            this.pbtnCancelMergeTicket.Size = new System.Drawing.Size(60, 40);
            this.pbtnCancelMergeTicket.TabIndex = 0;
            this.pbtnCancelMergeTicket.TabStop = false;
            this.pbtnCancelMergeTicket.Text = "取消";
            this.pbtnCancelMergeTicket.Click += new System.EventHandler(this.pbtnCancelMergeTicket_Click);
            // 
            // ucTakeOrderTable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pnlContent);
            this.DoubleBuffered = true;
            this.Name = "ucTakeOrderTable";
            this.Size = new System.Drawing.Size(1023, 666);
            this.Load += new System.EventHandler(this.ucTakeOrderTable_Load);
            this.Resize += new System.EventHandler(this.ucTakeOrderTable_Resize);
            this.pnlContent.ResumeLayout(false);
            this.pnlOrder.ResumeLayout(false);
            this.pnlOrderPager.ResumeLayout(false);
            this.panelFilter.ResumeLayout(false);
            this.areaListSwitchpanel.ResumeLayout(false);
            this.pnlOrderTitle.ResumeLayout(false);
            this.pnlOrderTitle.PerformLayout();
            this.pnlMergeTicket.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
