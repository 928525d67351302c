/*
 * Resolves the shared ILogger from InstanceFactory.Current on every call; nothing is cached in
 * this class.
 */
using PeltaLin.Core;

namespace PeltaLin.HostExtension
{
    internal class LoggerFactory
    {
        /// <summary>
        /// 获取日志
        /// </summary>
        /// <returns></returns>
        public static ILogger GetLogger()
        {
            return InstanceFactory.Current.GetInstance<ILogger>(null, false, null);
        }
    }
}
