/*
 * Popup layout initialised with view, view model and start position, with a Back step.
 */
using System;

namespace PosTouch.Views
{
    public interface IWinFormPopupLayout : IWinFormLayout, IWinFormView, IView, IDisposable, ILayout
    {
        void Initialize(IView view, IViewModel viewModel, PopupViewStartPosition startPosition);

        void Back();
    }
}
