/*
 * A row panel for one system setting, with a title label and a button anchored to its right. The
 * constructor builds the designer layout and then replaces its fonts and texts with localized
 * values. ViewBinding then binds both texts and the button's click to a
 * SystemSettingItemViewModel.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.SystemSettings;
using System.Drawing;
using PeltaLin;

namespace PosTouch.Views.ChildViews.SytemSettings
{
    public partial class SettingItemButtonView : MetroPanel, IWinFormView
    {
        #region Constructor

        public SettingItemButtonView()
        {
            InitializeComponent();

            // Runs after InitializeComponent so the localized fonts and texts replace the designer
            // defaults instead of being overwritten by them.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            this.lblTitle.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16F, FontStyle.Regular, GraphicsUnit.Pixel, ((byte)(134)));
            this.lblTitle.Text = PeltaLin.LocalizeExtensions.Localize("系统设置项");

            this.btnContent.Font = new System.Drawing.Font(PeltaLin.LocalizeExtensions.Localize("微软雅黑"), 16F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.btnContent.Text = PeltaLin.LocalizeExtensions.Localize("确定");
        }

        #endregion

        #region IWinFormView Members

        public IWinFormPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        #endregion

        #region IWinFormView Members

        /// <summary>
        /// Null or any other view model type leaves the view unbound, still showing its localized
        /// defaults.
        /// </summary>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null) return;

            if (viewModel is SystemSettingItemViewModel)
            {
                SystemSettingItemViewModel vm = viewModel as SystemSettingItemViewModel;

                // Property names come from lambda expressions, so renaming Title or SettingText
                // also renames the binding path.
                this.CreateBinding(lblTitle, "Text", vm, vm.GetPropertyNameEx(o => o.Title));
                this.CreateBinding(btnContent, "Text", vm, vm.GetPropertyNameEx(o => o.SettingText));

                this.CreateEventBinding(this.btnContent, ControlEventSource.Click, vm.ClickCommand);
            }
        }

        #endregion
    }
}
