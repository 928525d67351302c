/*
 * Plain record linking a recharge log uid to a guider uid.
 */
using System;

namespace PosTouch
{
    public class RechargeGuider
    {
        /// <summary>
        /// Nullable, so an absent creation time stays null.
        /// </summary>
        public DateTime? createdDateTime { get; set; }

        public long guiderUid { get; set; }

        public int id { get; set; }

        public long rechargeLogUid { get; set; }

        public int userId { get; set; }
    }
}
