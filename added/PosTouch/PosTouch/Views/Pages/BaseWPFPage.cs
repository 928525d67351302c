/*
 * Hosts a page in a WPF window that is created on the first GoPage and reused afterwards. When
 * RootElement gives nothing, RenderPage hands the view model to the window with PageViewSelector.
 * Otherwise it shows the root element: an IWPFView is given the page and locator, registers its
 * areas if it is a layout, and is then bound, while any other element just takes the view model as
 * DataContext. RenderView routes a child view to the layout registered for its area name.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// A WPF page: GoPage opens a window of WindowSize/WindowState holding the page's root element
    /// (RootElement), and RenderPage binds it to PageViewModel. Layout views register their areas, and
    /// child views are rendered into them.
    /// </summary>
    public abstract class BaseWPFPage : IWPFPage
    {
        /// <summary>
        /// Holds one layout per area name. RegisterArea overwrites an earlier entry of the same
        /// name, and RenderView ignores names that were never registered.
        /// </summary>
        private readonly Dictionary<LayoutAreaName, ILayout> areas = new Dictionary<LayoutAreaName, ILayout>();

        protected BaseWPFPage()
        {
            WindowSize = new Size(1024, 768);
            WindowState = WindowState.Normal;
        }

        public Size WindowSize { get; set; }

        public WindowState WindowState { get; set; }

        public bool? PageDialogResult { get; set; }

        public Window CurrentWindow { get; set; }

        public DataTemplateSelector PageViewSelector { get; set; }

        public IViewModel PageViewModel { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public bool EnableBack { get; set; }

        public bool CustomBackRender { get; set; }

        public bool EnbaleMaxSize { get; set; }

        public event EventHandler WindowStateChanged;

        /// <summary>
        /// The element the page's window shows; null leaves the window to PageViewSelector.
        /// </summary>
        public virtual FrameworkElement RootElement()
        {
            return null;
        }

        public virtual bool GoPage(IViewLocator viewLocator, Stack<IPage> pages)
        {
            ViewLocator = viewLocator;
            // The window is made only once; later GoPage calls keep its size and state and only
            // render the page again.
            if (CurrentWindow == null)
            {
                CurrentWindow = new Window
                {
                    Width = WindowSize.Width,
                    Height = WindowSize.Height,
                    WindowState = WindowState,
                    ResizeMode = EnbaleMaxSize ? ResizeMode.CanResize : ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                // StateChanged is re-raised with the page as sender, so listeners need not hold
                // the window.
                CurrentWindow.StateChanged += (sender, e) => WindowStateChanged?.Invoke(this, EventArgs.Empty);
            }
            RenderPage();
            return true;
        }

        public virtual void RenderPage()
        {
            var root = RootElement();
            if (root == null)
            {
                CurrentWindow.ContentTemplateSelector = PageViewSelector;
                CurrentWindow.Content = PageViewModel;
                return;
            }
            if (root is IWPFView view)
            {
                view.CurrentPage = this;
                view.ViewLocator = ViewLocator;
                (view as ILayout)?.RegisterAreas();
                view.ViewBinding(PageViewModel);
            }
            else
            {
                root.DataContext = PageViewModel;
            }
            CurrentWindow.Content = root;
        }

        public virtual void Show()
        {
            (ViewLocator ?? ViewLocatorFactory.GetViewLocator()).GoWithWindow(this)?.Show();
        }

        public virtual void Back()
        {
            // Goes back through the locator only when this page is the locator's current page.
            // Otherwise it just closes the window and leaves the locator's pages as they are.
            if (ViewLocator != null && ViewLocator.CurrentPage == this)
            {
                ViewLocator.Back();
            }
            else
            {
                CurrentWindow?.Close();
            }
        }

        public void RefreshProperty(string propertyName)
        {
            (PageViewModel as ViewModels.BaseViewModel)?.NotifyPropertyChanged(propertyName);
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
            if (view is IWPFView wpfView)
            {
                wpfView.CurrentPage = this;
            }
            view.ViewLocator = ViewLocator;
            (view as ILayout)?.RegisterAreas();
            layout.RenderView(areaName, view, viewModel);
        }

        public IntPtr GetWindowHandle()
        {
            // Returns zero before the window exists. WindowInteropHelper also gives zero until the
            // window has a native handle, that is, until it has been shown.
            return CurrentWindow == null ? IntPtr.Zero : new WindowInteropHelper(CurrentWindow).Handle;
        }

        public string GetWindowState()
        {
            // Before a window exists the stored WindowState is reported, so a state set early
            // reads back unchanged.
            return (CurrentWindow == null ? WindowState : CurrentWindow.WindowState).ToString();
        }

        public void SetWindowState(string windowState)
        {
            // Expects a WindowState name such as "Maximized"; Enum.Parse throws on anything else.
            // The stored value is set before any window picks it up.
            WindowState = (WindowState)Enum.Parse(typeof(WindowState), windowState);
            if (CurrentWindow != null)
            {
                CurrentWindow.WindowState = WindowState;
            }
        }
    }
}
