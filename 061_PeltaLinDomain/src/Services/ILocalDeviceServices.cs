using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;
using System;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 服务本地设备服务
    /// </summary>
    public interface ILocalDeviceServices
    {
        #region 门店服务发现

        /// <summary>
        /// 获取本机IP地址
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        bool GetLocalIP(out string ipAddress);

        /// <summary>
        /// 生成本机安全码
        /// </summary>
        /// <returns></returns>
        string GetSafeCode();

        /// <summary>
        /// 发现主机
        /// </summary>
        /// <returns></returns>
        HostBroadcastContent FindHost();

        /// <summary>
        /// 发送HOST广播
        /// </summary>
        /// <param name="content"></param>
        /// <param name="close"></param>
        void SendMasterHostBroadcast(HostBroadcastContent content, ref bool close);

        /// <summary>
        /// 开启认证服务
        /// </summary>
        void StartAuthenticationService();

        /// <summary>
        /// 关闭认证服务
        /// </summary>
        void CloseAuthenticationService();

        /// <summary>
        /// 服务端验证客户端
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="safeCode"></param>
        /// <param name="ip"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool VerfyClient(int deviceType, string safeCode, out string ip, out string message);

        /// <summary>
        /// 获取配果子包设备配置
        /// </summary>
        /// <returns></returns>
        CardDeviceSetting InitCardDeviceSetting();

        /// <summary>
        /// 读取会员卡卡号
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        string ReadCardNumber(out string msg);

        /// <summary>
        /// 自动读会员卡卡号
        /// </summary>
        /// <param name="callback"></param>
        void AutoReadCardNumber(Action<ReadCardResponseModel> callback);

        /// <summary>
        /// 停止自动读会员卡
        /// </summary>
        void StopAutoReadCardNumber();
        #endregion
    }
}
