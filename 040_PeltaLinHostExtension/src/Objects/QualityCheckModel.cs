/*
 * Carries a quality-check status and the pending order item uids it applies to. The parameterless
 * constructor starts with an empty list, and the other constructor stores the given list reference
 * as passed.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class QualityCheckModel
    {
        public QualityCheckModel() { }

        public QualityCheckModel(QualityCheckStatus qualityCheckStatus, List<long> pendingOrderItemUids)
        {
            QualityCheckStatus = qualityCheckStatus;
            PendingOrderItemUids = pendingOrderItemUids;
        }

        public QualityCheckStatus QualityCheckStatus { get; set; }

        public List<long> PendingOrderItemUids { get; set; } = new List<long>();
    }
}
