/*
 * Holds one process-wide PrintReceiptCommonService, which callers fetch through GetInstance after
 * it has been stored with Init. The base BuildAndSend only reports failure, so real printing needs
 * a derived instance that overrides it.
 */
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Communication.Entity;

namespace PeltaLin.HostExtension
{
    public class PrintReceiptCommonService
    {
        /// <summary>
        /// Null until Init runs, so GetInstance returns null before then.
        /// </summary>
        private static PrintReceiptCommonService current;

        public static PrintReceiptCommonService GetInstance()
        {
            return current;
        }

        /// <summary>
        /// 初始化服务类
        /// </summary>
        /// <param name="service">服务类实例</param>
        public static void Init(PrintReceiptCommonService service)
        {
            current = service;
        }

        #region 公共方法
        /// <summary>
        /// 构建并发送通用打印数据
        /// </summary>
        /// <returns></returns>
        public virtual ActionResponse BuildAndSend(PrintReceiptCommonRequestModel model)
        {
            // The base behaviour never builds or sends anything and always reports failure.
            return ActionResponse.Fail("构建并发送通用打印数据失败");
        }
        #endregion
    }
}
