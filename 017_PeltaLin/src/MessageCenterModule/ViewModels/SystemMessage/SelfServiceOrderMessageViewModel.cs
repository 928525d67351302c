using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.MessageCenterModule.ViewModels.SystemMessage
{
    /// <summary>
    /// Self-service order notices; they reuse the online order icons and keep any existing entries.
    /// </summary>
    public class SelfServiceOrderMessageViewModel : SystemMessageViewModel
    {
        public SelfServiceOrderMessageViewModel()
            : base(MessageNoticeType.SelfServiceOrder)
        {
            // Id is the component key for self-service order notices.
            Name = "自助订单".Localize();
            Id = "PeltaLin.MessageCenterModule.SelfServiceOrderMessage";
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
