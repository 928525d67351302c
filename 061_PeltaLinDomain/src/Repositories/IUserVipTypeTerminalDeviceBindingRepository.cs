using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// 会员终端设备绑定
    /// </summary>
    public interface IUserVipTypeTerminalDeviceBindingRepository
    {
        /// <summary>
        /// 添加该账账户的某个绑定
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool AddUserVipTypeTerminalDeviceBinding(UserVipTypeTerminalDeviceBinding model);
        /// <summary>
        /// 获取该账户的 特定会员类型 的 特殊设备类型 的 绑定集合
        /// </summary>
        /// <param name="clientDeviceNO">设备识别码</param>
        /// <param name="vipType">会员账户类型， 特殊设备类型</param>
        /// <returns></returns>
        UserVipTypeTerminalDeviceBinding GetUserVipTypeTerminalDeviceBinding(string clientDeviceNO, int vipType);
        /// <summary>
        /// 替换会员终端设备绑定
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        bool ReplaceUserVipTypeTerminalDeviceBinding(List<UserVipTypeTerminalDeviceBinding> list);
    }
}
