/*
 * Builds the response to an action from a code, a message, a completion time and a client-notify
 * flag. The factories differ only in code and default flag: Success uses 0 and notifies by
 * default, while Fail uses 300, Error 500 and Cancel -1000, all without notifying by default.
 */
using System;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class ActionResponse:BaseResponse
    {
        public bool NotifyClient;

        public DateTime CompleteTime;

        public static ActionResponse Success(string msg = null, bool notifyClient = true)
        {
            return Create(0, msg, notifyClient);
        }

        public static ActionResponse Fail(string msg, bool notifyClient = false)
        {
            return Create(300, msg, notifyClient);
        }

        public static ActionResponse Error(string msg, bool notifyClient = false)
        {
            return Create(500, msg, notifyClient);
        }

        public static ActionResponse Cancel(string msg, bool notifyClient = false)
        {
            return Create(-1000, msg, notifyClient);
        }

        public static ActionResponse Create(int returnCode, string msg, bool notifyClient)
        {
            // CompleteTime is stamped in local time, not UTC, when the response is built.
            return new ActionResponse()
            {
                Code = returnCode,
                CompleteTime = DateTime.Now,
                Message = msg,
                NotifyClient = notifyClient
            };
        }
    }
}
