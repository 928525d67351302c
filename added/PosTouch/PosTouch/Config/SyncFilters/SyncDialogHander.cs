using System.Collections.Generic;
using FenlaTra.Entity;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Config.SyncFilters
{
    /// <summary>
    /// The till's dialogs of the sync (the domain's SocketClient and DetailNotifyDataHandler ask for it): an alert goes to the
    /// till's message controller, as the scale tool's does; a popup the server pushes is shown in the till's notice window
    /// (GlobalProperty.SHOWMSGWIN, set with SHOWBULLETIN by the main window), as the till's socket client shows it. Held in no part.
    /// </summary>
    internal class SyncDialogHander : ISyncDialogHander
    {
        public void Alert(string msg, string title)
        {
            InstanceFactory.Current.GetInstance<IMessageController>().Alert(msg, title);
        }

        public void Popup(PopupWindowNotify notify)
        {
            var popupList = new List<PopupMessage>
            {
                new PopupMessage { title = notify.Title, message = notify.Message, url = notify.Url }
            };
            if (GlobalProperty.SHOWBULLETIN != null)
            {
                GlobalProperty.SHOWMSGWIN(popupList, 300, 100);
            }
            else
            {
                LoggerFactory.GetLogger().Error(string.Format("GlobalProperty.SHOWBULLETIN 为null, message = {0}", notify.Message));
            }
        }
    }
}
