/*
 * Carries one user's pending orders and table statuses as a single initial-scene payload.
 */
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class InitSceneResponseModel
    {
        public IEnumerable<PendingOrderExtend> Orders { get; set; }

        public IEnumerable<TableStatus> TableStatus { get; set; }
    }
}
