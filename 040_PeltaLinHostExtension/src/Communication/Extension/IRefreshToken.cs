namespace PeltaLin.HostExtension.Communication.Extension
{
    public interface IRefreshToken
    {
        /// <summary>
        /// 刷新token
        /// </summary>
        /// <param name="oldToken">当前的token</param>
        /// <param name="newToken">新的token</param>
        /// <returns>token是否不合法(0未查到账户；一分钟内重复刷新token)，不合法则需要重新登录</returns>
        bool RefreshToken(string account, string oldToken, ref string newToken);
    }
}
