namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    partial class EditDomainItemView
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblReason = new FenreLor.Controls.MetroLabel();
            this.cmbReason = new FenreLor.Controls.MetroComboBox();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.lblQuantity = new FenreLor.Controls.MetroLabel();
            this.txtQuantity = new FenreLor.Controls.MetroTextBox();
            this.cmbUnit = new FenreLor.Controls.MetroComboBox();
            this.lblUnit = new FenreLor.Controls.MetroLabel();
            this.lblStock = new FenreLor.Controls.MetroLabel();
            this.lblReason.SuspendLayout();
            this.lblQuantity.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblReason
            // 
            this.lblReason.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblReason.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
            this.lblReason.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblReason.Controls.Add(this.cmbReason);
            this.lblReason.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblReason.Icon = null;
            this.lblReason.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblReason.Location = new System.Drawing.Point(468, 1);
            this.lblReason.Margin = new System.Windows.Forms.Padding(0);
            this.lblReason.Name = "lblReason";
            this.lblReason.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblReason.Size = new System.Drawing.Size(216, 48);
            this.lblReason.Style = "PurchaseStockItemsView.Color";
            this.lblReason.TabIndex = 4;
            this.lblReason.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblReason.UseSelectable = true;

            // 
            // cmbReason
            // 
            this.cmbReason.FontSize = FenreLor.MetroComboBoxSize.Tall;
            this.cmbReason.FormattingEnabled = true;
            this.cmbReason.ItemHeight = 29;
            this.cmbReason.ItemStyle = "WhiteAccentColor";
            this.cmbReason.Location = new System.Drawing.Point(8, 7);
            this.cmbReason.Name = "cmbReason";
            this.cmbReason.Size = new System.Drawing.Size(193, 35);
            this.cmbReason.Style = "WhiteAccentColor";
            this.cmbReason.TabIndex = 2;
            this.cmbReason.UseSelectable = true;
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblBuyPrice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(230, 1);
            this.lblBuyPrice.Margin = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
            this.lblBuyPrice.Size = new System.Drawing.Size(124, 48);
            this.lblBuyPrice.Style = "PurchaseStockItemsView.Color";
            this.lblBuyPrice.TabIndex = 2;
            this.lblBuyPrice.Text = "999";
            this.lblBuyPrice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblBuyPrice.UseSelectable = true;
            // 
            // lblQuantity
            // 
            this.lblQuantity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
            this.lblQuantity.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblQuantity.Controls.Add(this.txtQuantity);
            this.lblQuantity.Icon = null;
            this.lblQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblQuantity.Location = new System.Drawing.Point(354, 1);
            this.lblQuantity.Margin = new System.Windows.Forms.Padding(0);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(114, 48);
            this.lblQuantity.Style = "PurchaseStockItemsView.Color";
            this.lblQuantity.TabIndex = 3;
            this.lblQuantity.UseSelectable = true;
            // 
            // txtQuantity
            // 
            this.txtQuantity.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtQuantity.AutoSelectAllText = true;
            this.txtQuantity.Border = new System.Windows.Forms.Padding(1);
            this.txtQuantity.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtQuantity.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtQuantity.IsNumberValidation = true;
            this.txtQuantity.Lines = new string[0];
            this.txtQuantity.Location = new System.Drawing.Point(7, 8);
            this.txtQuantity.MaxLength = 32767;
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Padding = new System.Windows.Forms.Padding(6, 5, 10, 0);
            this.txtQuantity.PasswordChar = '\0';
            this.txtQuantity.PromptText = "0";
            this.txtQuantity.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtQuantity.SelectedText = "";
            this.txtQuantity.SelectionStart = 0;
            this.txtQuantity.Size = new System.Drawing.Size(101, 34);
            this.txtQuantity.Style = "WhiteAccentColorImportantText";
            this.txtQuantity.TabIndex = 20;
            this.txtQuantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtQuantity.UseSelectable = true;
            this.txtQuantity.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtQuantity_KeyUp);
            // 
            // cmbUnit
            //  
            this.cmbUnit.FontSize = FenreLor.MetroComboBoxSize.Tall;
            this.cmbUnit.FormattingEnabled = true;
            this.cmbUnit.ItemHeight = 29;
            this.cmbUnit.ItemStyle = "WhiteAccentColor";
            this.cmbUnit.Location = new System.Drawing.Point(8, 8);
            this.cmbUnit.Name = "cmbUnit";
            this.cmbUnit.Size = new System.Drawing.Size(90, 35);
            this.cmbUnit.Style = "WhiteAccentColor";
            this.cmbUnit.TabIndex = 1;
            this.cmbUnit.UseSelectable = true;
            // 
            // lblUnit
            // 
            this.lblUnit.Border = new System.Windows.Forms.Padding(0);
            this.lblUnit.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblUnit.Icon = null;
            this.lblUnit.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblUnit.Location = new System.Drawing.Point(0, 1);
            this.lblUnit.Margin = new System.Windows.Forms.Padding(0);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblUnit.Size = new System.Drawing.Size(106, 48);
            this.lblUnit.Style = "WhiteAccentColor"; 
            this.lblUnit.TabIndex = 1;
            this.lblUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStock
            // 
            this.lblStock.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))); 
            this.lblStock.Border = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.lblStock.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblStock.Icon = null;
            this.lblStock.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblStock.Location = new System.Drawing.Point(106, 0);
            this.lblStock.Margin = new System.Windows.Forms.Padding(0);
            this.lblStock.Name = "lblStock";
            this.lblStock.Padding = new System.Windows.Forms.Padding(0, 0, 18, 0);
            this.lblStock.Size = new System.Drawing.Size(124, 48);
            this.lblStock.Style = "PurchaseStockItemsView.Color";
            this.lblStock.TabIndex = 5;
            this.lblStock.Text = "999";
            this.lblStock.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblStock.UseSelectable = true;
            // 
            // EditDomainItemView
            //  
            this.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.Controls.Add(this.lblStock);
            this.Controls.Add(this.cmbUnit);
            this.Controls.Add(this.lblQuantity);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblReason);
            this.HeaderHeight = 0;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "EditDomainItemView";
            this.Size = new System.Drawing.Size(684, 50);
            this.Style = "WhiteAccentColor"; 
            this.lblReason.ResumeLayout(false);
            this.lblReason.PerformLayout();
            this.lblQuantity.ResumeLayout(false);
            this.lblQuantity.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        private FenreLor.Controls.MetroLabel lblReason;
        private FenreLor.Controls.MetroLabel lblBuyPrice;
        private FenreLor.Controls.MetroLabel lblQuantity;
        private FenreLor.Controls.MetroTextBox txtQuantity;
        private FenreLor.Controls.MetroComboBox cmbUnit;
        private FenreLor.Controls.MetroComboBox cmbReason;
        private FenreLor.Controls.MetroLabel lblUnit;
        private FenreLor.Controls.MetroLabel lblStock;
    }
}
