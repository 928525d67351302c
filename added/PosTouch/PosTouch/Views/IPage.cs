using System;
using System.Collections.Generic;

namespace PosTouch.Views
{
    /// <summary>
    /// A screen (a Windows Forms form or a WPF window) with its view model; the view locator opens it
    /// (GoPage) and goes back from it.
    /// </summary>
    public interface IPage
    {
        IViewModel PageViewModel { get; set; }

        IViewLocator ViewLocator { get; set; }

        bool EnableBack { get; set; }

        event EventHandler WindowStateChanged;

        bool GoPage(IViewLocator viewLocator, Stack<IPage> pages);

        void RenderPage();

        void Back();

        void RegisterArea(ILayout layout, params LayoutAreaName[] areaNames);

        void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel);

        IntPtr GetWindowHandle();

        string GetWindowState();

        void SetWindowState(string windowState);
    }
}
