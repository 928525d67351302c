using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Turns external data into a cart ticket and member; when false, message holds the reason.
    /// </summary>
    public interface IShoppingcartDataConverter
    {
        /// <summary>
        /// 将数据转化为购物车数据
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="v_Ticket">购物车数据</param>
        /// <param name="customer">会员</param>
        /// <param name="message">转化不成功时的反馈信息</param>
        /// <returns>转化是否成功对象</returns>
        bool Convert(object data, out V_Ticket v_Ticket, out Customer customer, out string message);
    }
}
