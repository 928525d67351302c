/*
 * Builds a fixed popup of controls at absolute pixel positions and binds it to a
 * PrePackageDisplayItemViewModel. The two text boxes edit the view model's TagWidth and TagHeight
 * through data bindings. Both the confirm button and the × button run the same CloseCommand.
 * Because of this, the sizes reach the view model only through the bindings, never through a
 * button. Nothing is bound when a different view model type arrives.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.Print.PrePackage;

namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    /// <summary>
    /// The style popup of a pre-package label's barcode field (PrePackageDisplayItemView opens it for the
    /// "barcode" key): the area in millimetres; confirm and close. Held in no part: the plainest popup of the
    /// barcode field's settings (the text style does not apply to a barcode).
    /// </summary>
    public class PrePackageBarcodeItemStyleView : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// Every control is placed inside the 400 by 180 area set in the constructor. The caption
        /// and the × button share the top line; the × button starts at x 360 and is 30 wide, so it
        /// ends at 390. The size label and both boxes share the line at y 60, and the confirm
        /// button sits below at y 120.
        /// </summary>
        private readonly MetroLabel lblSize = new MetroLabel { Location = new System.Drawing.Point(20, 60), Size = new System.Drawing.Size(160, 30), Text = "区域大小（mm）：".Localize() };
        private readonly MetroTextBox txtTagWidth = new MetroTextBox { Location = new System.Drawing.Point(185, 60), Size = new System.Drawing.Size(80, 30) };
        private readonly MetroTextBox txtTagHeight = new MetroTextBox { Location = new System.Drawing.Point(275, 60), Size = new System.Drawing.Size(80, 30) };
        private readonly MetroButton btnSure = new MetroButton { Location = new System.Drawing.Point(130, 120), Size = new System.Drawing.Size(140, 40), Text = "确定".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Location = new System.Drawing.Point(360, 10), Size = new System.Drawing.Size(30, 30), Text = "×" };
        private readonly MetroLabel lblCaption = new MetroLabel { Location = new System.Drawing.Point(20, 10), Size = new System.Drawing.Size(300, 30), Text = "● 预包装标签条码样式编辑".Localize() };

        public PrePackageBarcodeItemStyleView()
        {
            // The size is fixed, so nothing here reflows when the popup is resized.
            Size = new System.Drawing.Size(400, 180);
            Controls.Add(lblCaption);
            Controls.Add(btnClose);
            Controls.Add(lblSize);
            Controls.Add(txtTagWidth);
            Controls.Add(txtTagHeight);
            Controls.Add(btnSure);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as PrePackageDisplayItemViewModel;
            if (vm == null)
            {
                return;
            }
            // Width and height are bound in the same left-to-right order as their boxes, at x 185
            // and x 275.
            this.CreateBinding(txtTagWidth, "Text", vm, vm.GetPropertyName(o => o.TagWidth));
            this.CreateBinding(txtTagHeight, "Text", vm, vm.GetPropertyName(o => o.TagHeight));
            // Both buttons run CloseCommand with a null parameter.
            this.CreateEventBinding(btnSure, ControlEventSource.Click, vm.CloseCommand, null);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, vm.CloseCommand, null);
        }
    }
}
