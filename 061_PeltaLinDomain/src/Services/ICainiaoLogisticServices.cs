using System.Collections.Generic;
using PeltaLin.Domain.Objects.ProductOrder;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 菜鸟物流
    /// </summary>
    public interface ICainiaoLogisticServices : IBaseServices
    {
        /// <summary>
        /// 查询商城订单列表物流状态
        /// </summary>
        bool QueryProductOrderLogistics(IEnumerable<string> orderNoList, out IEnumerable<ProductOrderLogistics> productOrderLogistics, out string msg);

        /// <summary>
        /// 客户端获取物流下单码
        /// </summary>
        bool GetLogisticsCode(string orderNo, out GetLogisticsCodeResult getLogisticsCodeResult, out string msg);

        /// <summary>
        /// 取消物流下单码
        /// </summary>
        bool CancelLogisticsCode(string orderNo, out string msg);

        /// <summary>
        /// 获取取消物流原因列表
        /// </summary>
        bool CancelLogisticsReason(string orderNo, out string msg);

        /// <summary>
        /// 客户端获取菜鸟物流轨迹接口
        /// </summary>
        bool GetLogisticsInfo(string orderNo, out CainiaoLogisticsInfo cainiaoLogisticsStates, out string msg);
    }
}
