namespace PeltaLin.Domain.Services.Payments
{
    /// <summary>
    /// 根据付款码判断该插件是否能支付属于该插件
    /// </summary>
    public interface IChannelByScanCode
    {
        /// <summary>
        /// 获取插件的渠道名称
        /// </summary>
        /// <returns>渠道名称</returns>
        string ChannelName();

        /// <summary>
        /// 判断商家付款码是否属于该插件渠道
        /// </summary>
        /// <param name="scanCode">商家付款码</param>
        /// <returns>true是，false不是</returns>
        bool IsChannel(string scanCode);
    }
}
