/*
 * Reports the result of installing one upgrade rule: the success flag, the time taken in
 * milliseconds, the version that was replaced and the account.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class FinishModuleInstallRequestModel
    {
        /// <summary>
        /// 规则ID
        /// </summary>
        public long upgradeRuleUid
        {
            get;
            set;
        }


        /// <summary>
        /// 安装状态
        /// </summary>
        public bool installSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 耗时
        /// </summary>
        public long installCostTimeMillis
        {
            get;
            set;
        }


        public string oldVersion
        {
            get;
            set;
        }


        public string account
        {
            get;
            set;
        }

    }
}
