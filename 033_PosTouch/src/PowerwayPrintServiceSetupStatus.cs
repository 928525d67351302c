/*
 * Print-service setup outcomes, six members numbered 0 to 5 in declaration order.
 */
namespace PosTouch
{
    public enum PowerwayPrintServiceSetupStatus
    {
        InstalledAndStarted,
        InstalledStartFailed,
        DownloadFailed,
        InstallerOpenFailed,
        CachedInstallerOpened,
        InstallerOpened
    }
}
