/*
 * Packs a host notification for ActionCallBack listeners; ActionItem and ActionData are filled
 * when a local action ran and reported its state.
 */
using PeltaLin.HostExtension.Communication.Common;


namespace PeltaLin.HostExtension.Objects
{
    public class NotifyInformation
    {
        public int notifyType { get; set; }

        public int code { get; set; }

        public object data { get; set; }

        public ActionItem ActionItem { get; set; }

        public object ActionData { get; set; }

        public object callbackParam { get; set; }
    }
}
