/*
 * A reason entry belonging to a user, holding detail text, an int enable flag and an int type.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserOperationReason
    {
        public long UserId { get; set; }
        public long Uid { get; set; }
        public string Detail { get; set; }
        public int Enable { get; set; }
        public int Type { get; set; }
    }
}
