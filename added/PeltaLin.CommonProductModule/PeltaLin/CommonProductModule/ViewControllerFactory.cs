namespace PeltaLin.CommonProductModule
{
    /// <summary>
    /// Hands out the module's view controller. Written from its callers: ModuleMain opens the view
    /// through Create(), and the item view models read the open view's size through Current.Args.
    /// </summary>
    internal class ViewControllerFactory
    {
        /// <summary>
        /// The controller last made by Create; null until the view is first opened.
        /// </summary>
        public static ViewController Current { get; private set; }

        public static ViewController Create()
        {
            Current = new ViewController();
            return Current;
        }
    }
}
