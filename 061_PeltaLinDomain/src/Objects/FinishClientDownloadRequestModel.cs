/*
 * Request body that reports a download outcome for an upgrade rule, together with the previous
 * version and the account.
 */
namespace PeltaLin.Domain.Objects
{
    public class FinishClientDownloadRequestModel:BaseApiModel
    {
        public long upgradeRuleUid { get; set; }
        public bool downloadSuccess { get; set; }
        public string oldVersion { get; set; }
        public string account { get; set; }
    }
}
