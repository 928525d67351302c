namespace PosTouch.Views.ChildViews.Deposit
{
    partial class DepositProductItemView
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
            this.txtDepositQuantity = new FenreLor.Controls.MetroTextBox();
            this.lblQuantity = new FenreLor.Controls.MetroLabel();
            this.lblPrice = new FenreLor.Controls.MetroLabel();
            this.lblName = new FenreLor.Controls.MetroLabel();
            this.lblPromotionPrice = new FenreLor.Controls.MetroLabel();
            this.lblAlreadyDepositQuantity = new FenreLor.Controls.MetroLabel();
            this.lblBatch = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // txtDepositQuantity
            // 
            this.txtDepositQuantity.AutoSelectAllText = true;
            this.txtDepositQuantity.Border = new System.Windows.Forms.Padding(1);
            this.txtDepositQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtDepositQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtDepositQuantity.IsNumberValidation = true;
            this.txtDepositQuantity.Lines = new string[] {
        "2"};
            this.txtDepositQuantity.Location = new System.Drawing.Point(912, 13);
            this.txtDepositQuantity.MaxLength = 32767;
            this.txtDepositQuantity.Name = "txtDepositQuantity";
            this.txtDepositQuantity.Padding = new System.Windows.Forms.Padding(0, 5, 5, 0);
            this.txtDepositQuantity.PasswordChar = '\0';
            this.txtDepositQuantity.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtDepositQuantity.SelectedText = "";
            this.txtDepositQuantity.SelectionStart = 0;
            this.txtDepositQuantity.Size = new System.Drawing.Size(100, 35);
            this.txtDepositQuantity.Style = "WhiteAccentColorImportantText";
            this.txtDepositQuantity.TabIndex = 19;
            this.txtDepositQuantity.Text = "2";
            this.txtDepositQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtDepositQuantity.UseSelectable = true;
            // 
            // lblQuantity
            // 
            this.lblQuantity.Border = new System.Windows.Forms.Padding(0);
            this.lblQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new System.Drawing.Point(600, 0);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblQuantity.Size = new System.Drawing.Size(150, 59);
            this.lblQuantity.Style = "WhiteAccentColor";
            this.lblQuantity.TabIndex = 17;
            this.lblQuantity.Text = "10";
            this.lblQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblPrice
            // 
            this.lblPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblPrice.Icon = null;
            this.lblPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblPrice.Location = new System.Drawing.Point(300, 0);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblPrice.Size = new System.Drawing.Size(150, 59);
            this.lblPrice.Style = "WhiteAccentColor";
            this.lblPrice.TabIndex = 16;
            this.lblPrice.Text = "10";
            this.lblPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblName
            // 
            this.lblName.Border = new System.Windows.Forms.Padding(0);
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblName.Icon = null;
            this.lblName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblName.Location = new System.Drawing.Point(20, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(188, 59);
            this.lblName.Style = "WhiteAccentColor";
            this.lblName.TabIndex = 13;
            this.lblName.Text = "商品名称\r\n12345678910";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblName.WrapToLine = true;
            // 
            // lblPromotionPrice
            // 
            this.lblPromotionPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblPromotionPrice.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblPromotionPrice.Icon = null;
            this.lblPromotionPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblPromotionPrice.Location = new System.Drawing.Point(450, 0);
            this.lblPromotionPrice.Name = "lblPromotionPrice";
            this.lblPromotionPrice.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblPromotionPrice.Size = new System.Drawing.Size(150, 59);
            this.lblPromotionPrice.Style = "WhiteAccentColor";
            this.lblPromotionPrice.TabIndex = 21;
            this.lblPromotionPrice.Text = "10";
            this.lblPromotionPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAlreadyDepositQuantity
            // 
            this.lblAlreadyDepositQuantity.Border = new System.Windows.Forms.Padding(0);
            this.lblAlreadyDepositQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblAlreadyDepositQuantity.Icon = null;
            this.lblAlreadyDepositQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblAlreadyDepositQuantity.Location = new System.Drawing.Point(750, 0);
            this.lblAlreadyDepositQuantity.Name = "lblAlreadyDepositQuantity";
            this.lblAlreadyDepositQuantity.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblAlreadyDepositQuantity.Size = new System.Drawing.Size(150, 59);
            this.lblAlreadyDepositQuantity.Style = "WhiteAccentColor";
            this.lblAlreadyDepositQuantity.TabIndex = 22;
            this.lblAlreadyDepositQuantity.Text = "10";
            this.lblAlreadyDepositQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBatch
            // 
            this.lblBatch.Border = new System.Windows.Forms.Padding(0);
            this.lblBatch.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblBatch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblBatch.Icon = null;
            this.lblBatch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBatch.Location = new System.Drawing.Point(208, 0);
            this.lblBatch.Name = "lblBatch";
            this.lblBatch.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lblBatch.Size = new System.Drawing.Size(81, 59);
            this.lblBatch.Style = "WhiteAccentColorWarningText";
            this.lblBatch.TabIndex = 23;
            this.lblBatch.Text = "选择批次";
            this.lblBatch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DepositProductItemView
            // 
            this.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.Controls.Add(this.lblBatch);
            this.Controls.Add(this.lblAlreadyDepositQuantity);
            this.Controls.Add(this.lblPromotionPrice);
            this.Controls.Add(this.txtDepositQuantity);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.lblPrice);
            this.Controls.Add(this.lblName);
            this.Name = "DepositProductItemView";
            this.Size = new System.Drawing.Size(1024, 60);
            this.Style = "WhiteAccentColor";
            this.ResumeLayout(false);

        }

        #endregion

        private FenreLor.Controls.MetroLabel lblName;
        private FenreLor.Controls.MetroLabel lblPrice;
        private FenreLor.Controls.MetroLabel lblQuantity;
        private FenreLor.Controls.MetroTextBox txtDepositQuantity;
        private FenreLor.Controls.MetroLabel lblPromotionPrice;
        private FenreLor.Controls.MetroLabel lblAlreadyDepositQuantity;
        private FenreLor.Controls.MetroLabel lblBatch;
    }
}
