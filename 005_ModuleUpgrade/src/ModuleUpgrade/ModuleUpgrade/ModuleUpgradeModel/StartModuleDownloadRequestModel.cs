/*
 * Tells the server that the download for an upgrade rule has started.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class StartModuleDownloadRequestModel
    {
        public long upgradeRuleUid
        {
            get;
            set;
        }
    }
}
