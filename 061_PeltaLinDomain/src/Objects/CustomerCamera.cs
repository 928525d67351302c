/*
 * Holds one camera link record for a customer: a URI string, creation and expiry times, owner ids
 * and an int enable flag.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerCamera
    {
        public string cameraUri { get; set; }

        public DateTime expiredDateTime { get; set; }

        public DateTime createDateTime { get; set; }

        public long customerUid { get; set; }

        public long customerUserId { get; set; }

        public int enable { get; set; }

        public long id { get; set; }

        public long userId { get; set; }
    }
}
