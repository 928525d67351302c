using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Enable, ForEShop and ForRShop are int flags rather than bool, so values other than 0 and 1
    /// are possible.
    /// </summary>
    public class EshopRemind
    {
        /// <summary>
        /// id
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// userId
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 公告开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 公告结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 公告弹出开关，0关闭，1打开
        /// </summary>
        public int Enable { get; set; }
        /// <summary>
        /// 公告弹出信息
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 是否E店公告
        /// </summary>
        public int ForEShop { get; set; }
        /// <summary>
        /// 是否R店公告
        /// </summary>
        public int ForRShop { get; set; }
    }
}
