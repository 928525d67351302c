using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PeltaLin.HostExtension.Services;

namespace PeltaLin.HostExtension.Communication.Common
{
    /// <summary>
    /// One action sent by a terminal; ActionData holds the request model as JSON.
    /// </summary>
    [Serializable]
    public class ActionItem
    {
        public int ActionType { get; set; }

        public string ActionData { get; set; }

        public DateTime TimeStamp { get; set; }

        public long SyncId { get; set; }

        public string FromDeviceId { get; set; }

        public string FromDeviceName { get; set; }

        /// <summary>
        /// The cashier signed in on the terminal that sent the action.
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// The request's sequence on the terminal's connection.
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// What the terminal says the action did, for the operation log, with its detail lines.
        /// </summary>
        public string ActionDescription { get; set; }

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        /// <summary>
        /// The connection the action came in on, set by the host's action handler before the
        /// action runs; not sent over the wire (null where an action is replayed on a terminal).
        /// </summary>
        [JsonIgnore]
        public AsyncUserToken Token { get; set; }

        /// <summary>
        /// Returns default(T) when there is no data.
        /// </summary>
        public virtual T GetActionData<T>()
        {
            if (string.IsNullOrEmpty(ActionData))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(ActionData);
        }

        /// <summary>
        /// Stores the model as JSON.
        /// </summary>
        public void SetActionData(object actionData)
        {
            ActionData = actionData == null ? null : JsonConvert.SerializeObject(actionData);
        }
    }
}
