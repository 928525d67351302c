/*
 * Shows one record image in a 120x160 panel, with a remark text box below it and a small close
 * button at its top-right corner. The constructor builds the controls, sets the remark prompt text
 * and then gives the close button its icon. ViewBinding connects the controls to a
 * RecordImagesItemViewModel. The remark text, visibility and read-only state, the button's
 * visibility and the image all follow view-model properties. Clicking the button runs
 * ClearImageCommand and clicking the image runs ShowImageCommand.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PosTouch.ViewModels.Customers;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    public class RecordDataImageView : MetroPanel, IWinFormView
    {
        private FenreLor.Controls.MetroTextBox tbImgRemark;
        private FenreLor.Controls.MetroButton btnClose;
        private System.Windows.Forms.PictureBox imgShow;
        private System.ComponentModel.IContainer components = null;

        public RecordDataImageView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because tbImgRemark does not exist until
            // the designer code creates it.
            UpdateLocalize();

            // The icon is set here because the designer code assigns btnClose.Icon = null, which
            // would overwrite any earlier value.
            btnClose.Icon = PeltaLin.Domain.Objects.ResourceManager.GetImageWithDefaultResources("Images.ImgBtnClose.png");
        }
        
        private void UpdateLocalize()
        {
            tbImgRemark.PromptText = "输入备注".Localize();
        }

        #region IWinFormView implementation

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Anything that is not a RecordImagesItemViewModel, null included, is ignored, so the
            // controls keep their designer defaults and have no click commands.
            if (viewModel != null && viewModel is RecordImagesItemViewModel)
            {
                var genericViewModel = viewModel as RecordImagesItemViewModel;

                this.CreateBinding(tbImgRemark, "Text", genericViewModel, genericViewModel.GetPropertyName(o => o.ImgRemark));
                this.CreateBinding(tbImgRemark, "Visible", genericViewModel, genericViewModel.GetPropertyName(o => o.IsShowImgRemark));
                this.CreateBinding(tbImgRemark, "ReadOnly", genericViewModel, genericViewModel.GetPropertyName(o => o.IsReadOnly));
                
                //新增的情况下显示
                this.CreateBinding(btnClose, "Visible", genericViewModel, genericViewModel.GetPropertyName(o => o.IsNew));

                this.CreateBinding(imgShow, "Image", genericViewModel, genericViewModel.GetPropertyName(o => o.ShowImage));

                this.CreateEventBinding(btnClose, ControlEventSource.Click, genericViewModel.ClearImageCommand);

                this.CreateEventBinding(imgShow, ControlEventSource.Click, genericViewModel.ShowImageCommand);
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
        /// The image spans y 10 to 130 and the remark box starts at y 128. Each SetChildIndex(x, 0)
        /// call moves x to the front, so the last call leaves btnClose drawn above the image.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbImgRemark = new FenreLor.Controls.MetroTextBox();
            this.btnClose = new FenreLor.Controls.MetroButton();
            this.imgShow = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgShow)).BeginInit();
            this.SuspendLayout();
            // 
            // tbImgRemark
            // 
            this.tbImgRemark.Border = new System.Windows.Forms.Padding(1, 0, 1, 1);
            this.tbImgRemark.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.tbImgRemark.Lines = new string[0];
            this.tbImgRemark.Location = new System.Drawing.Point(0, 128);
            this.tbImgRemark.MaxLength = 32767;
            this.tbImgRemark.Name = "tbImgRemark";
            this.tbImgRemark.Padding = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.tbImgRemark.PasswordChar = '\0';
            this.tbImgRemark.PromptText = "输入备注";
            this.tbImgRemark.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.tbImgRemark.SelectedText = "";
            this.tbImgRemark.Size = new System.Drawing.Size(120, 30);
            this.tbImgRemark.Style = "WhiteAccentColor";
            this.tbImgRemark.TabIndex = 2;
            this.tbImgRemark.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tbImgRemark.UseSelectable = true;
            // 
            // btnClose
            // 
            this.btnClose.Border = new System.Windows.Forms.Padding(0);
            this.btnClose.EnableSelectable = true;
            this.btnClose.FullImage = null;
            this.btnClose.Icon = null;
            this.btnClose.IconRectangle = new System.Drawing.Rectangle(0, 0, 20, 20);
            this.btnClose.Location = new System.Drawing.Point(100, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Radius = 10;
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.TabIndex = 4;
            this.btnClose.UseSelectable = true;
            // 
            // imgShow
            // 
            this.imgShow.Location = new System.Drawing.Point(0, 10);
            this.imgShow.Name = "imgShow";
            this.imgShow.Size = new System.Drawing.Size(120, 120);
            this.imgShow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgShow.TabIndex = 5;
            this.imgShow.TabStop = false;
            // 
            // RecordDataImageView
            // 
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.imgShow);
            this.Controls.Add(this.tbImgRemark);
            this.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.Name = "RecordDataImageView";
            this.Size = new System.Drawing.Size(120, 160);
            this.Style = "WhiteAccentColor";
            this.Controls.SetChildIndex(this.tbImgRemark, 0);
            this.Controls.SetChildIndex(this.imgShow, 0);
            this.Controls.SetChildIndex(this.btnClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.imgShow)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
