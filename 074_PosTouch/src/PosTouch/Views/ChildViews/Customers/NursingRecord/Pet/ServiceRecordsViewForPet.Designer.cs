namespace PosTouch.Views.ChildViews.Customers.NursingRecord.Pet
{
    partial class ServiceRecordsViewForPet
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flpContent = new FenreLor.Controls.MetroFlowLayoutPanel();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.labSellProduct = new FenreLor.Controls.MetroLabel();
            this.labNursingName = new FenreLor.Controls.MetroLabel();
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.btnCreate = new FenreLor.Controls.MetroButton();
            this.btnNextPage = new FenreLor.Controls.MetroButton();
            this.btnPreviousPage = new FenreLor.Controls.MetroButton();
            this.metroPanel1.SuspendLayout();
            this.metroPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // flpContent
            // 
            this.flpContent.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.flpContent.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.flpContent.EnableSelectable = true;
            this.flpContent.HorizontalScrollbarBarColor = false;
            this.flpContent.HorizontalScrollbarHighlightOnWheel = false;
            this.flpContent.HorizontalScrollbarSize = 25;
            this.flpContent.Location = new System.Drawing.Point(0, 40);
            this.flpContent.Name = "flpContent";
            this.flpContent.Size = new System.Drawing.Size(560, 540);
            this.flpContent.Style = "WhiteAccentColor";
            this.flpContent.TabIndex = 8;
            this.flpContent.UseSelectable = true;
            this.flpContent.VerticalScrollbarBarColor = false;
            this.flpContent.VerticalScrollbarHighlightOnWheel = false;
            this.flpContent.VerticalScrollbarSize = 25;
            // 
            // metroPanel1
            // 
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel1.Controls.Add(this.labSellProduct);
            this.metroPanel1.Controls.Add(this.labNursingName);
            this.metroPanel1.Location = new System.Drawing.Point(0, 0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Size = new System.Drawing.Size(560, 40);
            this.metroPanel1.Style = "SubheadAccentColor2";
            this.metroPanel1.TabIndex = 7;
            this.metroPanel1.UseSelectable = true;
            // 
            // labSellProduct
            // 
            this.labSellProduct.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.labSellProduct.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.labSellProduct.Icon = null;
            this.labSellProduct.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labSellProduct.Location = new System.Drawing.Point(230, 1);
            this.labSellProduct.Name = "labSellProduct";
            this.labSellProduct.Size = new System.Drawing.Size(71, 38);
            this.labSellProduct.Style = "SubheadAccentColor2";
            this.labSellProduct.TabIndex = 3;
            this.labSellProduct.Text = "消费项目";
            this.labSellProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labNursingName
            // 
            this.labNursingName.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.labNursingName.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.labNursingName.Icon = null;
            this.labNursingName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labNursingName.Location = new System.Drawing.Point(18, 1);
            this.labNursingName.Name = "labNursingName";
            this.labNursingName.Size = new System.Drawing.Size(100, 38);
            this.labNursingName.Style = "SubheadAccentColor2";
            this.labNursingName.TabIndex = 2;
            this.labNursingName.Text = "护理记录";
            this.labNursingName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroPanel2
            // 
            this.metroPanel2.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.metroPanel2.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.metroPanel2.Controls.Add(this.btnCreate);
            this.metroPanel2.Controls.Add(this.btnNextPage);
            this.metroPanel2.Controls.Add(this.btnPreviousPage);
            this.metroPanel2.Location = new System.Drawing.Point(0, 580);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(560, 60);
            this.metroPanel2.Style = "SubheadAccentColor";
            this.metroPanel2.TabIndex = 9;
            this.metroPanel2.UseSelectable = true;
            // 
            // btnCreate
            // 
            this.btnCreate.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.btnCreate.EnableSelectable = true;
            this.btnCreate.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnCreate.FullImage = null;
            this.btnCreate.Icon = null;
            this.btnCreate.IconAlign = null;
            this.btnCreate.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCreate.Location = new System.Drawing.Point(430, 10);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Radius = -1;
            this.btnCreate.Size = new System.Drawing.Size(120, 40);
            this.btnCreate.Style = "PrimaryHue";
            this.btnCreate.TabIndex = 4;
            this.btnCreate.Text = "新增记录";
            this.btnCreate.UseSelectable = true;
            // 
            // btnNextPage
            // 
            this.btnNextPage.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.btnNextPage.EnableSelectable = true;
            this.btnNextPage.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnNextPage.FullImage = null;
            this.btnNextPage.Icon = null;
            this.btnNextPage.IconAlign = null;
            this.btnNextPage.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnNextPage.Location = new System.Drawing.Point(95, 10);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Radius = -1;
            this.btnNextPage.Size = new System.Drawing.Size(75, 40);
            this.btnNextPage.Style = "PrimaryHue";
            this.btnNextPage.TabIndex = 3;
            this.btnNextPage.Text = "下一页";
            this.btnNextPage.UseSelectable = true;
            // 
            // btnPreviousPage
            // 
            this.btnPreviousPage.Border = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.btnPreviousPage.EnableSelectable = true;
            this.btnPreviousPage.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.btnPreviousPage.FullImage = null;
            this.btnPreviousPage.Icon = null;
            this.btnPreviousPage.IconAlign = null;
            this.btnPreviousPage.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnPreviousPage.Location = new System.Drawing.Point(10, 10);
            this.btnPreviousPage.Name = "btnPreviousPage";
            this.btnPreviousPage.Radius = -1;
            this.btnPreviousPage.Size = new System.Drawing.Size(75, 40);
            this.btnPreviousPage.Style = "PrimaryHue";
            this.btnPreviousPage.TabIndex = 2;
            this.btnPreviousPage.Text = "上一页";
            this.btnPreviousPage.UseSelectable = true;
            // 
            // ServiceRecordsViewForPet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.flpContent);
            this.Controls.Add(this.metroPanel1);
            this.Name = "ServiceRecordsViewForPet";
            this.Size = new System.Drawing.Size(560, 640);
            this.metroPanel1.ResumeLayout(false);
            this.metroPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private FenreLor.Controls.MetroFlowLayoutPanel flpContent;
        private FenreLor.Controls.MetroPanel metroPanel1;
        private FenreLor.Controls.MetroLabel labSellProduct;
        private FenreLor.Controls.MetroLabel labNursingName;
        private FenreLor.Controls.MetroPanel metroPanel2;
        private FenreLor.Controls.MetroButton btnCreate;
        private FenreLor.Controls.MetroButton btnNextPage;
        private FenreLor.Controls.MetroButton btnPreviousPage;
    }
}
