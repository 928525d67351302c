/*
 * Picks one readable failure text for a host action. It tries each source in turn: the caller's
 * own send message, then a no-response text when no reply arrived, then the message inside an
 * ActionResponse payload. Only when all of those are empty does it build a text from a numeric
 * return code. BuildCodeMessage maps the known codes to a reason and appends both the action code
 * and the return code.
 */
using System;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    public static class SelfServiceOrderActionFailureResolver
    {
        public static string Resolve(int actionCode, string sendMessage, NotifyInformation responseData)
        {
            if (!string.IsNullOrWhiteSpace(sendMessage))
            {
                return sendMessage;
            }

            if (responseData == null)
            {
                return string.Format("主机在等待时间内未返回响应（Action={0}）", actionCode);
            }

            // If data is not an ActionResponse, response is null and the code falls back to the
            // outer responseData.code.
            ActionResponse response = responseData.data as ActionResponse;
            if (!string.IsNullOrWhiteSpace(response != null ? response.Message : null))
            {
                return response.Message;
            }

            int code = response != null ? response.Code : responseData.code;
            return BuildCodeMessage(actionCode, code);
        }

        private static string BuildCodeMessage(int actionCode, int responseCode)
        {
            string reason;
            switch (responseCode)
            {
                case -1003: reason = "主机判定操作重复或自助单已处理"; break;
                case -1002: reason = "主机桌台或挂单数据已发生变化"; break;
                case -1001: reason = "桌台或挂单正在被其他设备操作"; break;
                case -1000: reason = "主机已中止本次处理"; break;
                case 300: reason = "主机处理失败"; break;
                case 500: reason = "主机内部处理异常"; break;
                // Any code not listed, including 0, gets the generic unrecognized-result reason.
                default: reason = "主机返回未识别的失败结果"; break;
            }

            return string.Format("{0}（Action={1}，返回码={2}）", reason, actionCode, responseCode);
        }
    }
}
