/*
 * Serializable request payload pairing a client version string with a list of table operation
 * logs.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    class TableOptLogRequestModel: BaseApiModel
    {
        public string clientVersion { get; set; }
        /// <summary>
        /// The list starts empty, so a request that never adds logs still serializes a list rather
        /// than null.
        /// </summary>
        public List<TableOptLog> tableOptLogs { get; set; } = new List<TableOptLog>();
    }
}
