using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 顾客管理服务
    /// </summary>
    public interface IGuestService : IBaseServices
    {
        /// <summary>
        /// 是否开启了顾客管理功能
        /// </summary>
        /// <returns></returns>
        bool IsGuestFuncEnabled();

        /// <summary>
        /// 支付方式中配置的备注 是否有支持用于查询会员
        /// </summary>
        void RefreshPaymentMethodCodesOfSupportQueryCustomer();

        /// <summary>
        /// 获取支付方式中配置的备注 是否有支持用于查询会员的支付方式
        /// </summary>
        /// <returns></returns>
        int[] GetPaymentMethodCodesOfSupportQueryCustomerByPaymentCode();

        /// <summary>
        /// 上传顾客数据
        /// </summary>
        /// <param name="request"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ReportGuestEffectData(ReportGuestEffectDataRequest request, out string msg);
    }
}
