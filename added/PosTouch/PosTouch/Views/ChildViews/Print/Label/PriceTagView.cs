/*
 * A Windows Forms page body holding only a back button docked along the bottom. When the view is
 * bound to a PriceTagViewModel, the button's click runs that view model's CloseCommand.
 */
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Print.Label
{
    /// <summary>
    /// The Windows Forms view of PriceTagEditorPage.
    /// </summary>
    public class PriceTagView : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// The caption is localized once, when the view is built.
        /// </summary>
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Bottom, Height = 50, Text = PeltaLin.LocalizeExtensions.Localize("返回") };

        public PriceTagView()
        {
            Controls.Add(btnClose);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as PosTouch.ViewModels.Print.Label.PriceTagViewModel;
            if (vm == null)
            {
                // For any other view model the button stays unbound, so clicking it does nothing.
                return;
            }
            this.CreateEventBinding(btnClose, PeltaLin.ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
