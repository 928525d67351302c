/*
 * Hosts the pre-package print editor, with two constructors that differ only in whether the view
 * model is created fresh or supplied.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.ViewModels.Print.PrePackage;
using PosTouch.Views.ChildViews.Print.PrePackage;

namespace PosTouch.Views.Pages
{
    class PrePackageEditorPage : BaseWinFormPage<PrePackageView>
    {
        public PrePackageEditorPage() : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = new PrePackageViewModel();
        }

        /// <summary>
        /// This overload reopens the editor on an existing view model, and its size and state lines
        /// must stay in step with the parameterless constructor.
        /// </summary>
        public PrePackageEditorPage(PrePackageViewModel prePackageViewModel) : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = prePackageViewModel;
        }

        public override PrePackageView RenderPageView()
        {
            return new PrePackageView();
        }
    }
}
