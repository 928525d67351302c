using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// The bill-pay ("买单") and member-coupon list calls of the third-party coupon service that the
    /// payment module's bill-pay and coupon payments make. No part holds the store server's paths
    /// of these calls (the request and answer models are in Objects/), so none is sent: each answers
    /// that the service is not available, and the payment shows that message.
    /// </summary>
    public partial class ThirdCouponServices
    {
        private const string MaiDanNotAvailable = "买单服务不可用";

        public bool QueryObbeVanMaiDanInfo(string code, out QueryMaiDanInfoResponseModel maiDanInfo, out string msg)
        {
            maiDanInfo = null;
            return NotAvailable("QueryObbeVanMaiDanInfo", out msg);
        }

        public bool UseObbeVanMaiDanOrder(UseMaiDanOrderRequestModel requestModel, out string msg)
        {
            return NotAvailable("UseObbeVanMaiDanOrder", out msg);
        }

        public bool CancelObbeVanMaiDanOrder(string localOrderNo, out string msg)
        {
            return NotAvailable("CancelObbeVanMaiDanOrder", out msg);
        }

        public bool PrepareMeiTuanMaiDan(string code, out PrepareMeiTuanMaiDanResponseModel resultModel, out string msg)
        {
            resultModel = null;
            return NotAvailable("PrepareMeiTuanMaiDan", out msg);
        }

        public bool ConsumeMeiTuanMaiDan(ConsumeMeiTuanMaiDanRequestModel requestModel, out string msg)
        {
            return NotAvailable("ConsumeMeiTuanMaiDan", out msg);
        }

        public bool RefundMeiTuanMaiDan(string localOrderNo, out string msg)
        {
            return NotAvailable("RefundMeiTuanMaiDan", out msg);
        }

        public bool ListCouponByCustomer(ListCouponByCustomerRequest request, out ListCouponByCustomerDTO data, out string msg)
        {
            data = null;
            return NotAvailable("ListCouponByCustomer", out msg);
        }

        private static bool NotAvailable(string call, out string msg)
        {
            msg = MaiDanNotAvailable;
            LoggerFactory.GetLogger().Info("【ThirdCoupon】" + call + "：" + MaiDanNotAvailable);
            return false;
        }
    }
}
