/*
 * Serializable carrier for a scan batch id, an optional pass product UID and a merge/split flag.
 */
using DataProviders;
using System;
namespace PosTouch
{
    [Serializable]
    public class IngoreProperty : IIgnoreObject
    {
        public Guid ScanBatch { get; set; }

        public long? CustomerPassProductUid { get; set; }

        public bool DisableMergeAndSplit { get; set; }
    }

}
