using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views
{
    /// <summary>
    /// The default popup layout of a Windows Forms page: a panel laid over the page's form that holds the
    /// popup view at the asked position and binds it to its view model.
    /// </summary>
    public class PopupLayout : Panel, IWinFormPopupLayout
    {
        private IView view;

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void Initialize(IView view, IViewModel viewModel, PopupViewStartPosition startPosition)
        {
            this.view = view;
            if (view is Control control)
            {
                var formSize = CurrentPage == null ? control.Size : CurrentPage.FormSize;
                Size = control.Size;
                Location = startPosition == PopupViewStartPosition.Center
                    ? new Point((formSize.Width - control.Width) / 2, (formSize.Height - control.Height) / 2)
                    : Point.Empty;
                Controls.Add(control);
            }
            view.ViewBinding(viewModel);
        }

        public void Back()
        {
            Controls.Clear();
            (view as Control)?.Dispose();
            view = null;
        }

        /// <summary>
        /// A popup has no areas of its own: RenderView replaces its one view.
        /// </summary>
        public void RegisterAreas()
        {
            CurrentPage?.RegisterArea(this);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            Initialize(view, viewModel, PopupViewStartPosition.Center);
        }

        public void ViewBinding(object viewModel)
        {
            view?.ViewBinding(viewModel);
        }
    }
}
