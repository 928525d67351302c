/*
 * Optional hotpot flags, a hotpot type and a serve-later quantity carried by self-service orders.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class SelfServiceOrderExtData
    {
        public bool? isHotpotBase { get; set; }

        public bool? isHotpotBaseProduct { get; set; }

        public string hotpotType { get; set; }

        public decimal? serveLaterQuantity { get; set; }
    }
}
