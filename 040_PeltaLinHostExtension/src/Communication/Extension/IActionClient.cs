/*
 * Contract for sending action requests to the host: Connected reports the link state, and
 * SendActionRequest returns a bool and gives a message through msg.
 */
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension.Communication.Extension
{
    public interface IActionClient
    {
        bool Connected { get; }

        /// <summary>
        /// 处理请求
        /// </summary>
        /// <param name="actionType"></param>
        /// <param name="actionObj"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        bool SendActionRequest(int actionType, object actionObj, ActionRequestCallbackData callbackParam, string deviceId, out string msg);
    }
}
