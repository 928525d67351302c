using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Appointment services.
    /// </summary>
    public interface IAppointmentServices : IBaseServices
    {
        /// <summary>
        /// 根据预约消费使用优惠券
        /// </summary>
        /// <param name="code">优惠码</param>
        /// <param name="customerUid">客户Uid</param>
        /// <param name="appointmentUid"></param>
        /// <returns></returns>
        bool UseCouponByAppointment(string code, long customerUid, long appointmentUid);

        /// <summary>
        /// 跨门店自提
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool AcrossStorePickup(AcrossStorePickupInfo data, out string msg);
    }
}
