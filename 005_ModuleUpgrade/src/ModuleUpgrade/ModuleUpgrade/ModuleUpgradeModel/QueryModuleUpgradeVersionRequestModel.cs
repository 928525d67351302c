/*
 * Asks the server for a module upgrade, given the operating system, the client version, the
 * current module version and the account.
 */
namespace ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel
{
    public class QueryModuleUpgradeVersionRequestModel
    {
        public string os
        {
            get;
            set;
        }
        public string clientVer
        {
            get;
            set;
        }
        public string curVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Sent as "POS_PC" unless the caller sets it.
        /// </summary>
        public string clientType { get; set; } = "POS_PC";

        public string account { get; set; }
    }
}
