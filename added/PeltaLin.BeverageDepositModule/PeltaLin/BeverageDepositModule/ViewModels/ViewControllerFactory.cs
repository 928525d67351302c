namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// Gives the module's entry points (menu, pickup reminders, the reminder notice) a view
    /// controller for their screens. Held in no part; written from its callers.
    /// </summary>
    public static class ViewControllerFactory
    {
        public static ViewController Create()
        {
            return new ViewController();
        }
    }
}
