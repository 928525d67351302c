/*
 * Tells the server that installing an upgrade rule has started and which version is being
 * replaced.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class StartModuleInstallRequestModel
    {
        /// <summary>
        /// 规则UID
        /// </summary>
        public long upgradeRuleUid
        {
            get;
            set;
        }
        public string oldVersion
        {
            get;
            set;
        }
    }
} 
