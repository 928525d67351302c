/*
 * WinForms page contract: form size and state, a nullable dialog result and the current form, plus
 * rendering views into named layout areas and managing popups. Views render either directly or
 * through a template selector; popups use a default layout or a given layout type, open at Center
 * unless told otherwise, and PopupViewBack steps back from them, optionally by a depth.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PosTouch.Views
{
    public interface IWinFormPage : IPage
    {
        Size FormSize { get; }

        FormWindowState WindowState { get; }

        DialogResult? PageDialogResult { get; set; }

        void RenderWinFormView(LayoutAreaName areaName, IWinFormView view, IViewModel viewModel);

        void RenderWinFormView(LayoutAreaName areaName, IWinFormDataTemplateSelector dataTemplateSelector, IViewModel viewModel);

        /// <summary>
        /// This overload creates the view itself through the new() constraint; the next one takes
        /// an existing view instance.
        /// </summary>
        void PopupViewUseDefaultLayout<TPopupView, TViewModel>(TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TPopupView : IWinFormView, new()
            where TViewModel : IViewModel;

        void PopupViewUseDefaultLayout<TView, TViewModel>(TView view, TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TView : IWinFormView
            where TViewModel : IViewModel;

        void PopupView<TPopupLayout, TView, TViewModel>(TView view, TViewModel viewModel, PopupViewStartPosition startPosition = PopupViewStartPosition.Center)
            where TPopupLayout : IWinFormPopupLayout, new()
            where TView : IWinFormView
            where TViewModel : IViewModel;

        void PopupViewBack();

        void PopupViewBack(int depth);

        Form CurrentForm { get; set; }
    }
}
