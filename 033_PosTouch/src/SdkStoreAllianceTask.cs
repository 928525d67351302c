/*
 * Serializable record holding an integer type, a url string and a decimal requiredAmount.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkStoreAllianceTask
    {
        public int type { get; set; }
        public string url { get; set; }
        public decimal requiredAmount { get; set; }
    }
}
