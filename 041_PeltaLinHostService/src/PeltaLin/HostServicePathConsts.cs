/*
 * Holds the backend base URLs and the relative request paths used to reach the store backend.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin
{
    class HostServicePathConsts
    {
        internal const string DefualtManageSiteUrl = "https://beta.store-backend.example";
        internal const string DefualtTestManageSiteUrl = "http://user.dev.store-backend.example:12080";

        /// <summary>
        /// These two account paths differ in form: the register path starts with a slash and
        /// carries a query string, and the forget-password path does neither.
        /// </summary>
        public const string AccountForgetPassword = "account/ForgetPassword";
        public const string AccountRegister = "/account/register?source=pc";

        /// <summary>
        /// HostServices sends both normal and forced host registration to this single path, telling
        /// them apart by the isReplace flag in the request.
        /// </summary>
        public const string RegisterHost = "pos/v1/HostExtension/RegisterHost";
        public const string GetHost = "pos/v1/HostExtension/GetHost";
        public const string GetHost2 = "pos/v1/HostExtension/GetHost2";

        #region not use yet


        /// <summary>
        /// Unlike the pos/v1 paths above, these paths start at the root with their own API prefix.
        /// </summary>
        internal const string BatchUpdateTable = "/peltalin-api2/pos/v1/hangOrder/batchUpdateTable";
        internal const string DelHangOrderTempByUid = "/peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid";

        #endregion


        /// <summary>
        /// Always returns the production default URL, never the test one.
        /// </summary>
        internal static string ActivedDefualtManageSiteUrl
        {
            get
            {
                return DefualtManageSiteUrl;
            }
        }
    }
}
