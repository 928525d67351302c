using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Checks and bindings for VIP terminal devices.
    /// </summary>
    public interface IVipUserServices : IBaseServices
    {
        /// <summary>
        /// 检查VIP用户类型1800
        /// </summary>
        /// <returns>true放行 flase不放行</returns>
        bool CheckParentUserType1800VipUser();

        /// <summary>
        /// 检查VIP用户类型6200
        /// </summary>
        /// <returns>true放行 flase不放行</returns>
        bool CheckParentUserType6200VipUser();

        /// <summary>
        /// 查询sip终端绑定
        /// </summary>
        /// <returns></returns>
        List<UserVipTypeTerminalDeviceBinding> QueryVipTypeTerminalDeviceBinding();

        /// <summary>
        /// 绑定sip终端
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        UserVipTypeTerminalDeviceBinding BindVipTypeTerminalDevice(BindVipTypeTerminalDeviceRequestModel owner, out string msg);

        /// <summary>
        /// 解绑sip终端 (the VIP type bound at cashier log-in); error holds the reason on failure.
        /// </summary>
        bool UnbindVipTypeTerminalDevice(int vipType, ref string error);

        /// <summary>
        /// 查询本地Sip绑定
        /// </summary>
        /// <param name="clientDeviceNO"></param>
        /// <param name="vipType"></param>
        /// <returns></returns>
        UserVipTypeTerminalDeviceBinding GetLocalVipTypeTerminalDeviceBinding(string clientDeviceNO, int vipType);

        /// <summary>
        /// isNetWork chooses between an online lookup and a local one.
        /// </summary>
        UserVipTypeTerminalDeviceBinding GetVipTypeTerminalDeviceBinding(string clientDeviceNO, bool isNetWork, int vipType);
        /// <summary>
        /// AIFresh检测器终端绑定方法
        /// </summary>
        /// <param name="isConnectNetwork"></param>
        /// <param name="showMsg"></param>
        /// <returns></returns>
        bool CheckAIFreshIsVipTypeTerminalDevice(bool isConnectNetwork, out string showMsg);

        /// <summary>
        /// Face AI version of the AIFresh check.
        /// </summary>
        bool CheckFaceAIIsVipTypeTerminalDevice(bool isConnectNetwork, out string showMsg);

    }
}
