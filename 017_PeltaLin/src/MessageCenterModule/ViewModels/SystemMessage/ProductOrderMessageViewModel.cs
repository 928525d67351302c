using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.MessageCenterModule.ViewModels.SystemMessage
{
    /// <summary>
    /// Online order notices; existing icon entries are never replaced.
    /// </summary>
    public class ProductOrderMessageViewModel : SystemMessageViewModel
    {
        public ProductOrderMessageViewModel()
            : base( MessageNoticeType.WebOrder)
        {
            // Id is the component key that tells this notice list apart from the others.
            Name = "网络订单".Localize();
            Id = "PeltaLin.MessageCenterModule.ProductOrderMessage";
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
