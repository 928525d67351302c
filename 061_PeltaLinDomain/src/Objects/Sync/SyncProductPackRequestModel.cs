/*
 * Adds a list of product uids and a list of table names to the BaseApiModel request fields.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Sync
{
    [Serializable]
    public class SyncProductPackRequestModel : BaseApiModel
    {
        public List<long> productUids { get; set; }
        public List<string> tables { get; set; }
    }
}
