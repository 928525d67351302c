using ModuleUpgrade.ModuleUpgrade.ModuleUpgradeModel;

namespace PeltaLin.Client.Extend.ModuleUpgrade.Service
{
    /// <summary>
    /// Receives the progress of a module download (DownLoadHelp keeps one list per address).
    /// </summary>
    public delegate void ProgressStepDelegate(ProgressStep step);
}
