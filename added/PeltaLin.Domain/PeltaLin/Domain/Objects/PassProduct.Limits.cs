using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Use limits of a pass product that the till prints on a member's consume ticket
    /// (PosTouch.CustomerPassProductManager): TimeLimitable 0 means any number of uses, limitEndDateTime
    /// the last day it may be used. Columns of passProduct named as the members.
    /// </summary>
    public partial class PassProduct
    {
        public int TimeLimitable { get; set; }

        public DateTime? limitEndDateTime { get; set; }
    }
}
