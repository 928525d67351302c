using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Products.ProductPackage
{
    public partial class ProductPackageView
    {
        MetroButton btnClose;
        MetroLabel labTitle;
        MetroPanel metroPanel1;
        MetroPanel metroPanel2;
        MetroButton btnAssemble;
        MetroButton btnUnpacking;

        MetroTextBox txtSearch;
        MetroButton btnSearch;
        private MetroLabel metroLabel1;
        MetroLabel labUnpackingOrAssemble;
        MetroScrollablePanel pContent;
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

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.labUnpackingOrAssemble = new FenreLor.Controls.MetroLabel();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.btnSearch = new FenreLor.Controls.MetroButton();
            this.txtSearch = new FenreLor.Controls.MetroTextBox();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.btnAssemble = new FenreLor.Controls.MetroButton();
            this.btnUnpacking = new FenreLor.Controls.MetroButton();
            this.labTitle = new FenreLor.Controls.MetroLabel();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.pContent = new FenreLor.Controls.MetroScrollablePanel();
            this.metroPanel2.SuspendLayout();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // metroPanel2
            // 
            this.metroPanel2.BackColor = System.Drawing.Color.White;
            this.metroPanel2.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel2.Controls.Add(this.labUnpackingOrAssemble);
            this.metroPanel2.Controls.Add(this.metroLabel1);
            this.metroPanel2.Controls.Add(this.btnSearch);
            this.metroPanel2.Controls.Add(this.txtSearch);
            this.metroPanel2.Location = new System.Drawing.Point(160, 48);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(400, 100);
            this.metroPanel2.TabIndex = 106;
            // 
            // labUnpackingOrAssemble
            // 
            this.labUnpackingOrAssemble.AutoSize = true;
            this.labUnpackingOrAssemble.Border = new System.Windows.Forms.Padding(0);
            this.labUnpackingOrAssemble.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labUnpackingOrAssemble.Icon = null;
            this.labUnpackingOrAssemble.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labUnpackingOrAssemble.Location = new System.Drawing.Point(159, 80);
            this.labUnpackingOrAssemble.Name = "labUnpackingOrAssemble";
            this.labUnpackingOrAssemble.Size = new System.Drawing.Size(32, 21);
            this.labUnpackingOrAssemble.Style = "ProductPackageView.LableInfo";
            this.labUnpackingOrAssemble.TabIndex = 109;
            this.labUnpackingOrAssemble.Text = "拆包";
            // 
            // metroLabel1
            // 
            this.metroLabel1.AutoSize = true;
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(32, 80);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(334, 21);
            this.metroLabel1.Style = "CustomerHeardInformationView.Title";
            this.metroLabel1.TabIndex = 108;
            this.metroLabel1.Text = "请扫描或输入需要      的大件商品（完整条码）";
            // 
            // btnSearch
            // 
            this.btnSearch.Border = new System.Windows.Forms.Padding(0);
            this.btnSearch.EnableSelectable = true;
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnSearch.FullImage = null;
            this.btnSearch.Icon = null;
            this.btnSearch.IconAlign = null;
            this.btnSearch.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnSearch.Location = new System.Drawing.Point(280, 20);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Radius = 0;
            this.btnSearch.Size = new System.Drawing.Size(100, 40);
            this.btnSearch.Style = "ProductPackageView.ButtomSearch";
            this.btnSearch.TabIndex = 11;
            this.btnSearch.Text = "搜索";
            this.btnSearch.UseSelectable = true;
            // 
            // txtSearch
            // 
            this.txtSearch.AutoSelectAllText = true;
            this.txtSearch.Border = new System.Windows.Forms.Padding(1);
            this.txtSearch.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtSearch.IconRectangle = new System.Drawing.Rectangle(12, 12, 16, 16);
            this.txtSearch.IsNumberValidation = true;
            this.txtSearch.Lines = new string[0];
            this.txtSearch.Location = new System.Drawing.Point(20, 20);
            this.txtSearch.MaxLength = 32767;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Padding = new System.Windows.Forms.Padding(40, 8, 0, 0);
            this.txtSearch.PasswordChar = '\0';
            this.txtSearch.PromptText = "输入大件商品完整条码";
            this.txtSearch.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtSearch.SelectedText = "";
            this.txtSearch.SelectionStart = 0;
            this.txtSearch.Size = new System.Drawing.Size(260, 40);
            this.txtSearch.Style = "WhiteAccentColorImportantText";
            this.txtSearch.TabIndex = 10;
            this.txtSearch.UseSelectable = true;
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Controls.Add(this.btnAssemble);
            this.metroPanel1.Controls.Add(this.btnUnpacking);
            this.metroPanel1.Location = new System.Drawing.Point(0, 48);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(160, 432);
            this.metroPanel1.Style = "ProductPackageView";
            this.metroPanel1.TabIndex = 105;
            // 
            // btnAssemble
            // 
            this.btnAssemble.Border = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.btnAssemble.EnableSelectable = true;
            this.btnAssemble.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnAssemble.FullImage = null;
            this.btnAssemble.Icon = null;
            this.btnAssemble.IconAlign = null;
            this.btnAssemble.IconRectangle = new System.Drawing.Rectangle(16, 26, 48, 48);
            this.btnAssemble.Location = new System.Drawing.Point(0, 100);
            this.btnAssemble.Name = "btnAssemble";
            this.btnAssemble.Padding = new System.Windows.Forms.Padding(80, 0, 0, 0);
            this.btnAssemble.Radius = -1;
            this.btnAssemble.Size = new System.Drawing.Size(160, 100);
            this.btnAssemble.Style = "ProductPackageView";
            this.btnAssemble.TabIndex = 1;
            this.btnAssemble.Text = "组装";
            this.btnAssemble.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAssemble.UseSelectable = true;
            // 
            // btnUnpacking
            // 
            this.btnUnpacking.Border = new System.Windows.Forms.Padding(0);
            this.btnUnpacking.EnableSelectable = true;
            this.btnUnpacking.Font = new System.Drawing.Font("微软雅黑", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnUnpacking.FullImage = null;
            this.btnUnpacking.Icon = null;
            this.btnUnpacking.IconAlign = null;
            this.btnUnpacking.IconRectangle = new System.Drawing.Rectangle(16, 26, 48, 48);
            this.btnUnpacking.Location = new System.Drawing.Point(0, 0);
            this.btnUnpacking.Name = "btnUnpacking";
            this.btnUnpacking.Padding = new System.Windows.Forms.Padding(80, 0, 0, 0);
            this.btnUnpacking.Radius = -1;
            this.btnUnpacking.Size = new System.Drawing.Size(160, 100);
            this.btnUnpacking.Style = "ProductPackageView.Selected";
            this.btnUnpacking.TabIndex = 0;
            this.btnUnpacking.Text = "拆包";
            this.btnUnpacking.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnUnpacking.UseSelectable = true;
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Border = new System.Windows.Forms.Padding(0);
            this.labTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labTitle.Icon = null;
            this.labTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labTitle.Location = new System.Drawing.Point(12, 12);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(64, 21);
            this.labTitle.Style = "PrimaryHue";
            this.labTitle.TabIndex = 104;
            this.labTitle.Text = "组装拆包";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconAlign = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(20, 18, 24, 24);
            this.btnClose.Location = new System.Drawing.Point(511, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(48, 48);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 103;
            this.btnClose.UseSelectable = true;
            // 
            // pContent
            // 
            this.pContent.AutoScroll = true;
            this.pContent.AutoScrollbar = true;
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.HorizontalScrollbar = false;
            this.pContent.HorizontalScrollbarSize = 20;
            this.pContent.Location = new System.Drawing.Point(160, 148);
            this.pContent.Name = "pContent";
            this.pContent.ScrollbarStyle = "ScrollBar";
            this.pContent.Size = new System.Drawing.Size(400, 332);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 107;
            this.pContent.UseSelectable = true;
            this.pContent.VerticalScrollbar = true;
            this.pContent.VerticalScrollbarSize = 20;
            // 
            // ProductPackageView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.btnClose);
            this.HeaderHeight = 48;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "ProductPackageView";
            this.Size = new System.Drawing.Size(560, 480);
            this.Style = "WhiteAccentColor";
            this.metroPanel2.ResumeLayout(false);
            this.metroPanel2.PerformLayout();
            this.metroPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion
    }
}
