/*
 * SdkStores is a JsonResult subtype whose sdkUsers list holds SdkStore records. Each record is an
 * account with contact and company details, an ip, a creation time and an integer enable flag.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class SdkStores : JsonResult
    {
        public List<SdkStore> sdkUsers { get; set; }
    }

    [Serializable]
    class SdkStore
    {
        public long id { get; set; }
        public string account { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string address { get; set; }
        public string tel { get; set; }
        public string company { get; set; }
        public string industry { get; set; }
        public string ip { get; set; }
        /// <summary>
        /// Named createDatetime here, whereas SdkStoreLevel names its creation time
        /// createdDatetime.
        /// </summary>
        public DateTime createDatetime { get; set; }
        public int enable { get; set; }
    }
}
