namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// These are request type codes 0, 1 and 2.
    /// </summary>
    public class RequestType
    {
        /// <summary>
        /// 正常请求 
        /// </summary> 
        public const int NORMAL = 0;

        /// <summary>
        /// 代理请求
        /// </summary> 
        public const int PROXY = 1;

        /// <summary>
        /// 业务请求
        /// </summary> 
        public const int BACK = 2;
    }

}
