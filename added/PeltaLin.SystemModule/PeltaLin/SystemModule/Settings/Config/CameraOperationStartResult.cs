namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// What CameraOperationCoordinator.TryRun did with a request: started it, refused it because a
    /// run is still going, or refused it because an earlier run timed out.
    /// </summary>
    internal enum CameraOperationStartResult
    {
        Started,
        Busy,
        TimedOut,
    }
}
