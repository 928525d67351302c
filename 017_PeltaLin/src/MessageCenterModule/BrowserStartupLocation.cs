namespace PeltaLin.MessageCenterModule
{
    /// <summary>
    /// Position the browser window will display
    /// </summary>
    public enum BrowserStartupLocation
    {
        /// <summary>
        /// Centers the window within the owning window
        /// </summary>
        CenterOwner,
        /// <summary>
        /// Centers the window within the primary screen
        /// </summary>
        CenterScreen,
        /// <summary>
        /// Positions the window at the lower right corner of the primary screen
        /// </summary>
        BottomRightOfPrimaryScreen,
    };
}
