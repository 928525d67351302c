/*
 * Shows one nursing record item as a caption label above a multiline content text box. The
 * constructor runs the designer layout first. UpdateLocalize then replaces the fonts and the
 * placeholder content with values passed through Localize. ViewBinding connects a
 * RecordNursingItemViewModel's caption, content, prompt text and read-only flag to those two
 * controls.
 */
using PeltaLin;
using FenreLor.Controls;
using PosTouch.ViewModels.Customers;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    public class RecordNursingItemView : MetroPanel, IWinFormView
    {
        private FenreLor.Controls.MetroLabel lblCaption;
        private FenreLor.Controls.MetroTextBox txtContent;
        private System.ComponentModel.IContainer components = null;

        public RecordNursingItemView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it writes to lblCaption and
            // txtContent, which are created there.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            // The fonts are rebuilt because the family name goes through Localize. The 16-pixel
            // size and the charset byte repeat the designer values, so only the family can differ.
            lblCaption.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            txtContent.Font = new Font("微软雅黑".Localize(), 16f, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));

            // Lines and Text are both reassigned, as in the designer code, so that the two agree
            // on the single placeholder line.
            txtContent.Lines = new string[] { "内容".Localize() };
            txtContent.Text = "内容".Localize();
        }

        #region IWinFormView implementation

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A null view model exits early, and any other type falls through the check, so in
            // both cases no bindings are made.
            if (viewModel == null) return;
            if (viewModel is RecordNursingItemViewModel)
            {
                var genericViewModel = viewModel as RecordNursingItemViewModel;

                this.CreateBinding(lblCaption, "Text", genericViewModel, genericViewModel.GetPropertyName(o => o.Caption));
                this.CreateBinding(txtContent, "Text", genericViewModel, genericViewModel.GetPropertyName(o => o.Content));
                this.CreateBinding(txtContent, "PromptText", genericViewModel, genericViewModel.GetPropertyName(o => o.ContentPromptText));
                this.CreateBinding(txtContent, "ReadOnly", genericViewModel, genericViewModel.GetPropertyName(o => o.IsReadOnly));
            }
        }

       

        #endregion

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
        /// The label fills y 1 to 35 and the text box fills y 36 to 135, inside the 137-pixel panel
        /// with its 1-pixel border.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new FenreLor.Controls.MetroLabel();
            this.txtContent = new FenreLor.Controls.MetroTextBox();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblCaption.Icon = null;
            this.lblCaption.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblCaption.Location = new System.Drawing.Point(1, 1);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(528, 34);
            this.lblCaption.Style = "WhiteAccentColor3";
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "metroLabel1";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.WrapToLine = true;
            // 
            // txtContent
            // 
            this.txtContent.Border = new System.Windows.Forms.Padding(0);
            this.txtContent.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.txtContent.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtContent.Lines = new string[] {
        "内容"};
            this.txtContent.Location = new System.Drawing.Point(2, 36);
            this.txtContent.Margin = new System.Windows.Forms.Padding(0);
            this.txtContent.MaxLength = 32767;
            this.txtContent.Multiline = true;
            this.txtContent.Name = "txtContent";
            this.txtContent.PasswordChar = '\0';
            this.txtContent.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtContent.SelectedText = "";
            this.txtContent.Size = new System.Drawing.Size(526, 99);
            this.txtContent.Style = "WhiteAccentColor";
            this.txtContent.TabIndex = 3;
            this.txtContent.Text = "内容";
            this.txtContent.UseSelectable = true;
            // 
            // RecordNursingItemView
            // 
            this.Border = new System.Windows.Forms.Padding(1);
            this.Controls.Add(this.txtContent);
            this.Controls.Add(this.lblCaption);
            this.Margin = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.Name = "RecordNursingItemView";
            this.Size = new System.Drawing.Size(530, 137);
            this.Style = "WhiteAccentColor";
            this.Controls.SetChildIndex(this.lblCaption, 0);
            this.Controls.SetChildIndex(this.txtContent, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
