/*
 * Result type whose Result property carries a province, city and address, each as a plain string.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkAddressResult: StoreJsonResult
    {
        public AddressResult Result { get; set; }
    }

    [Serializable]
    class AddressResult
    {
        public string province { get; set; }
        public string city { get; set; }
        public string address { get; set; }
    }
}
