namespace PosTouch.Views.ChildViews.ShoppingCard
{
    partial class PromotionCouponBatchView
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mpnlSearch = new FenreLor.Controls.MetroPanel();
            this.btnCloseBatch = new FenreLor.Controls.MetroButton();
            this.mbtnChange = new FenreLor.Controls.MetroButton();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.mtxtCouponEnd = new FenreLor.Controls.MetroTextBox();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.mlabCouponText = new FenreLor.Controls.MetroLabel();
            this.mlabName = new FenreLor.Controls.MetroLabel();
            this.mbtnSearch = new FenreLor.Controls.MetroButton();
            this.mtxtCouponBegin = new FenreLor.Controls.MetroTextBox();
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.btnPrevious = new FenreLor.Controls.MetroButton();
            this.btnNext = new FenreLor.Controls.MetroButton();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.lblRealPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel4 = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.mpnlSearch.SuspendLayout();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mpnlSearch
            // 
            this.mpnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mpnlSearch.AutoSize = true;
            this.mpnlSearch.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.mpnlSearch.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.mpnlSearch.Controls.Add(this.btnCloseBatch);
            this.mpnlSearch.Controls.Add(this.mbtnChange);
            this.mpnlSearch.Controls.Add(this.metroLabel2);
            this.mpnlSearch.Controls.Add(this.mtxtCouponEnd);
            this.mpnlSearch.Controls.Add(this.metroLabel1);
            this.mpnlSearch.Controls.Add(this.mlabCouponText);
            this.mpnlSearch.Controls.Add(this.mlabName);
            this.mpnlSearch.Controls.Add(this.mbtnSearch);
            this.mpnlSearch.Controls.Add(this.mtxtCouponBegin);
            this.mpnlSearch.Location = new System.Drawing.Point(0, 0);
            this.mpnlSearch.Name = "mpnlSearch";
            this.mpnlSearch.Size = new System.Drawing.Size(1024, 140);
            this.mpnlSearch.Style = "SubheadAccentColor2";
            this.mpnlSearch.TabIndex = 11;
            this.mpnlSearch.UseSelectable = true;
            // 
            // btnCloseBatch
            // 
            this.btnCloseBatch.Border = new System.Windows.Forms.Padding(0);
            this.btnCloseBatch.EnableSelectable = true;
            this.btnCloseBatch.FullImage = null;
            this.btnCloseBatch.Icon = null;
            this.btnCloseBatch.IconAlign = null;
            this.btnCloseBatch.IconRectangle = new System.Drawing.Rectangle(0, 0, 40, 40);
            this.btnCloseBatch.Location = new System.Drawing.Point(954, 51);
            this.btnCloseBatch.Name = "btnCloseBatch";
            this.btnCloseBatch.Radius = -1;
            this.btnCloseBatch.Size = new System.Drawing.Size(40, 40);
            this.btnCloseBatch.TabIndex = 10;
            this.btnCloseBatch.UseSelectable = true;
            // 
            // mbtnChange
            // 
            this.mbtnChange.Border = new System.Windows.Forms.Padding(0);
            this.mbtnChange.EnableSelectable = true;
            this.mbtnChange.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mbtnChange.FullImage = null;
            this.mbtnChange.Icon = null;
            this.mbtnChange.IconAlign = null;
            this.mbtnChange.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mbtnChange.Location = new System.Drawing.Point(771, 20);
            this.mbtnChange.Name = "mbtnChange";
            this.mbtnChange.Radius = -1;
            this.mbtnChange.Size = new System.Drawing.Size(100, 30);
            this.mbtnChange.Style = "AdditionalAccentColor";
            this.mbtnChange.TabIndex = 9;
            this.mbtnChange.Text = "更换";
            this.mbtnChange.UseSelectable = true;
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(457, 87);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(17, 21);
            this.metroLabel2.Style = "GrayAccentColorSubtext";
            this.metroLabel2.TabIndex = 8;
            this.metroLabel2.Text = "—";
            // 
            // mtxtCouponEnd
            // 
            this.mtxtCouponEnd.AutoSelectAllText = true;
            this.mtxtCouponEnd.Border = new System.Windows.Forms.Padding(1);
            this.mtxtCouponEnd.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mtxtCouponEnd.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mtxtCouponEnd.Lines = new string[0];
            this.mtxtCouponEnd.Location = new System.Drawing.Point(491, 73);
            this.mtxtCouponEnd.MaxLength = 32767;
            this.mtxtCouponEnd.Name = "mtxtCouponEnd";
            this.mtxtCouponEnd.Padding = new System.Windows.Forms.Padding(14, 13, 1, 0);
            this.mtxtCouponEnd.PasswordChar = '\0';
            this.mtxtCouponEnd.PromptText = "输入终止礼券券号";
            this.mtxtCouponEnd.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.mtxtCouponEnd.SelectedText = "";
            this.mtxtCouponEnd.SelectionStart = 0;
            this.mtxtCouponEnd.Size = new System.Drawing.Size(260, 50);
            this.mtxtCouponEnd.Style = "WhiteAccentColorSubtext";
            this.mtxtCouponEnd.TabIndex = 7;
            this.mtxtCouponEnd.UseSelectable = true;
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(94, 87);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(80, 21);
            this.metroLabel1.Style = "GrayAccentColorSubtext";
            this.metroLabel1.TabIndex = 6;
            this.metroLabel1.Text = "礼券范围：";
            // 
            // mlabCouponText
            // 
            this.mlabCouponText.AutoSize = true;
            this.mlabCouponText.Border = new System.Windows.Forms.Padding(0);
            this.mlabCouponText.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mlabCouponText.Icon = null;
            this.mlabCouponText.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mlabCouponText.Location = new System.Drawing.Point(184, 27);
            this.mlabCouponText.Name = "mlabCouponText";
            this.mlabCouponText.Size = new System.Drawing.Size(5, 21);
            this.mlabCouponText.Style = "GrayAccentColorSubtext";
            this.mlabCouponText.TabIndex = 5;
            this.mlabCouponText.Text = " ";
            // 
            // mlabName
            // 
            this.mlabName.AutoSize = true;
            this.mlabName.Border = new System.Windows.Forms.Padding(0);
            this.mlabName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mlabName.Icon = null;
            this.mlabName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mlabName.Location = new System.Drawing.Point(94, 27);
            this.mlabName.Name = "mlabName";
            this.mlabName.Size = new System.Drawing.Size(80, 21);
            this.mlabName.Style = "GrayAccentColorSubtext";
            this.mlabName.TabIndex = 4;
            this.mlabName.Text = "礼券名称：";
            // 
            // mbtnSearch
            // 
            this.mbtnSearch.Border = new System.Windows.Forms.Padding(0);
            this.mbtnSearch.EnableSelectable = true;
            this.mbtnSearch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mbtnSearch.FullImage = null;
            this.mbtnSearch.Icon = null;
            this.mbtnSearch.IconAlign = null;
            this.mbtnSearch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mbtnSearch.Location = new System.Drawing.Point(771, 73);
            this.mbtnSearch.Name = "mbtnSearch";
            this.mbtnSearch.Radius = -1;
            this.mbtnSearch.Size = new System.Drawing.Size(100, 50);
            this.mbtnSearch.Style = "PrimaryHueFixedBorder";
            this.mbtnSearch.TabIndex = 3;
            this.mbtnSearch.Text = "搜索";
            this.mbtnSearch.UseSelectable = true;
            // 
            // mtxtCouponBegin
            // 
            this.mtxtCouponBegin.AutoSelectAllText = true;
            this.mtxtCouponBegin.Border = new System.Windows.Forms.Padding(1);
            this.mtxtCouponBegin.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mtxtCouponBegin.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.mtxtCouponBegin.Lines = new string[0];
            this.mtxtCouponBegin.Location = new System.Drawing.Point(189, 73);
            this.mtxtCouponBegin.MaxLength = 32767;
            this.mtxtCouponBegin.Name = "mtxtCouponBegin";
            this.mtxtCouponBegin.Padding = new System.Windows.Forms.Padding(14, 13, 1, 0);
            this.mtxtCouponBegin.PasswordChar = '\0';
            this.mtxtCouponBegin.PromptText = "输入起始礼券券号";
            this.mtxtCouponBegin.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.mtxtCouponBegin.SelectedText = "";
            this.mtxtCouponBegin.SelectionStart = 0;
            this.mtxtCouponBegin.Size = new System.Drawing.Size(260, 50);
            this.mtxtCouponBegin.Style = "WhiteAccentColorSubtext";
            this.mtxtCouponBegin.TabIndex = 2;
            this.mtxtCouponBegin.UseSelectable = true;
            // 
            // pContent
            // 
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.Location = new System.Drawing.Point(62, 180);
            this.pContent.Name = "pContent";
            this.pContent.Size = new System.Drawing.Size(900, 398);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 14;
            this.pContent.UseSelectable = true;
            // 
            // btnPrevious
            // 
            this.btnPrevious.Border = new System.Windows.Forms.Padding(0);
            this.btnPrevious.EnableSelectable = true;
            this.btnPrevious.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnPrevious.FullImage = null;
            this.btnPrevious.Icon = null;
            this.btnPrevious.IconAlign = null;
            this.btnPrevious.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnPrevious.Location = new System.Drawing.Point(22, 329);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Radius = -1;
            this.btnPrevious.Size = new System.Drawing.Size(16, 52);
            this.btnPrevious.Style = "";
            this.btnPrevious.TabIndex = 15;
            this.btnPrevious.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPrevious.UseSelectable = true;
            // 
            // btnNext
            // 
            this.btnNext.Border = new System.Windows.Forms.Padding(0);
            this.btnNext.EnableSelectable = true;
            this.btnNext.FullImage = null;
            this.btnNext.Icon = null;
            this.btnNext.IconAlign = null;
            this.btnNext.IconRectangle = new System.Drawing.Rectangle(0, 0, 16, 52);
            this.btnNext.Location = new System.Drawing.Point(988, 329);
            this.btnNext.Name = "btnNext";
            this.btnNext.Radius = -1;
            this.btnNext.Size = new System.Drawing.Size(16, 52);
            this.btnNext.Style = "";
            this.btnNext.TabIndex = 16;
            this.btnNext.UseSelectable = true;
            // 
            // metroPanel1
            // 
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.lblRealPrice);
            this.metroPanel1.Controls.Add(this.metroLabel5);
            this.metroPanel1.Controls.Add(this.metroLabel3);
            this.metroPanel1.Controls.Add(this.metroLabel4);
            this.metroPanel1.Controls.Add(this.metroLabel6);
            this.metroPanel1.Location = new System.Drawing.Point(62, 140);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(900, 40);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 17;
            this.metroPanel1.UseSelectable = true;
            // 
            // lblRealPrice
            // 
            this.lblRealPrice.AutoSize = true;
            this.lblRealPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblRealPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblRealPrice.Icon = null;
            this.lblRealPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblRealPrice.Location = new System.Drawing.Point(827, 8);
            this.lblRealPrice.Name = "lblRealPrice";
            this.lblRealPrice.Size = new System.Drawing.Size(32, 21);
            this.lblRealPrice.Style = "WhiteAccentColorSubtext";
            this.lblRealPrice.TabIndex = 8;
            this.lblRealPrice.Text = "售价";
            this.lblRealPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(712, 8);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(48, 21);
            this.metroLabel5.Style = "WhiteAccentColorSubtext";
            this.metroLabel5.TabIndex = 6;
            this.metroLabel5.Text = "原售价";
            this.metroLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(235, 8);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(32, 21);
            this.metroLabel3.Style = "WhiteAccentColorSubtext";
            this.metroLabel3.TabIndex = 4;
            this.metroLabel3.Text = "名称";
            // 
            // metroLabel4
            // 
            this.metroLabel4.AutoSize = true;
            this.metroLabel4.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel4.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel4.Icon = null;
            this.metroLabel4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel4.Location = new System.Drawing.Point(490, 8);
            this.metroLabel4.Name = "metroLabel4";
            this.metroLabel4.Size = new System.Drawing.Size(48, 21);
            this.metroLabel4.Style = "WhiteAccentColorSubtext";
            this.metroLabel4.TabIndex = 3;
            this.metroLabel4.Text = "有效期";
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(10, 8);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(32, 21);
            this.metroLabel6.Style = "WhiteAccentColorSubtext";
            this.metroLabel6.TabIndex = 2;
            this.metroLabel6.Text = "券号";
            // 
            // PromotionCouponBatchView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.mpnlSearch);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PromotionCouponBatchView";
            this.Size = new System.Drawing.Size(1024, 578);
            this.Style = "WhiteAccentColor";
            this.mpnlSearch.ResumeLayout(false);
            this.mpnlSearch.PerformLayout();
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FenreLor.Controls.MetroPanel mpnlSearch;
        private FenreLor.Controls.MetroButton mbtnSearch;
        private FenreLor.Controls.MetroTextBox mtxtCouponBegin;
        private FenreLor.Controls.MetroLabel mlabName;
        private FenreLor.Controls.MetroLabel mlabCouponText;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel metroLabel2;
        private FenreLor.Controls.MetroTextBox mtxtCouponEnd;
        private FenreLor.Controls.MetroButton mbtnChange;
        private FenreLor.Controls.MetroButton btnCloseBatch;
        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroButton btnPrevious;
        private FenreLor.Controls.MetroButton btnNext;
        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel4;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel lblRealPrice;
    }
}
