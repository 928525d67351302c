/*
 * Extends the recharge request arguments with a flag saying whether recharging is allowed and an
 * activity text, and declares the event that carries them.
 */
namespace PeltaLin.Domain.Events
{
    public class IsRechargeAllowedArgs : RequestRechargeArgs
    {
        /// <summary>
        /// 是否可以充值
        /// </summary>
        public bool IsRechargeAllowed { get; set; }
        /// <summary>
        /// 活动提示文本
        /// </summary>
        public string GiftInfo { get; set; }
    }
    
    public class IsRechargeAllowedEvent : BaseEvent<IsRechargeAllowedArgs>
    {
    }
}
