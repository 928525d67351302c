/*
 * Hosts EditorSerialNumberView in a 360×520 normal-state page bound to the given serial-number
 * view model, with the back area drawn by the page itself.
 */
using PosTouch.ViewModels.AddInventory;
using PosTouch.Views.ChildViews.AddInventory;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class EditorSerialNumberPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Needs the serial-number editor's view model, which becomes PageViewModel.
        /// </summary>
        public EditorSerialNumberPage(EditorSerialNumberViewModel editorSerialNumberViewModel)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 520);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = editorSerialNumberViewModel;
            CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new EditorSerialNumberView());
        }
    }
}
