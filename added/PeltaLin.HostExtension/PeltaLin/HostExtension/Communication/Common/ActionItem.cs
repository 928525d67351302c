using System;
using Newtonsoft.Json;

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
