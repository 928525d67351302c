/*
 * Carries a single certificate number string, with no logic attached.
 */
namespace PeltaLin.Domain.Objects
{
    public class OKPayInfo
    {
        /// <summary>
        /// 凭证信息
        /// </summary>
        public string CertificateNumber { get; set; }
    }
}
