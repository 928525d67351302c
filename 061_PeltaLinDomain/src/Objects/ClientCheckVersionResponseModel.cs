/*
 * Serializable reply carrying a target version, the installer file's MD5 and its download URL.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	[Serializable]
    public class ClientCheckVersionResponseModel
    {
        public string toVersion { get; set; }

        public string fileMd5 { get; set; }

        public string fileUrl { get; set; }
    }
}
