/*
 * Popup editor for one pre-package label element's style: its region width and height in
 * millimetres, font size, bold flag and text content. ViewBinding links each input to the
 * PrePackageDisplayItemViewModel it is given. The display item passes its own instance of that
 * model, so changes show on the draggable label through that label's bindings. The confirm and
 * close buttons both run the model's CloseCommand.
 */
using FenreLor.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin;
using PosTouch.ViewModels.Print.PrePackage;

namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    public partial class PrePackageItemStyleView : MetroUserControl, IWinFormView
    {
        public PrePackageItemStyleView()
        {
            InitializeComponent();
            // Reapplies fonts and captions through Localize, replacing the designer literals, so
            // it must follow InitializeComponent.
            UpdateLocalize();
            // The designer leaves the close button's Icon null, so the image is loaded from the
            // default resources here.
            btnClose.Icon = ResourceManager.GetImageWithDefaultResources("Images.Close12x12.png");
        }

        private void UpdateLocalize()
        {
            lblCaption.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblCaption.Text = ("● 预包装标签属性样式编辑").Localize();
            btnSure.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            btnSure.Text = ("确定").Localize();
            txtTagWidth.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            txtTagHeight.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblSize.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblSize.Text = ("区域大小（mm）：").Localize();
             metroLabel1.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
             lblFontSize.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            lblFontSize.Text = ("字号：").Localize();
            txtFontSize.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            txtContent.Font = new System.Drawing.Font(("微软雅黑").Localize(), 16f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            txtContent.PromptText = ("标签属性内容").Localize();
             cbBold.Text = ("文本是否加粗").Localize();
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            // The popup is opened with the display item's own model, so every box below edits that
            // shared object.
            PrePackageDisplayItemViewModel tempViewModel = viewModel as PrePackageDisplayItemViewModel;

            this.CreateBinding(txtTagWidth, "text", tempViewModel, tempViewModel.GetPropertyName(o => o.TagWidth));
            this.CreateBinding(txtTagHeight, "text", tempViewModel, tempViewModel.GetPropertyName(o => o.TagHeight));
            this.CreateBinding(txtFontSize, "text", tempViewModel, tempViewModel.GetPropertyName(o => o.FontSize));
            // txtContent edits Title, the same property the display item shows as its Text.
            this.CreateBinding(txtContent, "text", tempViewModel, tempViewModel.GetPropertyName(o => o.Title));
            this.CreateBinding(cbBold, "checked", tempViewModel, tempViewModel.GetPropertyName(o => o.IsBold));

            // Both buttons run the same CloseCommand with no parameter. Neither button writes any
            // values itself; only the bindings above carry the values to the model.
            this.CreateEventBinding(btnSure, ControlEventSource.Click, tempViewModel.CloseCommand, null);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, tempViewModel.CloseCommand, null);
        }

        /// <summary>
        /// Explicit implementation so that IWinFormView reads and writes the control's own Name.
        /// </summary>
        string IWinFormView.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
    }
}
