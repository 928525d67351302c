using System.Media;
using System.ServiceProcess;

namespace PeltaLin.Comm {
    /// <summary>
    /// Progress of a service start; None means no step is running.
    /// </summary>
    public enum ServiceStartStep {
        None,
        /// <summary>
        /// 正在安装
        /// </summary>
        Installing,
        /// <summary>
        /// 正在启动
        /// </summary>
        Starting
    }
}
