/*
 * Popup window contract: show, close, set a hint text, and report when first shown.
 */
namespace PeltaLin.MsgFramework.Core.Interfaces
{
    using System;

    public interface IPopupView
    {
        DateTime FirstShownAt { get; }

        void Show();

        void Close();
        
        void SetHint(string text);
    }
}
