using System;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Customers.CustomerRight
{
    partial class CustomerHeardInformationView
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
            this.labCustomerName = new FenreLor.Controls.MetroLabel();
            this.metroLabel2 = new FenreLor.Controls.MetroLabel();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.btnCustomerDetail = new FenreLor.Controls.MetroButton();
            this.labCustomerCardNO = new FenreLor.Controls.MetroLabel();
            this.labCustomerTel = new FenreLor.Controls.MetroLabel();
            this.metroLabel6 = new FenreLor.Controls.MetroLabel();
            this.labConsumeTimes = new FenreLor.Controls.MetroLabel();
            this.labSaleTotalAmount = new FenreLor.Controls.MetroLabel();
            this.metroLabel9 = new FenreLor.Controls.MetroLabel();
            this.metroLabel10 = new FenreLor.Controls.MetroLabel();
            this.labLastVisit = new FenreLor.Controls.MetroLabel();
            this.labAverageAmount = new FenreLor.Controls.MetroLabel();
            this.metroLabel13 = new FenreLor.Controls.MetroLabel();
            this.metroLabel14 = new FenreLor.Controls.MetroLabel();
            this.metroButton3 = new FenreLor.Controls.MetroButton();
            this.labCustomerAmount = new FenreLor.Controls.MetroLabel();
            this.metroButton4 = new FenreLor.Controls.MetroButton();
            this.labCustomerPoints = new FenreLor.Controls.MetroLabel();
            this.pbPhotoPath = new System.Windows.Forms.PictureBox();
            this.metroLabel1 = new FenreLor.Controls.MetroLabel();
            this.labGuiders = new FenreLor.Controls.MetroLabel();
            this.metroButton3.SuspendLayout();
            this.metroButton4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPhotoPath)).BeginInit();
            this.SuspendLayout();
            // 
            // labCustomerName
            // 
            this.labCustomerName.Border = new System.Windows.Forms.Padding(0);
            this.labCustomerName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerName.Icon = null;
            this.labCustomerName.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerName.Location = new System.Drawing.Point(100, 14);
            this.labCustomerName.Name = "labCustomerName";
            this.labCustomerName.Size = new System.Drawing.Size(160, 20);
            this.labCustomerName.Style = "CustomerHeardInformationView.Lable";
            this.labCustomerName.TabIndex = 1;
            this.labCustomerName.Text = "张女士";
            this.labCustomerName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel2
            // 
            this.metroLabel2.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel2.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel2.Icon = null;
            this.metroLabel2.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel2.Location = new System.Drawing.Point(100, 43);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(37, 20);
            this.metroLabel2.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel2.TabIndex = 2;
            this.metroLabel2.Text = "卡号";
            this.metroLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel3
            // 
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(100, 68);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(37, 20);
            this.metroLabel3.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel3.TabIndex = 3;
            this.metroLabel3.Text = "电话";
            this.metroLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnCustomerDetail
            // 
            this.btnCustomerDetail.Border = new System.Windows.Forms.Padding(2);
            this.btnCustomerDetail.EnableSelectable = true;
            this.btnCustomerDetail.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnCustomerDetail.FullImage = null;
            this.btnCustomerDetail.Icon = null;
            this.btnCustomerDetail.IconAlign = default(System.Nullable<System.Drawing.ContentAlignment>);
            this.btnCustomerDetail.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCustomerDetail.Location = new System.Drawing.Point(262, 30);
            this.btnCustomerDetail.Name = "btnCustomerDetail";
            this.btnCustomerDetail.Radius = 16;
            this.btnCustomerDetail.Size = new System.Drawing.Size(74, 32);
            this.btnCustomerDetail.Style = "CustomerHeardInformationView.Lable";
            this.btnCustomerDetail.TabIndex = 4;
            this.btnCustomerDetail.Text = "详情 >";
            this.btnCustomerDetail.UseSelectable = true;
            // 
            // labCustomerCardNO
            // 
            this.labCustomerCardNO.Border = new System.Windows.Forms.Padding(0);
            this.labCustomerCardNO.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerCardNO.Icon = null;
            this.labCustomerCardNO.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerCardNO.Location = new System.Drawing.Point(140, 43);
            this.labCustomerCardNO.Name = "labCustomerCardNO";
            this.labCustomerCardNO.Size = new System.Drawing.Size(120, 20);
            this.labCustomerCardNO.Style = "CustomerHeardInformationView.Lable";
            this.labCustomerCardNO.TabIndex = 5;
            this.labCustomerCardNO.Text = "VIP136666666666";
            this.labCustomerCardNO.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labCustomerTel
            // 
            this.labCustomerTel.Border = new System.Windows.Forms.Padding(0);
            this.labCustomerTel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerTel.Icon = null;
            this.labCustomerTel.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerTel.Location = new System.Drawing.Point(140, 68);
            this.labCustomerTel.Name = "labCustomerTel";
            this.labCustomerTel.Size = new System.Drawing.Size(120, 20);
            this.labCustomerTel.Style = "CustomerHeardInformationView.Lable";
            this.labCustomerTel.TabIndex = 6;
            this.labCustomerTel.Text = "136666666666";
            this.labCustomerTel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel6
            // 
            this.metroLabel6.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.metroLabel6.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel6.Icon = null;
            this.metroLabel6.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel6.Location = new System.Drawing.Point(0, 99);
            this.metroLabel6.Name = "metroLabel6";
            this.metroLabel6.Size = new System.Drawing.Size(342, 1);
            this.metroLabel6.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel6.TabIndex = 7;
            this.metroLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labConsumeTimes
            // 
            this.labConsumeTimes.Border = new System.Windows.Forms.Padding(0);
            this.labConsumeTimes.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labConsumeTimes.Icon = null;
            this.labConsumeTimes.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labConsumeTimes.Location = new System.Drawing.Point(88, 138);
            this.labConsumeTimes.Name = "labConsumeTimes";
            this.labConsumeTimes.Size = new System.Drawing.Size(84, 20);
            this.labConsumeTimes.Style = "CustomerHeardInformationView.Lable";
            this.labConsumeTimes.TabIndex = 11;
            this.labConsumeTimes.Text = "消费99次";
            this.labConsumeTimes.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labSaleTotalAmount
            // 
            this.labSaleTotalAmount.Border = new System.Windows.Forms.Padding(0);
            this.labSaleTotalAmount.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labSaleTotalAmount.Icon = null;
            this.labSaleTotalAmount.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labSaleTotalAmount.Location = new System.Drawing.Point(88, 113);
            this.labSaleTotalAmount.Name = "labSaleTotalAmount";
            this.labSaleTotalAmount.Size = new System.Drawing.Size(82, 20);
            this.labSaleTotalAmount.Style = "CustomerHeardInformationView.Lable";
            this.labSaleTotalAmount.TabIndex = 10;
            this.labSaleTotalAmount.Text = "￥12356.35";
            this.labSaleTotalAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel9
            // 
            this.metroLabel9.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel9.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel9.Icon = null;
            this.metroLabel9.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel9.Location = new System.Drawing.Point(12, 138);
            this.metroLabel9.Name = "metroLabel9";
            this.metroLabel9.Size = new System.Drawing.Size(70, 20);
            this.metroLabel9.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel9.TabIndex = 9;
            this.metroLabel9.Text = "近三十天:";
            this.metroLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel10
            // 
            this.metroLabel10.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel10.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel10.Icon = null;
            this.metroLabel10.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel10.Location = new System.Drawing.Point(12, 113);
            this.metroLabel10.Name = "metroLabel10";
            this.metroLabel10.Size = new System.Drawing.Size(72, 20);
            this.metroLabel10.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel10.TabIndex = 8;
            this.metroLabel10.Text = "累计消费:";
            this.metroLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labLastVisit
            // 
            this.labLastVisit.Border = new System.Windows.Forms.Padding(0);
            this.labLastVisit.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labLastVisit.Icon = null;
            this.labLastVisit.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labLastVisit.Location = new System.Drawing.Point(260, 138);
            this.labLastVisit.Name = "labLastVisit";
            this.labLastVisit.Size = new System.Drawing.Size(84, 20);
            this.labLastVisit.Style = "CustomerHeardInformationView.Lable";
            this.labLastVisit.TabIndex = 15;
            this.labLastVisit.Text = "09月18日";
            this.labLastVisit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labAverageAmount
            // 
            this.labAverageAmount.Border = new System.Windows.Forms.Padding(0);
            this.labAverageAmount.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labAverageAmount.Icon = null;
            this.labAverageAmount.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labAverageAmount.Location = new System.Drawing.Point(260, 113);
            this.labAverageAmount.Name = "labAverageAmount";
            this.labAverageAmount.Size = new System.Drawing.Size(82, 20);
            this.labAverageAmount.Style = "CustomerHeardInformationView.Lable";
            this.labAverageAmount.TabIndex = 14;
            this.labAverageAmount.Text = "￥8888.88";
            this.labAverageAmount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel13
            // 
            this.metroLabel13.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel13.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel13.Icon = null;
            this.metroLabel13.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel13.Location = new System.Drawing.Point(184, 113);
            this.metroLabel13.Name = "metroLabel13";
            this.metroLabel13.Size = new System.Drawing.Size(70, 20);
            this.metroLabel13.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel13.TabIndex = 13;
            this.metroLabel13.Text = "平均单价:";
            this.metroLabel13.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroLabel14
            // 
            this.metroLabel14.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel14.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel14.Icon = null;
            this.metroLabel14.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel14.Location = new System.Drawing.Point(184, 138);
            this.metroLabel14.Name = "metroLabel14";
            this.metroLabel14.Size = new System.Drawing.Size(72, 20);
            this.metroLabel14.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel14.TabIndex = 12;
            this.metroLabel14.Text = "上次回访:";
            this.metroLabel14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroButton3
            // 
            this.metroButton3.Border = new System.Windows.Forms.Padding(0);
            this.metroButton3.Controls.Add(this.labCustomerAmount);
            this.metroButton3.EnableSelectable = true;
            this.metroButton3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroButton3.FullImage = null;
            this.metroButton3.Icon = null;
            this.metroButton3.IconAlign = default(System.Nullable<System.Drawing.ContentAlignment>);
            this.metroButton3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroButton3.Location = new System.Drawing.Point(12, 172);
            this.metroButton3.Name = "metroButton3";
            this.metroButton3.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.metroButton3.Radius = -1;
            this.metroButton3.Size = new System.Drawing.Size(153, 48);
            this.metroButton3.Style = "CustomerHeardInformationView.AmountPanel";
            this.metroButton3.TabIndex = 16;
            this.metroButton3.Text = "余额";
            this.metroButton3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.metroButton3.UseSelectable = true;
            // 
            // labCustomerAmount
            // 
            this.labCustomerAmount.AutoSize = true;
            this.labCustomerAmount.Border = new System.Windows.Forms.Padding(0);
            this.labCustomerAmount.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerAmount.Icon = null;
            this.labCustomerAmount.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerAmount.Location = new System.Drawing.Point(64, 14);
            this.labCustomerAmount.Name = "labCustomerAmount";
            this.labCustomerAmount.Size = new System.Drawing.Size(81, 24);
            this.labCustomerAmount.Style = "CustomerHeardInformationView.ImportantTitle";
            this.labCustomerAmount.TabIndex = 18;
            this.labCustomerAmount.Text = "12345.67";
            // 
            // metroButton4
            // 
            this.metroButton4.Border = new System.Windows.Forms.Padding(0);
            this.metroButton4.Controls.Add(this.labCustomerPoints);
            this.metroButton4.EnableSelectable = true;
            this.metroButton4.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroButton4.FullImage = null;
            this.metroButton4.Icon = null;
            this.metroButton4.IconAlign = default(System.Nullable<System.Drawing.ContentAlignment>);
            this.metroButton4.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroButton4.Location = new System.Drawing.Point(177, 172);
            this.metroButton4.Name = "metroButton4";
            this.metroButton4.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.metroButton4.Radius = -1;
            this.metroButton4.Size = new System.Drawing.Size(153, 48);
            this.metroButton4.Style = "CustomerHeardInformationView.AmountPanel";
            this.metroButton4.TabIndex = 17;
            this.metroButton4.Text = "积分";
            this.metroButton4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.metroButton4.UseSelectable = true;
            // 
            // labCustomerPoints
            // 
            this.labCustomerPoints.AutoSize = true;
            this.labCustomerPoints.Border = new System.Windows.Forms.Padding(0);
            this.labCustomerPoints.Font = new System.Drawing.Font("微软雅黑", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labCustomerPoints.Icon = null;
            this.labCustomerPoints.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labCustomerPoints.Location = new System.Drawing.Point(58, 14);
            this.labCustomerPoints.Name = "labCustomerPoints";
            this.labCustomerPoints.Size = new System.Drawing.Size(81, 24);
            this.labCustomerPoints.Style = "CustomerHeardInformationView.ImportantTitle";
            this.labCustomerPoints.TabIndex = 19;
            this.labCustomerPoints.Text = "12345.67";
            // 
            // pbPhotoPath
            // 
            this.pbPhotoPath.Location = new System.Drawing.Point(12, 12);
            this.pbPhotoPath.Name = "pbPhotoPath";
            this.pbPhotoPath.Size = new System.Drawing.Size(76, 76);
            this.pbPhotoPath.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbPhotoPath.TabIndex = 18;
            this.pbPhotoPath.TabStop = false;
            // 
            // metroLabel1
            // 
            this.metroLabel1.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel1.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel1.Icon = null;
            this.metroLabel1.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel1.Location = new System.Drawing.Point(12, 113);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(72, 20);
            this.metroLabel1.Style = "CustomerHeardInformationView.Lable";
            this.metroLabel1.TabIndex = 19;
            this.metroLabel1.Text = "归属导购:";
            this.metroLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.metroLabel1.Visible = false;
            // 
            // labGuiders
            // 
            this.labGuiders.Border = new System.Windows.Forms.Padding(0);
            this.labGuiders.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.labGuiders.Icon = null;
            this.labGuiders.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labGuiders.Location = new System.Drawing.Point(88, 113);
            this.labGuiders.Name = "labGuiders";
            this.labGuiders.Size = new System.Drawing.Size(242, 20);
            this.labGuiders.Style = "CustomerHeardInformationView.Lable";
            this.labGuiders.TabIndex = 20;
            this.labGuiders.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labGuiders.Visible = false;
            // 
            // CustomerHeardInformationView
            // 
            this.Border = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.Controls.Add(this.labGuiders);
            this.Controls.Add(this.metroLabel1);
            this.Controls.Add(this.pbPhotoPath);
            this.Controls.Add(this.metroButton4);
            this.Controls.Add(this.metroButton3);
            this.Controls.Add(this.labLastVisit);
            this.Controls.Add(this.labAverageAmount);
            this.Controls.Add(this.metroLabel13);
            this.Controls.Add(this.metroLabel14);
            this.Controls.Add(this.labConsumeTimes);
            this.Controls.Add(this.labSaleTotalAmount);
            this.Controls.Add(this.metroLabel9);
            this.Controls.Add(this.metroLabel10);
            this.Controls.Add(this.metroLabel6);
            this.Controls.Add(this.labCustomerTel);
            this.Controls.Add(this.labCustomerCardNO);
            this.Controls.Add(this.btnCustomerDetail);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.metroLabel2);
            this.Controls.Add(this.labCustomerName);
            this.Name = "CustomerHeardInformationView";
            this.Size = new System.Drawing.Size(342, 230);
            this.Style = "CustomerHeardInformationView.Lable";
            this.metroButton3.ResumeLayout(false);
            this.metroButton3.PerformLayout();
            this.metroButton4.ResumeLayout(false);
            this.metroButton4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPhotoPath)).EndInit();
            this.ResumeLayout(false);

        }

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
