/*
 * Shows one element of a pre-package label layout as a dotted-border label that the user can drag
 * within its parent and double-click to edit. ViewBinding ties its size, text, position and font
 * to a PrePackageDisplayItemViewModel. MouseDown records where the control was grabbed, and
 * MouseMove repositions it while the left button is held. Double-click opens a style popup on the
 * same model instance.
 */
using FenreLor.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin;
using PosTouch.ViewModels.Print.PrePackage;

namespace PosTouch.Views.ChildViews.Print.PrePackage
{
    public partial class PrePackageDisplayItemView : MetroLabel, IWinFormView
    {
        /// <summary>
        /// Set only by ViewBinding when it receives a PrePackageDisplayItemViewModel. The
        /// double-click handler passes this same instance to the style popup, so edits made there
        /// reach this label through its bindings.
        /// </summary>
        private PrePackageDisplayItemViewModel prePackageDisplayItemViewModel;

        /// <summary>
        /// Negated position of the mouse-down point inside this control. Adding it to the screen
        /// cursor position gives where the control's top-left corner should go.
        /// </summary>
        private System.Drawing.Point mouse_offset;

        public PrePackageDisplayItemView()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the localized font name replaces the
            // designer's literal one.
            UpdateLocalize();
        }

        private void UpdateLocalize()
        {
            this.Font = new System.Drawing.Font(("微软雅黑").Localize(), 12f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            if (viewModel is PrePackageDisplayItemViewModel)
            {
                prePackageDisplayItemViewModel = (PrePackageDisplayItemViewModel)viewModel;

                this.CreateBinding(this, "Size", prePackageDisplayItemViewModel, prePackageDisplayItemViewModel.GetPropertyName(o => o.ItemSize));
                this.CreateBinding(this, "Text", prePackageDisplayItemViewModel, prePackageDisplayItemViewModel.GetPropertyName(o => o.Title));

                // Only the Location binding passes OnPropertyChanged, so each drag step in
                // MouseMove writes the new point straight back to ItemLocation.
                this.CreateBinding(this, "Location", prePackageDisplayItemViewModel, prePackageDisplayItemViewModel.GetPropertyName(o => o.ItemLocation), false, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged, null, "");
                this.CreateBinding(this, "Font", prePackageDisplayItemViewModel, prePackageDisplayItemViewModel.GetPropertyName(o => o.ItemFont));
            }
        }

        /// <summary>
        /// 拖动控件的时候判断按下的位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrePackageDisplayItemView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mouse_offset = new System.Drawing.Point(-e.X, -e.Y);
        }

        /// <summary>
        /// 拖动控件的时候更改位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrePackageDisplayItemView_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ((System.Windows.Forms.Control)sender).Cursor = System.Windows.Forms.Cursors.Arrow;
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                System.Drawing.Point mouse_position = System.Windows.Forms.Control.MousePosition;
                // Example: the control is grabbed at (10, 5) and the cursor is at screen (500,
                // 300). The offset gives (490, 295), which PointToClient then converts into the
                // parent's coordinates.
                mouse_position.Offset(mouse_offset.X, mouse_offset.Y);
                ((System.Windows.Forms.Control)sender).Location = ((System.Windows.Forms.Control)sender).Parent.PointToClient(mouse_position);
            }
        }

        private void PrePackageDisplayItemView_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The barcode element gets its own style view; every other key uses the general style
            // editor.
            if (prePackageDisplayItemViewModel.Key == "barcode")
                this.CurrentPage.PopupViewUseDefaultLayout<PrePackageBarcodeItemStyleView, PrePackageDisplayItemViewModel>(prePackageDisplayItemViewModel, PopupViewStartPosition.Center);
            else
                this.CurrentPage.PopupViewUseDefaultLayout<PrePackageItemStyleView, PrePackageDisplayItemViewModel>(prePackageDisplayItemViewModel, PopupViewStartPosition.Center);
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
