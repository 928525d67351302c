/*
 * Hosts the shortcut menu editor, creating its own view model and exposing it both through a typed
 * ViewModel property and through PageViewModel.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Menus;
using PosTouch.Views.ChildViews.MenuViews;

namespace PosTouch.Views.Pages
{
    class ShortcutMenuEditorPage : BaseWinFormPage<ShortcutMenuEditorLayout>
    {
        public ShortcutMenuEditorPage() : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            ViewModel = new ShortcutMenuEditorViewModel();
            // Both properties hold the same instance until either one is reassigned.
            PageViewModel = ViewModel;
        }

        public ShortcutMenuEditorViewModel ViewModel { get; set; }
        public override ShortcutMenuEditorLayout RenderPageView()
        {
            return new ShortcutMenuEditorLayout();
        }
    }
}
