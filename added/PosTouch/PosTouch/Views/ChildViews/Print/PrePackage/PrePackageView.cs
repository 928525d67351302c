/*
 * A Windows Forms page body holding only a back button docked at the bottom. When the view is
 * bound to a PrePackageViewModel, the button's click runs that view model's CloseCommand.
 */
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    /// <summary>
    /// The Windows Forms view of PrePackageEditorPage.
    /// </summary>
    public class PrePackageView : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// The caption is localized once, when the control is constructed.
        /// </summary>
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Bottom, Height = 50, Text = PeltaLin.LocalizeExtensions.Localize("返回") };

        public PrePackageView()
        {
            Controls.Add(btnClose);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as PosTouch.ViewModels.Print.PrePackage.PrePackageViewModel;
            if (vm == null)
            {
                // For any other view model the button is left unbound and clicks have no effect.
                return;
            }
            this.CreateEventBinding(btnClose, PeltaLin.ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
