namespace PosTouch.P
{
    /// <summary>
    /// The template half of BuyPassProductTemp: its receipt is built as text each time
    /// (GetCurrentContext), so no template is cached and there is nothing to clear.
    /// </summary>
    partial class BuyPassProductTemp
    {
        internal override bool ClearTemplate()
        {
            return true;
        }
    }
}
