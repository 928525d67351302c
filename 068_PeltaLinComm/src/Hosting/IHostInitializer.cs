using System;

namespace PeltaLin.Comm.Hosting {
    /// <summary>
    /// Target CPU for the host; AnyCPU detects it automatically.
    /// </summary>
    public enum HostPlatform : int {
        /// <summary>
        /// 任意CPU自动识别
        /// </summary>
        AnyCPU,
        /// <summary>
        /// 32位CPU
        /// </summary>
        X86,
        /// <summary>
        /// 64位CPU
        /// </summary>
        X64,
    }
    /// <summary>
    /// 宿主环境初始化接口(实现该接口,要确保它是公用类型,并具有一个公共的无参构造函数)
    /// <para>
    /// 文件名可用以下可选方案取得应用程序特定信息:<br/>
    /// Application.ExecutablePath 取得应用程序执行主文件的完整路径 (process.exe)<br/>
    /// Environment.CurrentDirectory 取得应用程序执行主文件的目录路径 (...\bin\debug)<br/>
    /// Application.StartupPath 取得应用程序执行主文件的目录路径(...\bin\debug)<br/>
    /// AppDomain.CurrentDomain.BaseDirectory 获取或设置包含该应用程序的目录的名称<br/>
    /// </para>
    /// </summary>
    public interface IHostInitializer {
        /// <summary>
        /// 初始化宿主环境
        /// </summary>
        void InitializeHost();
    }
}
