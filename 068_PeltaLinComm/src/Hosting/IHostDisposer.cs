namespace PeltaLin.Comm.Hosting {
    /// <summary>
    /// 主机释放接口
    /// </summary>
    public interface IHostDisposer {
        /// <summary>
        /// 释放主机环境
        /// </summary>
        void DisposeHost();
    }
}
