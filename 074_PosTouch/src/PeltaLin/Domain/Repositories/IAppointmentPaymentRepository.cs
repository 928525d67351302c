/*
 * Declares one operation that stores an AppointmentPayment record and returns whether it
 * succeeded.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 预约支付、定金支付仓储存储
    /// </summary>
    public interface IAppointmentPaymentRepository
    {
        bool AddAppointmentPaymentRepository(AppointmentPayment model);
    }
}
