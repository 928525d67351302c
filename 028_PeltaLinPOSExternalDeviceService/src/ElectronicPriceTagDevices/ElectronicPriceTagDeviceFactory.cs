/*
 * Builds a price-tag device from a settings dictionary. It reads the DeviceType entry, parses it
 * into ElectionicPriceTagDeviceType, and maps that value to a concrete device. On any failure it
 * returns null with a localized reason in msg; on success msg is empty.
 */
using PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices.Devices;
using PeltaLin.Infrastructure.Extensions;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices
{
    /// <summary>
    /// POS电子价签设备工厂
    /// </summary>
    public class ElectronicPriceTagDeviceFactory
    {
        /// <summary>
        /// 创建设备
        /// </summary>
        /// <param name="settings">设置</param>
        /// <param name="msg">错误信息</param>
        /// <returns>返回创建的电子价签设备对象</returns>
        public static IElectronicPriceTagDevice CreateDevice( IDictionary<ElectronicPriceTagDeviceSettingKey, string> settings,out string msg)
        {

            string deviceType;

            // A missing DeviceType key stops here, before any parsing is tried.
            if (!settings.TryGetValue(ElectronicPriceTagDeviceSettingKey.DeviceType, out deviceType))
            {
                msg = "未找到设备类型配置！".Localize();
                return null;
            }

            ElectionicPriceTagDeviceType result;
            if (!deviceType.TryEnumPrase<ElectionicPriceTagDeviceType>(out result))
            {
                msg = "未支持的设备类型！".Localize();
                return null;
            }

            switch (result)
            {
                case ElectionicPriceTagDeviceType.HanShowElectionicPriceTagDevice:
                    msg = string.Empty;
                    return new HanShowElectionicPriceTagDevice();

                // Enum values that parse but have no case end up here, so supporting a new device
                // needs both an enum member and a case.
                default:
                    msg = "未支持的设备类型！".Localize();
                    return null;
            }


        }
    }
}
