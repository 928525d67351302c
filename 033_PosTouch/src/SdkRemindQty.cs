/*
 * Serializable holder of a single integer, customersQuantity, which defaults to 0.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkRemindQty
    {
        public int customersQuantity {
            get;
            set;
        }
    }
}
