/*
 * Message-center component for the customer self-service drink pickup reminder. It binds to the
 * TakeOutRemind notice type, sets a localized name and a fixed Id, and supplies gray (normal) and
 * colored (activated) icons.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;


namespace PeltaLin.MessageCenterModule.ViewModels
{
    public class BeverageDepositMessageViewModel : SystemMessageViewModel
    {
        #region 构造
        public BeverageDepositMessageViewModel() : base(MessageNoticeType.TakeOutRemind)
        {
            this.Name = "顾客自助取酒提醒".Localize("PeltaLin.MessageCenterModule");
            this.Id = "PeltaLin.MessageCenterModule.BeverageDepositMessage";
            // Icons are added only when the key is missing, so an icon already registered under
            // the same key is kept and Add cannot throw on a duplicate key.
            if (!this.Icons.ContainsKey("MessageComponentIconKeys_Normal"))
            {
                this.Icons.Add("MessageComponentIconKeys_Normal", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/BeverageDepositMessage_Gray.png");
            }
            if (!this.Icons.ContainsKey("MessageComponentIconKeys_Activated"))
            {
                this.Icons.Add("MessageComponentIconKeys_Activated", "pack://application:,,,/PeltaLin.Resources;component/Images/MessageCenter/New/BeverageDepositMessage.png");
            }
        }
        #endregion
    }
}
