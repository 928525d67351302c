/*
 * A WinForms row panel that shows one setting as a left-aligned title and a right-aligned value,
 * with the value label anchored to the top, bottom and right edges. The constructor builds the
 * designer layout and then replaces both labels' font and placeholder text with localized
 * versions. ViewBinding ties each label's Text to a property of a SystemSettingItemViewModel: the
 * title to Title and the value to SettingText.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.SystemSettings;
using System.Linq.Expressions;
using PosTouch.ViewModels;
using PeltaLin;

namespace PosTouch.Views.ChildViews.SytemSettings
{
    public partial class SettingItemTextView : FenreLor.Controls.MetroPanel, IWinFormView
    {

        public SettingItemTextView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it overwrites properties of labels
            // that InitializeComponent creates; called earlier, lblTitle and lblValue would still
            // be null.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            this.lblTitle.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTitle.Text = "系统设置项".Localize();
            this.lblValue.Font = new System.Drawing.Font("微软雅黑".Localize(), 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblValue.Text = "系统设置项".Localize();
        }



        #region IWinFormView 成员


        public IWinFormPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }
        #endregion

        #region IView 成员

        /// <summary>
        /// 对目标对象进行绑定 目标对象如果不匹配 则不绑定
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            // A null argument or any other view model type is ignored, so no binding is made and
            // the labels keep their localized placeholder text.
            if (viewModel == null) return;
            if (viewModel is SystemSettingItemViewModel)
            {
                SystemSettingItemViewModel viewModelExtension = viewModel as SystemSettingItemViewModel;
                this.CreateBinding(this.lblTitle, "Text", viewModelExtension, viewModelExtension.GetPropertyNameEx(o => o.Title));
                this.CreateBinding(this.lblValue, "Text", viewModelExtension, viewModelExtension.GetPropertyNameEx(o => o.SettingText));
            }
        }
        #endregion
    }
}
