/*
 * Finds the display platform name for takeaway orders in one of two ways: through the product
 * order service, or by mapping a source code string directly.
 */
using System.Transactions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch
{
    public static class TemplateFieldDataManager
    {
        /// <summary>
        /// 获取外卖订单单号对应的平台
        /// </summary>
        /// <param name="socketOrder">外卖订单</param>
        /// <returns></returns>
        public static string GetOrderPlatform(SocketOrder socketOrder)
        {
            string platformName = null;
            // Resolves the service from ObjectsContainer on every call; the platform lookup itself
            // happens in that service.
            var productOrderServices = ObjectsContainer.GetObject<IProductOrderServices>();
            platformName = productOrderServices.GetOrderPlatform(socketOrder);
            return platformName;
        }

        /// <summary>
        /// Known source codes map to platform display names. Any other value, including null, falls
        /// to the default mini-program name.
        /// </summary>
        public static string GetOrderPlatform_DQ(string orderSource, int deliverType)
        {
            //外卖平台
            switch (orderSource)
            {
                case "MEITUAN_WAIMAI":
                    return "美团";
                case "ELEME_WAIMAI":
                    return "饿了么";
                case "OBBEVAN_WAIMAI":
                    return "抖音";
                case "JDDJ_MIAOSONG": //京东秒送订单
                    return "京东秒送";
                case "OBBEVAN_HOUR":
                    return "抖音小时达";
                default: //本地小程序
                    return "小程序";
            }
        }
    }
}
