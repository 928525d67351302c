namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// The screens the customer display can be shown on, as ScreenHelper's screen index (0 the main
    /// screen, 1 the first screen that is not the main one). Held in no part; written from the
    /// customer display view, which asks for the second screen.
    /// </summary>
    internal static class DisplayHelper
    {
        internal static class DisplayType
        {
            public const int Primary = 0;
            public const int Second = 1;
        }
    }
}
