namespace PosTouch.Views.ChildViews.Inventory.PurchaseStock
{
    partial class PurchaseStockSzieView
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
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.txtStock = new FenreLor.Controls.MetroTextBox();
            this.labSize = new FenreLor.Controls.MetroLabel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroPanel1
            // 
            this.metroPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.metroPanel1.Controls.Add(this.txtStock);
            this.metroPanel1.Location = new System.Drawing.Point(169, 0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(179, 50);
            this.metroPanel1.Style = "PurchaseStockItemsView.Color";
            this.metroPanel1.TabIndex = 0;
            this.metroPanel1.UseSelectable = true;
            // 
            // txtStock
            // 
            this.txtStock.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtStock.Border = new System.Windows.Forms.Padding(1);
            this.txtStock.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtStock.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtStock.Lines = new string[0];
            this.txtStock.Location = new System.Drawing.Point(7, 8);
            this.txtStock.MaxLength = 32767;
            this.txtStock.Name = "txtStock";
            this.txtStock.Padding = new System.Windows.Forms.Padding(6, 5, 10, 0);
            this.txtStock.PasswordChar = '\0';
            this.txtStock.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtStock.SelectedText = "";
            this.txtStock.Size = new System.Drawing.Size(164, 34);
            this.txtStock.Style = "WhiteAccentColorImportantText";
            this.txtStock.TabIndex = 9;
            this.txtStock.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtStock.UseSelectable = true;
            // 
            // labSize
            // 
            this.labSize.Border = new System.Windows.Forms.Padding(1, 0, 0, 1);
            this.labSize.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labSize.Icon = null;
            this.labSize.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labSize.Location = new System.Drawing.Point(0, 0);
            this.labSize.Name = "labSize";
            this.labSize.Padding = new System.Windows.Forms.Padding(20, 14, 0, 0);
            this.labSize.Size = new System.Drawing.Size(168, 50);
            this.labSize.Style = "PurchaseStockItemsView.Color";
            this.labSize.TabIndex = 1;
            this.labSize.Text = "metroLabel1";
            // 
            // PurchaseStockSzieView
            // 
            this.Controls.Add(this.labSize);
            this.Controls.Add(this.metroPanel1);
            this.Name = "PurchaseStockSzieView";
            this.Size = new System.Drawing.Size(352, 50);
            this.metroPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel labSize;
        private FenreLor.Controls.MetroTextBox txtStock;
    }
}
