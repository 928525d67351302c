namespace PeltaLin.Domain.Objects
{
    public partial class UpgradeServicesOption
    {
        /// <summary>
        /// 开始安装的时间 (yyyy/MM/dd HH:mm:ss; "1970/01/01 00:00:00" once an install did not start), set by
        /// the upgrade card before it starts the installer. The upgrade XML has no node for it
        /// (CreateXml writes only its own nodes), so it is not kept across starts.
        /// </summary>
        public string StartInstallTime { get; set; }

        /// <summary>
        /// Whether the finished install was reported; cleared by the upgrade card before an install.
        /// Like StartInstallTime it has no node in the upgrade XML.
        /// </summary>
        public bool InstallSuccessReported { get; set; }
    }
}
