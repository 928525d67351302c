using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 订单退款退货OEM自定义接口
    /// </summary>
    public interface ITicketRefundOemCustom
    {
        /// <summary>
        /// 获取支付方式比较器
        /// </summary>
        /// <returns></returns>
        IComparer<IPayment> GetComparer();

        /// <summary>
        /// 获取OEM退款退货条件
        /// </summary>
        /// <returns></returns>
        IEnumerable<ITicketRefundCondition> GetOemCondition(IEnumerable<ITicketRefundCondition> conditions);
    }
}
