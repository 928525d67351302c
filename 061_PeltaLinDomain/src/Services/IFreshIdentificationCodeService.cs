namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 生鲜信息化识别码服务
    /// </summary>
    public interface IFreshIdentificationCodeService
    {
        /// <summary>
        /// 是否开启了生鲜信息化服务
        /// </summary>
        /// <returns></returns>
        bool IsOpenIdentificationCode();

        /// <summary>
        /// 获取识别码
        /// </summary>
        /// <returns></returns>
        string GetIdentificationCode();

        /// <summary>
        /// 是否是识别码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        bool IsIdentificationCode(string barcode);
    }
}
