using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// The data a reply hands to the terminals: the action code they apply it under
    /// (NotifyClientActionType, e.g. 6004 for a table and order sync set) and the data as JSON.
    /// -1001 means locked by another device, -1002 changed by another device.
    /// </summary>
    public partial class ActionResponse
    {
        public const int ERROR_CODE_ARGUMENT_ERROR = 400;

        public int NotifyClientActionType;

        public string NotifyData;

        /// <summary>
        /// default(T) when the reply carries no data.
        /// </summary>
        public T GetNotifyData<T>()
        {
            if (string.IsNullOrEmpty(NotifyData))
            {
                return default(T);
            }
            return JsonHelper.ToObject<T>(NotifyData);
        }

        public static ActionResponse Create(int returnCode, string msg = null, bool notifyClient = false, int notifyClientActionType = 0, object notifyData = null)
        {
            var response = Create(returnCode, msg, notifyClient);
            response.NotifyClientActionType = notifyClientActionType;
            response.NotifyData = ToNotifyData(notifyData);
            return response;
        }

        /// <summary>
        /// Success that notifies the other terminals, which apply the data under the action code.
        /// </summary>
        public static ActionResponse Success<T>(int notifyClientActionType, T notifyData)
        {
            return Create(0, null, true, notifyClientActionType, notifyData);
        }

        /// <summary>
        /// Success that only answers the asking terminal.
        /// </summary>
        public static ActionResponse SuccessWithoutNotifyClient<T>(T notifyData)
        {
            return Create(0, null, false, 0, notifyData);
        }

        /// <summary>
        /// The change was refused (the data no longer allows it).
        /// </summary>
        public static ActionResponse Abort(string msg)
        {
            return Create(300, msg, false);
        }

        /// <summary>
        /// The data was changed by another device; the terminal refreshes.
        /// </summary>
        public static ActionResponse Updated(string msg)
        {
            return Create(-1002, msg, false);
        }

        /// <summary>
        /// The request was already carried out (by another device): the current data comes back
        /// under the action code so the terminal refreshes.
        /// </summary>
        public static ActionResponse Repeat<T>(string msg, int notifyClientActionType, T notifyData)
        {
            return Create(-1002, msg, false, notifyClientActionType, notifyData);
        }

        private static string ToNotifyData(object notifyData)
        {
            if (notifyData == null)
            {
                return null;
            }
            return notifyData as string ?? JsonHelper.ToJson(notifyData);
        }
    }
}
