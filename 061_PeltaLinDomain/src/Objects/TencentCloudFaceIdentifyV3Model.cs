/*
 * Declares an empty model class and a serializable face-identify result with a session id,
 * candidate list, group size, elapsed time text, and an error code and message.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace PeltaLin.Domain.Objects
{
    public class TencentCloudFaceIdentifyV3Model
    {
         
    }

    [Serializable]
    public class IdentifyFaceResult
    {
        public int session_id { get; set; }
        public List<IdentifyItem> candidates { get; set; }
        public int group_size { get; set; }
        public string time_ms { get; set; }
        public string errorcode { get; set; }
        public string errormsg { get; set; }
    }

}
