namespace PosTouch.ViewModels.ChineseFoodPage.SelfOrder
{
    /// <summary>
    /// Where a self-service order action was started: by the cashier (Client), by an automatic
    /// retry (Auto) or by the data sync (Sync). SelfServiceOrderInteractionPolicy shows failures
    /// only for Client.
    /// </summary>
    public enum SelfServiceOrderEntry
    {
        Client = 0,
        Auto = 1,
        Sync = 2
    }
}
