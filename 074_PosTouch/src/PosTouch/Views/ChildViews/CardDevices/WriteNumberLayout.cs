/*
 * WinForms layout for entering a card number, with a title, a back button, a text box with an
 * operate button beside it, and a lower panel that hosts an on-screen number keyboard. ViewBinding
 * wires everything to a WriteNumberViewModel: it stores the confirm callback, asks the page to
 * render a Numberboard into the keyboard area (which RenderView places in pFooter), and binds the
 * text, the commands and two property triggers. CurrentPage must be set before ViewBinding is
 * called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.CardDevices;

namespace PosTouch.Views.ChildViews.CardDevices
{
    public class WriteNumberLayout:MetroUserControl,IWinFormLayout
    {
        /// <summary>
        /// Holds the view model's Confirmed callback, stored only in ViewBinding; the key handler
        /// calls it with the current text.
        /// </summary>
        private Action<string> search;
        private FenreLor.Controls.MetroButton btnBack;
        private FenreLor.Controls.MetroLabel lblTitle;
        private FenreLor.Controls.MetroPanel pSearch;
        private FenreLor.Controls.MetroPanel pContent;
        private FenreLor.Controls.MetroTextBox txtCardNumber;
        private FenreLor.Controls.MetroPanel pFooter;
        private FenreLor.Controls.MetroButton btnOperate;
        private System.ComponentModel.IContainer components = null;

        public WriteNumberLayout()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized font names and texts replace the raw
            // literals the designer code assigned.
            this.UpdateLocalize();
            btnBack.Icon = ResourceManager.GetImageWithDefaultResources("Images.Back.png");
            this.txtCardNumber.KeyPress += new System.Windows.Forms.KeyPressEventHandler(TxtNumber_KeyPress);
        }
        private void UpdateLocalize()
        {
            this.btnOperate.Font = new System.Drawing.Font(("微软雅黑").Localize(), 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCardNumber.Font = new System.Drawing.Font(("微软雅黑").Localize(), 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCardNumber.PromptText = ("输入你要写入的卡面号").Localize();
            this.lblTitle.Font = new System.Drawing.Font(("微软雅黑").Localize(), 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTitle.Text = ("写卡").Localize();
        }

        private void TxtNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            string text = this.txtCardNumber.Text;
            // Code 13 is Enter and 32 is Space; on empty text either key passes through untouched.
            // Marking the key handled keeps it from being typed into the box.
            if (!string.IsNullOrEmpty(text) && (e.KeyChar == (char)13 || e.KeyChar == (char)32))
            {
                this.search(text);
                e.Handled = true;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        #region IWinFormLayout Implementation

        public IViewLocator ViewLocator { get; set; }
        public IWinFormPage CurrentPage { get; set; }

        public void RegisterAreas()
        {
            this.CurrentPage.RegisterArea(this
              , LayoutAreaName.WriteOffLayout_KeyBoardContent);
        }

        /// <summary>
        /// Only the keyboard area is handled, and its view goes into pFooter; any other area name
        /// renders nothing.
        /// </summary>
        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            switch (areaName)
            {
                case LayoutAreaName.WriteOffLayout_KeyBoardContent:
                    this.DoRenderView(this.pFooter, view, viewModel); break;
                default: break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // A null or differently typed view model leaves the layout unbound.
            if (viewModel == null)
                return;

            if (viewModel is WriteNumberViewModel)
            {
                WriteNumberViewModel tempViewModel = viewModel as WriteNumberViewModel;

                search = tempViewModel.Confirmed;

                this.CurrentPage.RenderWinFormView(LayoutAreaName.WriteOffLayout_KeyBoardContent, new ChildViews.Keyboards.Numberboard("WriteOffNumber.Content"), tempViewModel.KeybordViewModel);

                this.CreateBinding(this.txtCardNumber, "text", tempViewModel, tempViewModel.GetPropertyName(o => o.CardNumber));
                this.CreateEventBinding(this, this.btnBack, ControlEventSource.Click, tempViewModel.CloseCommand);
                this.CreateEventBinding(this, this.btnOperate, ControlEventSource.Click, tempViewModel.OperateCommand);

                // Both icon rectangles centre in the 80x80 button: 26+28+26 = 80 for the delete
                // icon and 28+24+28 = 80 for the keyboard icon. Hiding pContent hides the keyboard
                // with it.
                this.DataTrigger<WriteNumberViewModel>(tempViewModel, tempViewModel.GetPropertyName(o => o.IsShowKeyboard), () =>
                {
                    if (tempViewModel.IsShowKeyboard)
                    {
                        this.pContent.Visible = true;
                        this.btnOperate.IconRectangle = new System.Drawing.Rectangle(26, 26, 28, 28);
                        this.btnOperate.Icon = ResourceManager.GetImageWithDefaultResources("Images.Delete_Gray.png");
                    }
                    else
                    {
                        this.pContent.Visible = false;
                        this.btnOperate.IconRectangle = new System.Drawing.Rectangle(28, 28, 24, 24);
                        this.btnOperate.Icon = ResourceManager.GetImageWithDefaultResources("Images.keyboard24x24.png");
                    }
                });
                this.DataTrigger<WriteNumberViewModel>(tempViewModel, tempViewModel.GetPropertyName(o => o.IsFocus), () =>
                {
                    // Putting the caret at the end, for example at 5 for "12345", makes new digits
                    // append rather than insert.
                    if (tempViewModel.IsFocus)
                    {
                        txtCardNumber.Focus();
                        this.txtCardNumber.SelectionStart = this.txtCardNumber.Text.Length;
                    }
                });
            }
        }

        #endregion

        /// <summary>
        /// The text box regains focus on every layout pass while the page's view model is a
        /// WriteNumberViewModel.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (CurrentPage != null && CurrentPage.PageViewModel != null && CurrentPage.PageViewModel is WriteNumberViewModel)
            {
                this.txtCardNumber.Focus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Bands fill 1024x768: the header is 60 high, pSearch runs from y=60 for 384 px to 444,
        /// and pContent fills the last 324. The text box (x=272, width 400) ends at 672, where the
        /// 80x80 operate button starts.
        /// </summary>
        private void InitializeComponent()
        {
            this.pContent = new FenreLor.Controls.MetroPanel();
            this.pFooter = new FenreLor.Controls.MetroPanel();
            this.pSearch = new FenreLor.Controls.MetroPanel();
            this.btnOperate = new FenreLor.Controls.MetroButton();
            this.txtCardNumber = new FenreLor.Controls.MetroTextBox();
            this.lblTitle = new FenreLor.Controls.MetroLabel();
            this.btnBack = new FenreLor.Controls.MetroButton();
            this.pContent.SuspendLayout();
            this.pSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // pContent
            // 
            this.pContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pContent.BackColor = System.Drawing.Color.FromArgb(232, 236, 240);
            this.pContent.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pContent.Controls.Add(this.pFooter);
            this.pContent.Location = new System.Drawing.Point(0, 444);
            this.pContent.Margin = new System.Windows.Forms.Padding(0);
            this.pContent.Name = "pContent";
            this.pContent.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pContent.Size = new System.Drawing.Size(1024, 324);
            this.pContent.Style = "WriteOffNumber.Content";
            this.pContent.TabIndex = 9;
            this.pContent.UseSelectable = true;
            // 
            // pFooter
            // 
            this.pFooter.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.pFooter.BackColor = System.Drawing.Color.FromArgb(232, 236, 240);
            this.pFooter.Border = new System.Windows.Forms.Padding(0);
            this.pFooter.Location = new System.Drawing.Point(172, 0);
            this.pFooter.Name = "pFooter";
            this.pFooter.Size = new System.Drawing.Size(679, 324);
            this.pFooter.Style = "WriteOffNumber.Content";
            this.pFooter.TabIndex = 29;
            this.pFooter.UseSelectable = true;
            // 
            // pSearch
            // 
            this.pSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pSearch.AutoSize = true;
            this.pSearch.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.pSearch.Border = new System.Windows.Forms.Padding(0);
            this.pSearch.Controls.Add(this.btnOperate);
            this.pSearch.Controls.Add(this.txtCardNumber);
            this.pSearch.Location = new System.Drawing.Point(0, 60);
            this.pSearch.Name = "pSearch";
            this.pSearch.Size = new System.Drawing.Size(1024, 384);
            this.pSearch.Style = "SubheadAccentColor2";
            this.pSearch.TabIndex = 7;
            this.pSearch.UseSelectable = true;
            // 
            // btnOperate
            // 
            this.btnOperate.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.btnOperate.Border = new System.Windows.Forms.Padding(0, 1, 1, 1);
            this.btnOperate.EnableSelectable = false;
            this.btnOperate.Font = new System.Drawing.Font("微软雅黑", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnOperate.FullImage = null;
            this.btnOperate.Icon = null;
            this.btnOperate.IconAlign = null;
            this.btnOperate.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnOperate.Location = new System.Drawing.Point(672, 120);
            this.btnOperate.Margin = new System.Windows.Forms.Padding(0);
            this.btnOperate.Name = "btnOperate";
            this.btnOperate.Radius = -1;
            this.btnOperate.Size = new System.Drawing.Size(80, 80);
            this.btnOperate.Style = "WhiteAccentColor";
            this.btnOperate.TabIndex = 14;
            // 
            // txtCardNumber
            // 
            this.txtCardNumber.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtCardNumber.AutoSelectAllText = true;
            this.txtCardNumber.Border = new System.Windows.Forms.Padding(1, 1, 0, 1);
            this.txtCardNumber.Font = new System.Drawing.Font("微软雅黑", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.txtCardNumber.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.txtCardNumber.IsNumberValidation = true;
            this.txtCardNumber.Lines = new string[0];
            this.txtCardNumber.Location = new System.Drawing.Point(272, 120);
            this.txtCardNumber.Margin = new System.Windows.Forms.Padding(0);
            this.txtCardNumber.MaxLength = 32767;
            this.txtCardNumber.Name = "txtCardNumber";
            this.txtCardNumber.Padding = new System.Windows.Forms.Padding(28, 24, 0, 0);
            this.txtCardNumber.PasswordChar = '\0';
            this.txtCardNumber.PromptText = "输入你要写入的卡面号";
            this.txtCardNumber.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.txtCardNumber.SelectedText = "";
            this.txtCardNumber.SelectionStart = 0;
            this.txtCardNumber.Size = new System.Drawing.Size(400, 80);
            this.txtCardNumber.Style = "WhiteAccentColorImportantText";
            this.txtCardNumber.TabIndex = 13;
            this.txtCardNumber.UseSelectable = true;
            // 
            // lblTitle
            // 
            this.lblTitle.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblTitle.AutoSize = true;
            this.lblTitle.Border = new System.Windows.Forms.Padding(0);
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTitle.Icon = null;
            this.lblTitle.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblTitle.Location = new System.Drawing.Point(488, 18);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(48, 31);
            this.lblTitle.Style = "PrimaryHue";
            this.lblTitle.TabIndex = 6;
            this.lblTitle.Text = "写卡";
            // 
            // btnBack
            // 
            this.btnBack.Border = new System.Windows.Forms.Padding(0);
            this.btnBack.EnableSelectable = true;
            this.btnBack.FullImage = null;
            this.btnBack.Icon = null;
            this.btnBack.IconAlign = null;
            this.btnBack.IconRectangle = new System.Drawing.Rectangle(18, 18, 24, 24);
            this.btnBack.Location = new System.Drawing.Point(0, 0);
            this.btnBack.Name = "btnBack";
            this.btnBack.Radius = -1;
            this.btnBack.Size = new System.Drawing.Size(60, 60);
            this.btnBack.Style = "PrimaryHue";
            this.btnBack.TabIndex = 4;
            this.btnBack.UseSelectable = true;
            // 
            // WriteNumberLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.pSearch);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnBack);
            this.HeaderStyle = "PrimaryHue";
            this.Name = "WriteNumberLayout";
            this.Size = new System.Drawing.Size(1024, 768);
            this.pContent.ResumeLayout(false);
            this.pSearch.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The explicit interface member forwards to Control.Name, so the view name and control
        /// name stay the same value.
        /// </summary>
        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
