// Stand-in for the Powerway print service SDK (the maker's local print service the till can hand
// print jobs to; held in no part and not on NuGet). It finds no installed print service and cannot
// start one, so PowerwayPrintServiceSetupHelper goes on to download and open the installer.
namespace PosTouch
{
    internal static class PowerwayPrintSDK
    {
        public static bool TryFindInstalledPrintServiceExecutable(out string executablePath)
        {
            executablePath = null;
            return false;
        }

        public static bool TryEnsurePrintServiceReady(out string error)
        {
            error = "Powerway print service is not available";
            return false;
        }
    }
}
