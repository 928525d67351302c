/*
 * A disposable WinForms view with a name and its current page.
 */
using System;

namespace PosTouch.Views
{
    public interface IWinFormView : IView, IDisposable
    {
        string Name { get; set; }

        IWinFormPage CurrentPage { get; set; }
    }
}
