/*
 * Declares showing an alert with a title, or showing a PopupWindowNotify popup.
 */
using FenlaTra.Entity;

namespace PeltaLin.Domain.Services
{
    public interface ISyncDialogHander
    {
        void Alert(string msg, string title);

        void Popup(PopupWindowNotify notify);
    }

}
