/*
 * Hosts a Windows Forms view inside a WPF tree, the reverse of ElementHostView. It passes on the
 * page, the locator and the binding in the same order.
 */
using System.Windows.Forms.Integration;
using System.Windows.Markup;
using System.Windows.Forms;
using System.Windows;

namespace PosTouch.Views
{
    public class WindowsFormsHostView : WindowsFormsHost, IWPFView, IView
    {
        private IWinFormView view;
        public WindowsFormsHostView(IWinFormView view)
        {
            this.view = view;
            this.Child = view as Control;
            // The view must be a Control; otherwise Child is null here and setting Dock throws.
            this.Child.Dock = DockStyle.Fill;

            this.AutoDisposable(() =>
            {
                view.DisposeView();
                base.Dispose();
            });
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // A page that is not an IWinFormPage reaches the view as null.
            view.CurrentPage = CurrentPage as IWinFormPage;
            view.ViewLocator = ViewLocator;
            (view as ILayout)?.RegisterAreas();
            view.ViewBinding(viewModel);
        }
    }
}
