/*
 * Public string constants in two groups, general names and service names.
 */
namespace PeltaLin.Model
{
    public static class GlobalConst
    {
        // general consts
        public const string SmAddress = "SmPeltaLinWebServer";
        public const string ServiceName = "PeltaLinWebHost";

        // services
        public const string SRV_System = "SystemService";
        public const string SRV_Setting = "SettingService";
    }
}
