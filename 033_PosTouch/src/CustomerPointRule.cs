/*
 * Holds point reward and exchange settings as plain settable properties with no logic of its own.
 */
using System;

namespace PosTouch
{
    /// <summary>
    /// Lets runtime serializers write out instances, including the auto-property backing fields.
    /// </summary>
    [Serializable]
    class CustomerPointRule
    {
        public Int64 uid { get; set; }
        public Int64 userId { get; set; }
        public Int32 enablePointReward { get; set; }
        public Int32 pointRewardType { get; set; }
        public Decimal pointRewardRequiredAmount { get; set; }
        public Decimal amountExchangePoint { get; set; }
        public Int32 enablePointExchange { get; set; }
        public Int32 pointExchangeType { get; set; }
        public Decimal pointExchangeAmount { get; set; }
        public Decimal amountToExchange { get; set; }
        public Decimal pointExchangeOneProduct { get; set; }
        public Int32 barcodeProductPoint { get; set; }
        /// <summary>
        /// The only nullable member, so it can hold null apart from zero, whereas the other Int32
        /// values default to 0.
        /// </summary>
        public Int32? shortfallExchangeable { get; set; }
    }
}
