/*
 * Serializable record of one case unpacking for offline use: rule, item product, the least item
 * stock needed, creation time and an operation type string.
 */
namespace PosTouch
{
    using PeltaLin;
    using System;

    [Serializable]
    internal class UnPackCaseProductForOffline
    {
        public long UnPackUid { get; set; }

        public long CaseProductItemRuleUId { get; set; }

        public long CaseItemProductUid { get; set; }

        public decimal AtLeastNeedCaseItemProductStock { get; set; }

        public DateTime CreateTime { get; set; }

        public string OperateType { get; set; }
    }
}
