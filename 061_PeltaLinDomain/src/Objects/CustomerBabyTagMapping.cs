/*
 * A serializable record that links a customer's baby to a baby tag by their uids, with an enable
 * flag and optional create and update times.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerBabyTagMapping
    {
        public long customerBabyUid { get; set; }
        public long userId { get; set; }
        public long customerUid { get; set; }
        public long customerBabyTagUid { get; set; }
        public int enable { get; set; }
        public DateTime? createDateTime { get; set; }
        public DateTime? updateDateTime { get; set; }
    }
}
