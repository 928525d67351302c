using PeltaLin.Domain.Objects;

namespace PosTouch
{
    /// <summary>
    /// Joins a relative service path (see APIMethor: "peltalin-api/...", "peltalin-api2/...") to the
    /// active Java API host (test or production, read on every call).
    /// </summary>
    internal static class APIHelper
    {
        /// <summary>
        /// The image server the product pictures are downloaded from (relative picture paths are
        /// appended).
        /// </summary>
        internal const string API_IMG_URL = RemoteServicePaths.ImageServerHost;

        /// <summary>
        /// The host of the notification socket server (SycSocket connects to it on port 9605, the
        /// sync link on 9606): the host of the active API server.
        /// </summary>
        internal static string STOCKET_URL
        {
            get { return new System.Uri(RemoteServicePaths.ActivedJavaApiHost).Host; }
        }

        internal static string GetApiUrl(string path)
        {
            return RemoteServicePaths.ActivedJavaApiHost.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// The electronic invoice service the receipt's invoice QR code points at (the folder of
        /// APIMethor.METHOR_SAVEINVOICECONTENT); the code adds the account and the ticket serial.
        /// </summary>
        internal static string GetInvoiceApiUrl()
        {
            return GetApiUrl("peltalin-api2/pos/v1/invoice");
        }

        /// <summary>
        /// The electronic invoice service a member recharge receipt's invoice QR code points at: no part names a
        /// separate recharge path, so the same invoice service; the code adds the account and the recharge uid.
        /// </summary>
        internal static string GetRechargeInvoiceApiUrl()
        {
            return GetInvoiceApiUrl();
        }
    }
}
