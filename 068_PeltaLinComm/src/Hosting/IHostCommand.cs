namespace PeltaLin.Comm.Hosting
{
    /// <summary>
    /// 服务命令接口
    /// </summary>
    public interface IHostCommand
    {
        /// <summary>
        /// 处理服务命令
        /// </summary>
        /// <param name="method">调用方法名称</param>
        /// <param name="argument">参数字符串</param>
        /// <returns>返回处理结果</returns>
        string ProcessCommand(string method, string argument);
    }
}
