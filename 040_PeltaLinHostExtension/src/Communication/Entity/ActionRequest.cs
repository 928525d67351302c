using PeltaLin.HostExtension.Communication.Common;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public class ActionRequest
    {
        public ActionItem Action { get; set; }
    }
}
