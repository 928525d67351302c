/*
 * Request body for changing several table statuses in one call. Statuses starts as an empty list.
 * Description and ActionDetailItems fill the client-action description contract.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Services;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class BatchModifyTableStatusRequestModel : IClientActionDescription
    {
        public string Description { get; set; }

        public List<PeltaLin.Domain.Objects.TableStatus> Statuses { get; set; } = new List<PeltaLin.Domain.Objects.TableStatus>();

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }
        public void BuildDescription()
        {

        }
    }
}
