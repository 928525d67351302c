/*
 * Message-center tab for appointment messages. The base constructor receives the Appointment
 * notice type and performs the first load. Then the localized name, a fixed component id and two
 * icon URIs are set. The icons reuse the network-order images, and each is added only when its key
 * is absent.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.MessageCenterModule.ViewModels.SystemMessage
{
    public class AppointmentMessageViewModel : SystemMessageViewModel
    {
        public AppointmentMessageViewModel() 
            : base(MessageNoticeType.Appointment)
        {
            Name = "预约".Localize();
            Id = "PeltaLin.MessageCenterModule.AppointmentMessage";
            // The ContainsKey check keeps Add from being called for a key that is already present.
            if (!Icons.ContainsKey("MessageComponentIconKeys_Normal"))
            {
                Icons.Add("MessageComponentIconKeys_Normal",
                    "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/NetworkOrderRemind_Gray.png");
            }

            if (!Icons.ContainsKey("MessageComponentIconKeys_Activated"))
            {
                Icons.Add("MessageComponentIconKeys_Activated",
                    "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/NetworkOrderRemind.png");
            }

        }
    }
}
