using System.Collections.Generic;

namespace PosTouch
{
    partial class DiscardInventoryItem
    {
        /// <summary>
        /// The serial numbers (IMEI) of the discarded pieces of a product sold by serial number;
        /// null for other products. DiscardTemp's line shows how many of the quantity are chosen.
        /// </summary>
        public List<string> productSns { get; set; }
    }
}
