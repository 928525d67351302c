using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    /// <summary>
    /// Keeps the popup (bulletin) messages the server pushes: each is stored in the till database
    /// (PopupMessageService), from which the bulletin view reads them.
    /// </summary>
    internal static class PopupMessageManager
    {
        internal static bool AddPopupMessage(PopupMessage popupMessage)
        {
            if (popupMessage == null)
                return false;
            return PopupMessageService.AddPopupMessage(popupMessage);
        }
    }
}
