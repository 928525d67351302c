/*
 * Shows a fixed-size dialog offering a choice between an all-items check box and a category check
 * box, with a scrolling list of category entries. The constructor builds the controls, replaces
 * their designer fonts and texts with localized ones, then sets the close icon. ViewBinding
 * connects everything to a CategoryViewModel: check box states, commands, the category list and
 * the three buttons.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PeltaLin;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Category
{
    public class CategoryView : MetroUserControl, IWinFormView
    {
        #region Private Fields

        private MetroButton btnTitleClose;
        private MetroLabel lblCaption;
        /// <summary>
        /// Vertical layout: the 40-pixel title, pHeader from 40 to 150, this panel from 150 to 490,
        /// and the 50-pixel footer make up the 540-pixel height.
        /// </summary>
        private MetroFlowLayoutPanel pContent;
        private MetroButton btnCancel;
        private MetroButton btnConfirm;
        private MetroPanel pHeader;
        private MetroCheckBox cbCategory;
        private MetroCheckBox cbAll;
        private MetroLabel metroLabel3;
        private MetroPanel metroPanel1;
        private IContainer components = null;

        #endregion

        #region Ctors

        public CategoryView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it overwrites fonts and texts on
            // controls that do not exist until then.
            UpdateLocalize();
            // The designer sets Icon to null, so the image has to be assigned after
            // InitializeComponent.
            btnTitleClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Close12x12.png");
        }

        private void UpdateLocalize()
        {
            // The font family name is localized as well, so each language can use its own
            // typeface.
            lblCaption.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblCaption.Text = "选择商品分类".Localize();

            btnCancel.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnCancel.Text = "取消".Localize();

            btnConfirm.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            btnConfirm.Text = "确定".Localize();


            cbCategory.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            cbCategory.Text = "分类 选中分类下的商品".Localize();

            cbAll.Font = new Font("微软雅黑".Localize(), 14F, FontStyle.Regular, GraphicsUnit.Pixel);
            cbAll.Text = "全场 全店所有商品".Localize();

            metroLabel3.Font = new Font("微软雅黑".Localize(), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            metroLabel3.Text = "选择商品范围".Localize();

        }

        #endregion

        public IWinFormPage CurrentPage { get; set; }
        /// <summary>
        /// Forwards to Control.Name, so the name seen through IWinFormView and the control's Name
        /// are the same value.
        /// </summary>
        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        public IViewLocator ViewLocator { get; set; }

        #region View

        public void ViewBinding(object viewModel)
        {
            // A null or differently typed view model leaves the view unbound without error.
            if (viewModel != null && viewModel is CategoryViewModel)
            {
                var vm = viewModel as CategoryViewModel;
                // State and click are bound separately: IsChecked follows IsAll, and a click runs
                // AllCommand.
                this.CreateBinding(cbAll, "IsChecked", vm, vm.GetPropertyName(o => o.IsAll));
                this.CreateEventBinding(cbAll, ControlEventSource.Click, vm.AllCommand, null);

                this.CreateBinding(cbCategory, "IsChecked", vm, vm.GetPropertyName(o => o.IsSelectCategory));
                this.CreateEventBinding(cbCategory, ControlEventSource.Click, vm.CategoryCommand, null);

                // Adds one CategoryItemView per entry in CategoryItemViewModels to the scrolling
                // panel.
                this.CreateItemsBinding<CategoryItemView, CategoryViewModel, CategoryItemViewModel>(pContent, vm, o => o.CategoryItemViewModels, true);

                this.CreateEventBinding(btnTitleClose, ControlEventSource.Click, vm.CloseCommand, null);
                // Cancel and the title close button share CloseCommand; only Confirm runs
                // ConfirmCommand.
                this.CreateEventBinding(btnCancel, ControlEventSource.Click, vm.CloseCommand, null);
                this.CreateEventBinding(btnConfirm, ControlEventSource.Click, vm.ConfirmCommand, null);
            }
        }
        #endregion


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
            this.btnTitleClose = new FenreLor.Controls.MetroButton();
            this.lblCaption = new FenreLor.Controls.MetroLabel();
            this.pContent = new FenreLor.Controls.MetroFlowLayoutPanel();
            this.btnCancel = new FenreLor.Controls.MetroButton();
            this.btnConfirm = new FenreLor.Controls.MetroButton();
            this.pHeader = new FenreLor.Controls.MetroPanel();
            this.cbCategory = new FenreLor.Controls.MetroCheckBox();
            this.cbAll = new FenreLor.Controls.MetroCheckBox();
            this.metroLabel3 = new FenreLor.Controls.MetroLabel();
            this.metroPanel1 = new FenreLor.Controls.MetroPanel();
            this.metroPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnTitleClose
            // 
            this.btnTitleClose.Border = new System.Windows.Forms.Padding(0);
            this.btnTitleClose.EnableSelectable = true;
            this.btnTitleClose.FullImage = null;
            this.btnTitleClose.Icon = null;
            this.btnTitleClose.IconAlign = null;
            this.btnTitleClose.IconRectangle = new System.Drawing.Rectangle(16, 14, 12, 12);
            this.btnTitleClose.Location = new System.Drawing.Point(358, 0);
            this.btnTitleClose.Name = "btnTitleClose";
            this.btnTitleClose.Radius = -1;
            this.btnTitleClose.Size = new System.Drawing.Size(40, 40);
            this.btnTitleClose.Style = "PrimaryHue";
            this.btnTitleClose.TabIndex = 13;
            this.btnTitleClose.UseSelectable = true;
            // 
            // lblCaption
            // 
            this.lblCaption.Border = new System.Windows.Forms.Padding(0);
            this.lblCaption.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.lblCaption.Icon = null;
            this.lblCaption.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.lblCaption.Location = new System.Drawing.Point(0, 1);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(181, 39);
            this.lblCaption.Style = "PrimaryHue";
            this.lblCaption.TabIndex = 14;
            this.lblCaption.Text = "选择商品分类";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pContent
            // 
            this.pContent.AutoScroll = true;
            this.pContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pContent.Border = new System.Windows.Forms.Padding(0);
            this.pContent.EnableSelectable = true;
            this.pContent.ShowHorizontalScrollbar = true;
            this.pContent.HorizontalScrollbarBarColor = false;
            this.pContent.HorizontalScrollbarHighlightOnWheel = false;
            this.pContent.HorizontalScrollbarSize = 10;
            this.pContent.Location = new System.Drawing.Point(0, 150);
            this.pContent.Margin = new System.Windows.Forms.Padding(0);
            this.pContent.Name = "pContent";
            this.pContent.Padding = new System.Windows.Forms.Padding(40, 5, 0, 0);
            this.pContent.Size = new System.Drawing.Size(400, 340);
            this.pContent.Style = "WhiteAccentColor";
            this.pContent.TabIndex = 15;
            this.pContent.UseSelectable = true;
            this.pContent.ShowVerticalScrollbar = true;
            this.pContent.VerticalScrollbarBarColor = false;
            this.pContent.VerticalScrollbarHighlightOnWheel = false;
            this.pContent.VerticalScrollbarSize = 10;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Border = new System.Windows.Forms.Padding(1);
            this.btnCancel.EnableSelectable = true;
            this.btnCancel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnCancel.FullImage = null;
            this.btnCancel.Icon = null;
            this.btnCancel.IconAlign = null;
            this.btnCancel.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnCancel.Location = new System.Drawing.Point(181, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Radius = 0;
            this.btnCancel.Size = new System.Drawing.Size(80, 40);
            this.btnCancel.Style = "WhiteAccentColorSubtext";
            this.btnCancel.TabIndex = 123;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseSelectable = true;
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Border = new System.Windows.Forms.Padding(0);
            this.btnConfirm.EnableSelectable = true;
            this.btnConfirm.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.btnConfirm.FullImage = null;
            this.btnConfirm.Icon = null;
            this.btnConfirm.IconAlign = null;
            this.btnConfirm.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnConfirm.Location = new System.Drawing.Point(272, 6);
            this.btnConfirm.Margin = new System.Windows.Forms.Padding(2);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Radius = -1;
            this.btnConfirm.Size = new System.Drawing.Size(120, 40);
            this.btnConfirm.Style = "Menu";
            this.btnConfirm.TabIndex = 122;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseSelectable = true;
            this.btnConfirm.UseVisualStyleBackColor = true;
            // 
            // pHeader
            // 
            this.pHeader.AutoScroll = true;
            this.pHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.pHeader.Border = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.pHeader.Location = new System.Drawing.Point(0, 40);
            this.pHeader.Margin = new System.Windows.Forms.Padding(0);
            this.pHeader.Name = "pHeader";
            this.pHeader.Padding = new System.Windows.Forms.Padding(40, 5, 0, 0);
            this.pHeader.Size = new System.Drawing.Size(400, 110);
            this.pHeader.Style = "WhiteAccentColor";
            this.pHeader.TabIndex = 127;
            this.pHeader.UseSelectable = true;
            // 
            // cbCategory
            // 
            this.cbCategory.BoxSize = 18;
            this.cbCategory.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbCategory.IsChecked = false;
            this.cbCategory.Location = new System.Drawing.Point(23, 116);
            this.cbCategory.Margin = new System.Windows.Forms.Padding(0);
            this.cbCategory.Name = "cbCategory";
            this.cbCategory.Size = new System.Drawing.Size(345, 30);
            this.cbCategory.Style = "WhiteAccentColor";
            this.cbCategory.TabIndex = 130;
            this.cbCategory.Text = "分类 选中分类下的商品";
            this.cbCategory.UseSelectable = true;
            // 
            // cbAll
            // 
            this.cbAll.BoxSize = 18;
            this.cbAll.Checked = true;
            this.cbAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAll.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cbAll.IsChecked = true;
            this.cbAll.Location = new System.Drawing.Point(23, 79);
            this.cbAll.Margin = new System.Windows.Forms.Padding(0);
            this.cbAll.Name = "cbAll";
            this.cbAll.Size = new System.Drawing.Size(345, 30);
            this.cbAll.Style = "WhiteAccentColor";
            this.cbAll.TabIndex = 129;
            this.cbAll.Text = "全场 全店所有商品";
            this.cbAll.UseSelectable = true;
            // 
            // metroLabel3
            // 
            this.metroLabel3.AutoSize = true;
            this.metroLabel3.Border = new System.Windows.Forms.Padding(0);
            this.metroLabel3.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.metroLabel3.Icon = null;
            this.metroLabel3.IconRectangle = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.metroLabel3.Location = new System.Drawing.Point(23, 49);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(96, 21);
            this.metroLabel3.Style = "WhiteAccentColor";
            this.metroLabel3.TabIndex = 128;
            this.metroLabel3.Text = "选择商品范围";
            // 
            // metroPanel1
            // 
            this.metroPanel1.AutoScroll = true;
            this.metroPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.metroPanel1.Border = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.metroPanel1.Controls.Add(this.btnCancel);
            this.metroPanel1.Controls.Add(this.btnConfirm);
            this.metroPanel1.Location = new System.Drawing.Point(0, 490);
            this.metroPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.metroPanel1.Name = "metroPanel1";
            this.metroPanel1.Padding = new System.Windows.Forms.Padding(40, 5, 0, 0);
            this.metroPanel1.Size = new System.Drawing.Size(400, 50);
            this.metroPanel1.Style = "WhiteAccentColor";
            this.metroPanel1.TabIndex = 131;
            this.metroPanel1.UseSelectable = true;
            // 
            // CategoryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.metroPanel1);
            this.Controls.Add(this.cbCategory);
            this.Controls.Add(this.cbAll);
            this.Controls.Add(this.metroLabel3);
            this.Controls.Add(this.pHeader);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.btnTitleClose);
            this.HeaderHeight = 40;
            this.HeaderStyle = "PrimaryHue";
            this.Name = "CategoryView";
            this.Size = new System.Drawing.Size(400, 540);
            this.Style = "WhiteAccentColor";
            this.metroPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
