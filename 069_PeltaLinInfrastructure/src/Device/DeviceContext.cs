/*
 * Holds a device ID and a device name in one process-wide instance, reached through Current. Each
 * getter and setter locks the same static object. The two values are set separately, so a reader
 * between two writes can see a new ID paired with an old name.
 */
namespace PeltaLin.Infrastructure.Device
{
    /// <summary>
    /// 线程安全的设备信息上下文类
    /// 提供设备ID和设备名称的线程安全访问
    /// </summary>
    public class DeviceContext
    {
        /// <summary>
        /// Built during type initialization, so Current needs no lock and never returns null.
        /// </summary>
        private static readonly DeviceContext _instance = new DeviceContext();
        private static readonly object _lock = new object();

        private string _deviceId;
        private string _deviceName;

        /// <summary>
        /// 获取 DeviceContext 的单例实例
        /// </summary>
        public static DeviceContext Current
        {
            get { return _instance; }
        }

        /// <summary>
        /// 获取或设置设备ID（线程安全）
        /// </summary>
        public string DeviceId
        {
            get 
            { 
                lock (_lock) 
                { 
                    return _deviceId; 
                } 
            }
            set 
            { 
                lock (_lock) 
                { 
                    _deviceId = value; 
                } 
            }
        }

        /// <summary>
        /// 获取或设置设备名称（线程安全）
        /// </summary>
        public string DeviceName
        {
            get 
            { 
                lock (_lock) 
                { 
                    return _deviceName; 
                } 
            }
            set 
            { 
                lock (_lock) 
                { 
                    _deviceName = value; 
                } 
            }
        }
    }
}
