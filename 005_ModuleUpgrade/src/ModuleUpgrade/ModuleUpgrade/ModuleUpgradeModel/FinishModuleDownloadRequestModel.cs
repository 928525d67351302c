/*
 * Reports to the server whether the download for one upgrade rule succeeded.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class FinishModuleDownloadRequestModel
    {
        public long upgradeRuleUid
        {
            get;
            set;
        }


        public bool downloadSuccess
        {
            get;
            set;
        }
    }
}
