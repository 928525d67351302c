/*
 * Declares persistence for hung orders and their items: saving them together, updating the people
 * count or extra data, and lookups by appointment.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IHangOrderRepository
    {
        bool IsExistHangOrderByAppointment(long? appointmentTicketUid);
        bool UpdateHangOrderPeopleQty(long tableUId, int peopleQty);

        /// <summary>
        /// Orders and their items arrive as two separate sequences in one call.
        /// </summary>
        void AddHangOrder(IEnumerable<HangOrder> orders, IEnumerable<HangOrderItem> orderItems);
        bool UpdateHangOrderExtraData(long uId, string extraData);

        /// <summary>
        ///  根据预约 UId查找到包间名称 砍示大屏使用
        /// </summary>
        /// <param name="appointmentUid"></param>
        /// <returns></returns>
        string GetHangOrderTableNameByAppointmentUid(long appointmentUid);
    }
}
