/*
 * A request that names one customer by uid, with an int needFullInfo flag.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerFullInfoRequest : BaseApiModel
    {
        public long customrUid { get; set; }

        public int needFullInfo { get; set; }
    }
}
