using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock
{
    partial class MSEditDomainContentView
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
            this.pnlFooter = new FenreLor.Controls.MetroPanel();
            this.btnKeyboard = new FenreLor.Controls.MetroButton();
            this.btnConfirm = new FenreLor.Controls.MetroButton();
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.listTitle = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.metroLabel5 = new FenreLor.Controls.MetroLabel();
            this.lblBuyPrice = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.pnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlFooter
            // 
            this.pnlFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.pnlFooter.Border = new System.Windows.Forms.Padding(0);
            this.pnlFooter.Controls.Add(this.btnKeyboard);
            this.pnlFooter.Controls.Add(this.btnConfirm);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 580);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(696, 60);
            this.pnlFooter.Style = "PurchaseStockAddLayout.Bottom";
            this.pnlFooter.TabIndex = 2;
            this.pnlFooter.UseSelectable = true;
            // 
            // btnKeyboard
            // 
            this.btnKeyboard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btnKeyboard.Border = new System.Windows.Forms.Padding(0);
            this.btnKeyboard.EnableSelectable = true;
            this.btnKeyboard.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnKeyboard.FullImage = null;
            this.btnKeyboard.Icon = null;
            this.btnKeyboard.IconAlign = null;
            this.btnKeyboard.IconRectangle = new System.Drawing.Rectangle(17, 23, 21, 13);
            this.btnKeyboard.Location = new System.Drawing.Point(1, 1);
            this.btnKeyboard.Name = "btnKeyboard";
            this.btnKeyboard.Radius = -1;
            this.btnKeyboard.Size = new System.Drawing.Size(55, 58);
            this.btnKeyboard.Style = "SubheadAccentColor";
            this.btnKeyboard.TabIndex = 19;
            this.btnKeyboard.TabStop = false;
            this.btnKeyboard.UseSelectable = true;
            // 
            // btnConfirm
            // 
            this.btnConfirm.Border = new System.Windows.Forms.Padding(0);
            this.btnConfirm.EnableSelectable = true;
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.FullImage = null;
            this.btnConfirm.Icon = null;
            this.btnConfirm.IconAlign = null;
            this.btnConfirm.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnConfirm.Location = new System.Drawing.Point(518, 11);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Radius = 0;
            this.btnConfirm.Size = new System.Drawing.Size(160, 40);
            this.btnConfirm.Style = "Menu";
            this.btnConfirm.TabIndex = 17;
            this.btnConfirm.TabStop = false;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseSelectable = true;
            // 
            // pContent
            // 
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.White;
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 40);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(696, 540);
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
            this.listTitle.Size = new System.Drawing.Size(696, 40);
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
            this.metroLabel6.Location = new System.Drawing.Point(542, 11);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(56, 20);
            this.metroLabel6.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel6.TabIndex = 27;
            this.metroLabel6.Text = "盘点数量";
            // 
            // metroLabel5
            // 
            this.metroLabel5.AutoSize = true;
            this.metroLabel5.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel5.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel5.Icon = null;
            this.metroLabel5.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel5.Location = new System.Drawing.Point(630, 11);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(56, 20);
            this.metroLabel5.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel5.TabIndex = 26;
            this.metroLabel5.Text = "差异数量";
            // 
            // lblBuyPrice
            // 
            this.lblBuyPrice.AutoSize = true;
            this.lblBuyPrice.Border = new System.Windows.Forms.Padding(0);
            this.lblBuyPrice.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblBuyPrice.Icon = null;
            this.lblBuyPrice.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblBuyPrice.Location = new System.Drawing.Point(448, 11);
            this.lblBuyPrice.Name = "lblBuyPrice";
            this.lblBuyPrice.Size = new System.Drawing.Size(56, 20);
            this.lblBuyPrice.Style = "PurchaseStockAddLayout.GridTitle";
            this.lblBuyPrice.TabIndex = 25;
            this.lblBuyPrice.Text = "系统库存";
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(240, 11);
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
            // metroLabel2
            // 
            this.metroLabel2.AutoSize = true;
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(360, 11);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(56, 20);
            this.metroLabel2.Style = "PurchaseStockAddLayout.GridTitle";
            this.metroLabel2.TabIndex = 30;
            this.metroLabel2.Text = "盘点单价";
            // 
            // MSEditDomainContentView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.metroLabel5);
            this.Controls.Add(this.lblBuyPrice);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.listTitle);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.pnlFooter);
            this.HeaderHeight = 0;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "MSEditDomainContentView";
            this.Size = new System.Drawing.Size(696, 640);
            this.pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private FenreLor.Controls.MetroPanel pnlFooter;
        private FenreLor.Controls.MetroScrollablePanel pContent;
        private FenreLor.Controls.MetroButton btnConfirm;
        private FenreLor.Controls.MetroButton btnKeyboard;
        private FenreLor.Controls.MetroLabel listTitle;
        private FenreLor.Controls.MetroLabel metroLabel6;
        private FenreLor.Controls.MetroLabel metroLabel5;
        private FenreLor.Controls.MetroLabel lblBuyPrice;
        private FenreLor.Controls.MetroLabel metroLabel3;
        private FenreLor.Controls.MetroLabel metroLabel1;
        private FenreLor.Controls.MetroLabel metroLabel2;

        #region IWinFormView 成员

        /// <summary>
        /// 需要针对IView的事件绑定
        /// </summary>
        string IWinFormView.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion
    }
}
