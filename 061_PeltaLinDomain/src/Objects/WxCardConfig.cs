/*
 * Holds an int id together with a QR code URL string.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class WxCardConfig
    {
        public int id { get; set; }
        public string qrCodeUrl { get; set; }
    }
}
