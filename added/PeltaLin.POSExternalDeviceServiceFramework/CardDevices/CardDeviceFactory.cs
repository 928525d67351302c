/*
 * Looks up card readers in the shared InstanceFactory by registration name, so a new reader model
 * needs an ICardDevice registered under the matching key. A null setting or an empty DeviceType
 * returns null without any lookup.
 */
using PeltaLin.Core;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices
{
    /// <summary>
    /// 读卡器工厂：按设置中的读卡器型号取出以 "CardDevice" + 型号 注册的读卡器
    /// </summary>
    public static class CardDeviceFactory
    {
        /// <summary>
        /// 读写卡操作的同步对象，同一时刻只允许一个读写卡操作
        /// </summary>
        public static readonly object CardDeviceAsyncState = new object();

        public static ICardDevice CreateCardDevice(CardDeviceSetting setting)
        {
            if (setting == null || string.IsNullOrEmpty(setting.DeviceType))
                return null;

            // For example, DeviceType "M1" looks up "CardDeviceM1".
            return InstanceFactory.Current.GetInstance<ICardDevice>("CardDevice" + setting.DeviceType, true);
        }
    }
}
