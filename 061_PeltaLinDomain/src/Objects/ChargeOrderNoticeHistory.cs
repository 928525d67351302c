/*
 * Plain record of one sent notice: its id, when it was sent, and a numeric notice type.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class ChargeOrderNoticeHistory
    {
        public long Id { get; set; }
        public DateTime NoticeTime { get; set; }
        public int NoticeType { get; set; }
    }
}
