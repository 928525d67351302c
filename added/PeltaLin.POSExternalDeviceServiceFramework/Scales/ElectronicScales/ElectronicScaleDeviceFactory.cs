/*
 * Maps a configured scale type to its device class through one switch. Each call creates a fresh,
 * uncached instance and initializes it with the same settings before returning it, so two calls
 * give two independent devices. A new scale type needs both an enum value and a case here; without
 * the case it falls to the default branch and the factory returns null.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales
{
    /// <summary>
    /// 通讯秤工厂：按设置中的设备类型创建通讯秤并用设置初始化；没有对应实现的类型返回 null
    /// </summary>
    public static class ElectronicScaleDeviceFactory
    {
        public static IElectronicScale CreateElectronicScaleDevice(ElectronicScaleDeviceSettings settings)
        {
            if (settings == null)
                return null;

            IElectronicScale device;
            // Each case only constructs the instance; settings are applied once, after the switch,
            // in the same way for every type.
            switch (settings.DeviceType)
            {
                case ElectronicScaleDeviceType.DaHuaElectronicScaleDevice: device = new DaHuaElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.AclasPS1ElectronicScaleDevice: device = new AclasPS1ElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.AclasOS2ElectronicScaleDevice: device = new AclasOS2ElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.MTElectronicScaleDevice: device = new MTElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.RongTaElectronicScaleDevice: device = new RongTaElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.TScaleL_YSeriesElectronicScaleDevice: device = new TScaleL_YSeriesElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.TaiHangACSLPOSElectronicScaleDevice: device = new TaiHangACSLPOSElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.OnePlusOneElectronicScaleDevice: device = new OnePlusOneElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.DaHuaPoundElectronicScaleDevice: device = new DaHuaPoundElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.ZoneRichElectronicScaleDevice: device = new ZoneRichElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.DIGIElectronicScaleDevice: device = new DIGIElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.HaiXinElectronicScaleDevice: device = new HaiXinElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.JuLongElectronicScaleDevice: device = new JuLongElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.QiHuaElectronicScaleDevice: device = new QiHuaElectronicScaleDevice(); break;
                case ElectronicScaleDeviceType.AoHaoSiElectronicScaleDevice: device = new AoHaoSiElectronicScaleDevice(); break;
                default: return null;
            }

            // Initialize runs before the device is handed out. Any exception it raises reaches the
            // caller, and the device is never returned.
            device.Initialize(settings);
            return device;
        }
    }
}
