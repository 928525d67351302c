/*
 * One customer's attendance for a course session, linking session, appointment and customer.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ServiceAttendance
    {
        /// <summary>
        /// A public field, not a property, unlike the other members.
        /// </summary>
        public short status;

        //唯一标识
        public int id { get; set; }
        //课程编号
        public long sessionId { get; set; }
        //预约单生成时 填预约单生成的主键
        public int appointmentId { get; set; }
        //客户
        public int customerUserId { get; set; }
        public long customerUid { get; set; }
    }
}
