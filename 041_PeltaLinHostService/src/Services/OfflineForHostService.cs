/*
 * Handles requests that devices forward to the host and dispatches them by mode, notify type and
 * action type to print, print-history and device-state handlers. Every request is logged with its
 * response and its elapsed milliseconds. Handle returns true even when no branch matched, and resp
 * then stays null. NotifyClearCache forwards a clear-cache action to the host through HostClient
 * unless the calling token is already the host. Print requests are marked IsHostRequest before
 * they reach the print actions.
 */
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Communication.Entity;
using PeltaLin.HostExtension.Communication.Extension;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication.Host;

namespace PeltaLin.HostService.Services
{
    public class OfflineForHostService : ForHostServices
    {
        /// <summary>
        /// Example: mode 1, notifyType 0 and actionType PRINTRECEIPT go to DoPrintReceipt. mode 1
        /// with GET_DEVICE_STATE returns the device list. Any other mode falls through with resp
        /// null but is still logged, and the method returns true.
        /// </summary>
        public override bool Handle(AsyncUserToken token, ForHostDto dto, out object resp)
        {
            // This is the start timestamp. The elapsed time is the difference of two DateTime.Now
            // readings, truncated to whole milliseconds.
            var stopWatch = DateTime.Now;
            resp = null;
            if (dto.mode == 1 && (dto.notifyType == 0 || dto.notifyType == NotifyType.HOST_URL))
            {
                if (dto.actionType == ActionType.PRINT_HISTRYE)
                {
                    resp = DoGetPrintLog(dto);
                }
                else if(dto.actionType == ActionType.PRINTRECEIPT)
                {
                    resp = DoPrintReceipt(dto);
                }
                else if (dto.actionType == ActionType.PRINTRECEIPT_COMMON)
                {
                    resp = DoPrintReceiptCommon(dto);
                }
            }
            else if (dto.mode == 1 && dto.notifyType == NotifyType.GET_DEVICE_STATE)
            {
                resp = DoGetDeviceState(dto);
            }
            var endWatch = DateTime.Now;
            int totalTime = (int)(endWatch - stopWatch).TotalMilliseconds;
            LoggerFactory.GetLogger().Info($"【主分机】UserId:{token.UserId},ForHost.请求设备名:{token.DeviceId},请求内容:{dto.request},响应内容:{JsonHelper.ToJson(resp)},请求时间:{stopWatch},耗时:{totalTime}");
            return true;
        }

        public override bool NotifyClearCache(AsyncUserToken token, ActionRequest actionReq)
        {
            //如果本地已是主则不用通知
            if (token.IsHost) return true;

            var client = HostClient.GetInstance();
            // The host token is used only in the failure log message.
            var hostToken = client.GetHostToken();
            // The result of the forward becomes the method's result, so a failed send is reported
            // to the caller as false.
            var success = client.SendBaseRequest(NotifyType.HOST_URL, actionReq);
            if (!success)
            {
                LoggerFactory.GetLogger().Error($"【主分机】UserId:{hostToken.UserId},ToDevice:{hostToken.DeviceId},无法清理缓存(转发失败)");
            }
            return success;
        }

        /// <summary>
        /// 获取当前连接到主机的所有分机
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private List<DeviceVo> DoGetDeviceState(ForHostDto dto)
        {
            var devices = new List<DeviceVo>();
            //查询本机连接的所有设备
            var allToken = HostServer.GetInstance().FindClientByUserId(0);
            foreach (var item in allToken)
            {
                DeviceVo device = new DeviceVo();
                device.UserId = item.UserId;
                device.DeviceUid = item.DeviceId;
                device.IsHost = item.IsHost;
                device.LoginDatetime = item.LoginTime;
                devices.Add(device);
            }
            return devices;
        }

        private ActionResponse DoPrintReceipt(ForHostDto dto)
        {
            PrintReceiptRequestModel request = JsonHelper.ToObject<PrintReceiptRequestModel>(dto.request);
            // Setting IsHostRequest makes TrySendPrintCallback in the print service send result
            // notifications back through HostClient instead of looking up a locally connected
            // device.
            request.IsHostRequest = true;
            var action = new PrintReceiptAction();
            return action.BuildAndSend(request);
        }

        private ActionResponse DoPrintReceiptCommon(ForHostDto dto)
        {
            // The common receipt path marks the request the same way as DoPrintReceipt, so its
            // results are also routed back through the host client.
            PrintReceiptCommonRequestModel request = JsonHelper.ToObject<PrintReceiptCommonRequestModel>(dto.request);
            request.IsHostRequest = true;
            var action = new PrintReceiptCommonAction();
            return action.BuildAndSend(request);
        }

        private ActionResponse DoGetPrintLog(ForHostDto dto)
        {
            var model = JsonHelper.ToObject<QueryPrintLogRequestModel>(dto.request);
            // The history query goes to the Default print service instance's GetPrintHistorys.
            // That method also handles an unknown request type.
            return PrintReceiptService.GetInstance(PrintServiceType.Default).GetPrintHistorys(model);
        }
    }
}
