/*
 * Caller state for one action request: HostClient stores the sent request here and hands this
 * object back through NotifyHandler when the reply or a timeout arrives.
 */
using System;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class ActionRequestCallbackData
    {
        private ActionRequest actionRequest;

        /// <summary>
        /// The parameterless form gives each instance a fresh random id.
        /// </summary>
        public ActionRequestCallbackData():this(Guid.NewGuid())
        {
        }
        public ActionRequestCallbackData(Guid actionId)
        {
            this.ActionId = actionId;
        }

        public ActionRequest ActionRequest
        {
            get { return actionRequest; }
            set { actionRequest = value; }
        }

        public Guid ActionId { get; set; }

        public object ContextData { get; set; }
    }
}
