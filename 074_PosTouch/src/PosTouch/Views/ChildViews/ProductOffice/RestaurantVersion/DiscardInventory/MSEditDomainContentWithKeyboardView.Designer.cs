namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory {
    partial class MSEditDomainContentWithKeyboardView {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.listTitle = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.pFooter = new FenreLor.Controls.MetroPanel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(802, 360);
            this.pContent.TabIndex = 3;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 20;
            // 
            // listTitle
            // 
            this.listTitle.Border = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.listTitle.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.listTitle.Icon = null;
            this.listTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.listTitle.Location = new System.Drawing.Point(0, 0);
            this.listTitle.Name = "listTitle";
            this.listTitle.Size = new System.Drawing.Size(802, 40);
            this.listTitle.Style = "PurchaseStockAddLayout.GridTitle";
            this.listTitle.TabIndex = 16;
            this.listTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel6
            // 
            this.metroLabel6.AutoSize = true;
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(583, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(56, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 27;
            this.metroLabel6.Text = "报损原因";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(503, 11);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(42, 20);
            this.metroLabel5.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel5.TabIndex = 26;
            this.metroLabel5.Text = "报损量";
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.AutoSize = true;
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(383, 11);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(56, 20);
            this.lblBuyPrice.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblBuyPrice.TabIndex = 25;
            this.lblBuyPrice.Text = "报损单价";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(152, 11);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(28, 20);
            this.metroLabel3.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel3.TabIndex = 24;
            this.metroLabel3.Text = "单位";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(10, 11);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(28, 20);
            this.metroLabel1.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel1.TabIndex = 22;
            this.metroLabel1.Text = "规格";
            // 
            // pFooter
            // 
            this.pFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.pFooter.Border = new System.Windows.Forms.Padding(0);
            this.pFooter.Location = new System.Drawing.Point(0, 400);
            this.pFooter.Name = "pFooter";
            this.pFooter.Size = new System.Drawing.Size(802, 240);
            this.pFooter.Style = "PurchaseStockAddLayout.Bottom";
            this.pFooter.TabIndex = 28;
            this.pFooter.UseSelectable = true;
            // 
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(277, 11);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(56, 20);
            this.metroLabel2.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel2.TabIndex = 29;
            this.metroLabel2.Text = "报损库存";
            // 
            // MSEditDomainContentWithKeyboardView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.pFooter);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.metroLabel5);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "MSEditDomainContentWithKeyboardView";
            this.Size = new System.Drawing.Size(802, 640);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private FenreLor.Controls.MetroScrollablePanel pContent;
        private FenreLor.Controls.MetroLabel listTitle;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel lblBuyPrice;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroPanel pFooter;
        private FenreLor.Controls.MetroLabel metroLabel2;
    }
}
