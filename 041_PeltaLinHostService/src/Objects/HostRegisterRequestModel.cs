/*
 * Host registration data extending BaseApiModel with address, port, device and version values.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostService.Objects
{
    [Serializable]
    class HostRegisterRequestModel : BaseApiModel
    {
        /// <summary>
        /// Addresses travel as one string, not a collection.
        /// </summary>
        public string ipList { get; set; }
        public int port { get; set; }
        public string deviceUid { get; set; }
        public string clientVersion { get; set; }
        public bool isReplace { get; set; }

    }
}
