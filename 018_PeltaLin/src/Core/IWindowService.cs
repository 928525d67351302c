/*
 * Abstraction over a window: liveness, identity, ownership, activation, closing, hiding and a
 * Win32 handle.
 */
using System.Windows;

namespace PeltaLin.Core
{
    public interface IWindowService
    {
        bool IsAlive { get; }
        object GetWindowId();
        void SetOwned(Window child);
        bool Activate();
        void Close();
        void Hide();
        System.Windows.Forms.IWin32Window GetWin32Window();
    }
}
