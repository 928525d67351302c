namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    /// <summary>
    /// Outcome of sending a self-service order action to the host, as
    /// SelfServiceOrderRepeatCleanupPolicy.Resolve reports it: plain success or failure, or, for a
    /// response the host marks as a repeat, whether the local copy of the order was cleaned up.
    /// </summary>
    public enum SelfServiceOrderActionResponseState
    {
        Success = 0,
        Failure = 1,
        RepeatCleaned = 2,
        RepeatCleanupFailed = 3
    }
}
