using PeltaLin.Core;

namespace PeltaLin.PaymentModule.Events
{
    /// <summary>
    /// 显示当前会员相关信息对象改变
    /// </summary>
    internal class SelectedCustomerInfoUpdatedEvent : PubSubEvent
    {
        
    }

    
}
