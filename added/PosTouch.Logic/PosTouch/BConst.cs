namespace PosTouch
{
    /// <summary>
    /// Shared constants the label readers compare settings and flags with (held in no part).
    /// </summary>
    internal static class BConst
    {
        /// <summary>"1": a switched-on setting.</summary>
        public const string StringOne = "1";

        /// <summary>0: a switched-off flag.</summary>
        public const int Zero = 0;
    }
}
