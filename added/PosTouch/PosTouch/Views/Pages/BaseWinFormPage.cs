/*
 * Hosts a page in a borderless Windows Forms form that is created on the first GoPage and reused
 * afterwards. RenderPage builds the page view through RenderPageView, gives it the page and
 * locator, lets a layout view register its areas, docks it into the form and binds it to
 * PageViewModel. RenderView passes a child view to the layout registered for its area name; the
 * RenderWinFormView overloads supply that view directly or through a selector. Popups keep their
 * own stack: PopupView lays a popup layout over the form, and PopupViewBack unwinds it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// A Windows Forms page: GoPage opens a form of FormSize/WindowState, RenderPage puts the page's view
    /// (RenderPageView) in it and binds it to PageViewModel. Layout views register their areas, and
    /// child views are rendered into them; popup views are laid over the form.
    /// </summary>
    public abstract class BaseWinFormPage<TView> : IWinFormPage where TView : IWinFormView
    {
        /// <summary>
        /// Holds one layout per area name. A later RegisterArea for the same name replaces the
        /// earlier layout, and unregistered names are ignored by RenderView.
        /// </summary>
        private readonly Dictionary<LayoutAreaName, ILayout> areas = new Dictionary<LayoutAreaName, ILayout>();
        /// <summary>
        /// Holds popup layouts in opening order, so PopupViewBack closes them from the top, newest
        /// first.
        /// </summary>
        private readonly Stack<IWinFormPopupLayout> popups = new Stack<IWinFormPopupLayout>();

        /// <summary>
        /// isDialog: the page's form is a dialog (no task bar button, closed by going back).
        /// </summary>
        protected BaseWinFormPage(bool isDialog)
        {
            IsDialog = isDialog;
            // Dialog pages default to no task-bar button. ShowInTaskbar can still be changed
            // before GoPage copies it onto the form.
            ShowInTaskbar = !isDialog;
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
        }

        protected BaseWinFormPage() : this(false)
        {
        }

        public bool IsDialog { get; private set; }

        public Size FormSize { get; set; }

        public FormWindowState WindowState { get; set; }

        public DialogResult? PageDialogResult { get; set; }

        public Form CurrentForm { get; set; }

        public IViewModel PageViewModel { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public bool EnableBack { get; set; }

        public bool CustomBackRender { get; set; }

        public bool ShowInTaskbar { get; set; }

        public TView PageView { get; private set; }

        public event EventHandler WindowStateChanged;

        public abstract TView RenderPageView();

        public virtual bool GoPage(IViewLocator viewLocator, Stack<IPage> pages)
        {
            ViewLocator = viewLocator;
            // The form is made once and reused, so later GoPage calls go straight to RenderPage.
            // FormBorderStyle.None leaves it without a title bar or border.
            if (CurrentForm == null)
            {
                CurrentForm = new Form
                {
                    ClientSize = FormSize,
                    WindowState = WindowState,
                    ShowInTaskbar = ShowInTaskbar,
                    StartPosition = FormStartPosition.CenterScreen,
                    FormBorderStyle = FormBorderStyle.None
                };
                // Resize also fires on plain size changes, so WindowStateChanged can be raised
                // without the state changing.
                CurrentForm.Resize += (sender, e) => WindowStateChanged?.Invoke(this, EventArgs.Empty);
                // Closing the form disposes the page view, but PageView itself keeps pointing at
                // the disposed view.
                CurrentForm.FormClosed += (sender, e) => PageView?.Dispose();
            }
            RenderPage();
            return true;
        }

        public virtual void RenderPage()
        {
            // RenderPageView is called on every RenderPage, so each render gets a new view object.
            PageView = RenderPageView();
            PageView.CurrentPage = this;
            PageView.ViewLocator = ViewLocator;
            (PageView as ILayout)?.RegisterAreas();
            // Only a Control view is docked into the form; a non-control view is still bound but
            // not shown.
            if (PageView is Control control)
            {
                control.Dock = DockStyle.Fill;
                CurrentForm.Controls.Add(control);
            }
            PageView.ViewBinding(PageViewModel);
        }

        /// <summary>
        /// Opens the page's form on top of the current page.
        /// </summary>
        public virtual void Show()
        {
            (ViewLocator ?? ViewLocatorFactory.GetViewLocator()).GoWithForm(this)?.Show();
        }

        /// <summary>
        /// Goes back from this page: through the locator when it is the top page, else by closing its form.
        /// </summary>
        public virtual void Back()
        {
            if (ViewLocator != null && ViewLocator.CurrentPage == this)
            {
                ViewLocator.Back();
            }
            else
            {
                CurrentForm?.Close();
            }
        }

        public void RegisterArea(ILayout layout, params LayoutAreaName[] areaNames)
        {
            foreach (var areaName in areaNames)
            {
                areas[areaName] = layout;
            }
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            if (!areas.TryGetValue(areaName, out var layout))
            {
                return;
            }
            // A view is given this page only if it is a WinForms or WPF view, but every view gets
            // the locator.
            if (view is IWinFormView winFormView)
            {
                winFormView.CurrentPage = this;
            }
            else if (view is IWPFView wpfView)
            {
                wpfView.CurrentPage = this;
            }
            view.ViewLocator = ViewLocator;
            (view as ILayout)?.RegisterAreas();
            layout.RenderView(areaName, view, viewModel);
        }

        public void RenderWinFormView(LayoutAreaName areaName, IWinFormView view, IViewModel viewModel)
        {
            RenderView(areaName, view, viewModel);
        }

        public void RenderWinFormView(LayoutAreaName areaName, IWinFormDataTemplateSelector dataTemplateSelector, IViewModel viewModel)
        {
            // The selector chooses the view for the view model; a null choice renders nothing.
            var view = dataTemplateSelector.GetView(viewModel);
            if (view != null)
            {
                RenderView(areaName, view, viewModel);
            }
        }

        public void PopupViewUseDefaultLayout<TPopupView, TViewModel>(TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TPopupView : IWinFormView, new()
            where TViewModel : IViewModel
        {
            // PopupLayout is the default popup layout, and the view is created by its
            // parameterless constructor.
            PopupView<PopupLayout, TPopupView, TViewModel>(new TPopupView(), viewModel, startPosition);
        }

        public void PopupViewUseDefaultLayout<TPopupView, TViewModel>(TPopupView view, TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TPopupView : IWinFormView
            where TViewModel : IViewModel
        {
            PopupView<PopupLayout, TPopupView, TViewModel>(view, viewModel, startPosition);
        }

        public void PopupView<TPopupLayout, TPopupView, TViewModel>(TPopupView view, TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TPopupLayout : IWinFormPopupLayout, new()
            where TPopupView : IWinFormView
            where TViewModel : IViewModel
        {
            var layout = new TPopupLayout();
            layout.CurrentPage = this;
            layout.ViewLocator = ViewLocator;
            view.CurrentPage = this;
            view.ViewLocator = ViewLocator;
            // Initialize runs only after the page and locator are set on both the layout and the
            // view.
            layout.Initialize(view, viewModel, startPosition);
            // Without a form the layout is initialized and stacked but never shown. With a form it
            // is placed in front of the page view.
            if (layout is Control control && CurrentForm != null)
            {
                CurrentForm.Controls.Add(control);
                control.BringToFront();
            }
            popups.Push(layout);
        }

        public void PopupViewBack()
        {
            PopupViewBack(1);
        }

        public void PopupViewBack(int depth)
        {
            // Stops early when the stack empties: depth 3 with two popups open closes both, and a
            // depth of 0 or less closes none.
            for (int i = 0; i < depth && popups.Count > 0; i++)
            {
                var layout = popups.Pop();
                // Each popup is told to go back, taken off the form, then disposed, in that order.
                layout.Back();
                if (layout is Control control)
                {
                    control.Parent?.Controls.Remove(control);
                }
                layout.Dispose();
            }
        }

        public IntPtr GetWindowHandle()
        {
            return CurrentForm == null ? IntPtr.Zero : CurrentForm.Handle;
        }

        public string GetWindowState()
        {
            return (CurrentForm == null ? WindowState : CurrentForm.WindowState).ToString();
        }

        public void SetWindowState(string windowState)
        {
            // Needs a FormWindowState name such as "Minimized"; Enum.Parse throws otherwise. The
            // value is stored first, so a form made later starts in that state.
            WindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), windowState);
            if (CurrentForm != null)
            {
                CurrentForm.WindowState = WindowState;
            }
        }
    }
}
