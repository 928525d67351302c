/*
 * Serializable summary of an appointment: its uid, start time, customer name and phone, an
 * optional headcount, and the uids of the tables bound to it. The nullable fields, and tableUids,
 * stay null when a payload leaves them out.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 锁台查询预约单：cmd33
    /// 前端 扫码点餐查询预约单：cmd --35
    /// </summary>
    [Serializable]
    public class AppointmentSimpleInfo
    {
        public long uid { get; set; }

        public DateTime? beginDateTime { get; set; }

        public string customerName { get; set; }

        public string customerTel { get; set; }

        public int? numberOfPeople { get; set; }

        /// <summary>
        /// 绑定的桌台
        /// </summary>
        public List<long> tableUids { get; set; }
    }
}
