using System.Linq.Expressions;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.Common;
using PeltaLin;

namespace PosTouch.Views.ChildViews.Common
{
    public class RemarkWithInfoView : MetroUserControl, IWinFormView
    {
        private MetroLabel lblCaption;
        private MetroPanel metroPanel2;
        private MetroButton btnClose;
        private MetroTextBox txtContent;
        private MetroButton btnSure;
        private MetroButton btnCancel;
        private MetroLabel lblInfo;
        private System.ComponentModel.IContainer components = null;

        public RemarkWithInfoView()
        {
            InitializeComponent();
            UpdateLocalize();
            btnClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Close12x12.png");
            lblInfo.AutoEllipsis = true;
        }

        private void UpdateLocalize()
        {
            lblCaption.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblCaption.Text = "备注".Localize();
            txtContent.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            txtContent.PromptText = "请输入备注".Localize();
            btnSure.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnSure.Text = "确定".Localize();
            btnCancel.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnCancel.Text = "取消".Localize();
            lblInfo.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblInfo.Text = "备注信息".Localize();
        }

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;
            var tempViewModel = viewModel as RemarkViewModel;
            this.CreateBinding(txtContent, "text", tempViewModel, tempViewModel.GetPropertyName(o => tempViewModel.RemarkContent));
            this.CreateBinding(lblInfo, "text", tempViewModel, tempViewModel.GetPropertyName(o => tempViewModel.Info));
            this.CreateEventBinding(btnSure, ControlEventSource.Click, tempViewModel.ConfirmCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, tempViewModel.CloseCommand);
            this.CreateEventBinding(btnCancel, ControlEventSource.Click, tempViewModel.CloseCommand);
        }

        #region Component Designer generated code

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

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new FenreLor.Controls.MetroLabel();
            this.metroPanel2 = new FenreLor.Controls.MetroPanel();
            this.txtContent = new FenreLor.Controls.MetroTextBox();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.btnSure = new FenreLor.Controls.MetroButton();
            this.btnCancel = new FenreLor.Controls.MetroButton();
            this.lblInfo = new FenreLor.Controls.MetroLabel();
            this.metroPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Border = new System.Windows.Forms.Padding(0);
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.Icon = null;
            this.lblCaption.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblCaption.Location = new System.Drawing.Point(0, 8);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(217, 23);
            this.lblCaption.Style = "PrimaryHue";
            this.lblCaption.TabIndex = 8;
            this.lblCaption.Text = "备注";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // metroPanel2
            // 
            this.metroPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.metroPanel2.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.metroPanel2.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.metroPanel2.Controls.Add(this.lblInfo);
            this.metroPanel2.Controls.Add(this.txtContent);
            this.metroPanel2.Location = new System.Drawing.Point(0, 40);
            this.metroPanel2.Name = "metroPanel2";
            this.metroPanel2.Size = new System.Drawing.Size(470, 200);
            this.metroPanel2.Style = "WhiteAccentColor";
            this.metroPanel2.TabIndex = 14;
            this.metroPanel2.UseSelectable = true;
            // 
            // txtContent
            // 
            this.txtContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.txtContent.AutoSelectAllText = true;
            this.txtContent.Border = new System.Windows.Forms.Padding(1);
            this.txtContent.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtContent.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtContent.IsNumberValidation = false;
            this.txtContent.Lines = new string[0];
            this.txtContent.Location = new System.Drawing.Point(10, 63);
            this.txtContent.Margin = new System.Windows.Forms.Padding(0);
            this.txtContent.MaxLength = 128;
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.Padding = new System.Windows.Forms.Padding(12, 15, 0, 0);
            this.txtContent.PasswordChar = '\0';
            this.txtContent.PromptText = "请输入备注";
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtContent.SelectedText = "";
            this.txtContent.SelectionStart = 0;
            this.txtContent.Size = new System.Drawing.Size(450, 127);
            this.txtContent.Style = "ProductOfficeEditTextBox";
            this.txtContent.TabIndex = 23;
            this.txtContent.UseSelectable = true;
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconAlign = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(12, 12, 12, 12);
            this.btnClose.Location = new System.Drawing.Point(433, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = -1;
            this.btnClose.Size = new System.Drawing.Size(36, 36);
            this.btnClose.Style = "PrimaryHue";
            this.btnClose.TabIndex = 15;
            this.btnClose.UseSelectable = true;
            // 
            // btnSure
            // 
            this.btnSure.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSure.Border = new System.Windows.Forms.Padding(0);
            this.btnSure.EnableSelectable = true;
            this.btnSure.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnSure.FullImage = null;
            this.btnSure.Icon = null;
            this.btnSure.IconAlign = null;
            this.btnSure.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnSure.Location = new System.Drawing.Point(363, 248);
            this.btnSure.Name = "btnSure";
            this.btnSure.Radius = -1;
            this.btnSure.Size = new System.Drawing.Size(96, 34);
            this.btnSure.Style = "RemakView.Confirm";
            this.btnSure.TabIndex = 16;
            this.btnSure.Text = "确定";
            this.btnSure.UseSelectable = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Border = new System.Windows.Forms.Padding(0);
            this.btnCancel.EnableSelectable = true;
            this.btnCancel.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.FullImage = null;
            this.btnCancel.Icon = null;
            this.btnCancel.IconAlign = null;
            this.btnCancel.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCancel.Location = new System.Drawing.Point(257, 248);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = -1;
            this.btnCancel.Size = new System.Drawing.Size(96, 34);
            this.btnCancel.Style = "AddInventorySummaryView.Cancel";
            this.btnCancel.TabIndex = 17;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseSelectable = true;
            // 
            // lblInfo
            // 
            this.lblInfo.Border = new System.Windows.Forms.Padding(0);
            this.lblInfo.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblInfo.Icon = null;
            this.lblInfo.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblInfo.Location = new System.Drawing.Point(10, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.lblInfo.Size = new System.Drawing.Size(450, 45);
            this.lblInfo.Style = "WhiteAccentColor";
            this.lblInfo.TabIndex = 24;
            this.lblInfo.Text = "备注信息";
            this.lblInfo.WrapToLine = true;
            // 
            // RemarkWithInfoView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.metroPanel2);
            this.Controls.Add(this.lblCaption);
            this.HeaderHeight = 40;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "RemarkWithInfoView";
            this.Size = new System.Drawing.Size(470, 290);
            this.Style = "SubheadAccentColor2";
            this.metroPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        string IWinFormView.Name { get => this.Name; set => this.Name = value; }

        #endregion
    }
}
