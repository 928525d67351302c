/*
 * Produces a per-machine identifier, a hash of CPU and disk serials, and caches it in the registry
 * under the local machine's Software\PeltaLin key. GetDeviceId prefers the stored value, and
 * BindToHardware decides whether a changed hardware hash replaces it.
 */
using System.Linq;
using System.Web.Security;

namespace PeltaLin
{
    internal class PeltaLinDeviceIdBuilder
    {
        internal PeltaLinDeviceIdBuilder(bool bindToHardware = false)
        {
            BindToHardware = bindToHardware;
        }

        /// <summary>
        /// 是否绑定到硬件
        /// 此属性保护设备引起调用绑定的造成业务损失保护
        /// 代码调用处可以根据业务操作情况修改此值
        /// 是否绑定到硬件如果变,设备码可能会变(某些情况会重新绑定设备，此值默认为false
        /// </summary>
        internal bool BindToHardware { get; set; }

        /// <summary>
        /// 获取设备标识
        /// </summary>
        /// <returns>机器码</returns>
        internal string GetDeviceId()
        {
            using (var rkSoft = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("Software\\PeltaLin"))
            {
                //从注册表获取
                string devceId = rkSoft.GetValue("DeviceId")?.ToString();
                var localDeviceId = BuildDeviceId();
                // With BindToHardware false, the first stored id is kept even after hardware
                // changes; with it true, any mismatch overwrites the registry value.
                if (string.IsNullOrEmpty(devceId) || (devceId != localDeviceId && BindToHardware))
                {
                    //否则生成
                    devceId = localDeviceId;
                    //保存机器码到系统
                    rkSoft.SetValue("DeviceId", devceId);
                }
               
                rkSoft.Close();

                return devceId;
            }
        }

        private string BuildDeviceId()
        {
            //获取CPU信息
            var cpu = HardwareInformation.GetCpuInformations().FirstOrDefault();
            var cpuScode = cpu?.ProcessorID ?? string.Empty;

            //获取硬盘物理标识
            var disk = HardwareInformation.GetDiskInformations().FirstOrDefault();
            var diskScode = disk?.SerialNumber ?? string.Empty;

            string deviceId = cpuScode + diskScode;

            // The MAC address becomes the input only when both the CPU and disk serials are
            // missing.
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = HardwareInformation.GetMacAddress();
            }
            // Returns the MD5 of the chosen string, which FormsAuthentication gives as 32
            // upper-case hexadecimal characters.
            return FormsAuthentication.HashPasswordForStoringInConfigFile(deviceId, "MD5");
        }
    }
}
