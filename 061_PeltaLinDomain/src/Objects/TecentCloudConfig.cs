/*
 * Cloud credentials and a bucket name; FaceConfigModel uses this shape for both cloud
 * configurations.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TecentCloudConfig
    {
        public string AppId { get; set; }
        public string SecretId { get; set; }
        public string SecretKey { get; set; }
        public string Bucket { get; set; }
    }
}
