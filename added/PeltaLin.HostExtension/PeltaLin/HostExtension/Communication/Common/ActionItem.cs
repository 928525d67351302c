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

        public int Sequence { get; set; }

        public string FromDeviceId { get; set; }

        public string FromDeviceName { get; set; }

        public long CashierUid { get; set; }

        public string ActionDescription { get; set; }

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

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
        /// Stores the model as JSON and, when it describes itself, its description and details.
        /// </summary>
        public void SetActionData(object actionData)
        {
            ActionData = actionData == null ? null : JsonConvert.SerializeObject(actionData);
            if (actionData is IClientActionDescription description)
            {
                description.BuildDescription();
                ActionDescription = description.Description;
                ActionDetailItems = description.ActionDetailItems;
            }
        }
    }
}
