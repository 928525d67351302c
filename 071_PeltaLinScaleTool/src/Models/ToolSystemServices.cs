/*
 * Gives the scale tool its own device id by appending "ScaleTool" to the id from the base
 * services, passing the rebuild flag through unchanged.
 */
namespace PeltaLin.ScaleTool.Models
{
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure;
    using PeltaLin.UIKit;
    using PeltaLin.Domain.Objects;

    /// <summary>
    /// 收银的系统服务
    /// </summary>
    public class ToolSystemServices : SystemServices
    {
        /// <summary>
        /// 获取当前设备Id
        /// </summary>
        /// <param name="rebuild">是否重新生成设备Id</param>
        /// <returns></returns>
        public override string GetDeviceId(bool rebuild = false)
        {
            return base.GetDeviceId(rebuild) + "ScaleTool";
        }
    }
}
