/*
 * Request body of an ACTION command, carrying one ActionItem.
 */
using PeltaLin.HostExtension.Communication.Common;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class ActionRequest
    {
        public ActionItem Action { get; set; }
    }
}
