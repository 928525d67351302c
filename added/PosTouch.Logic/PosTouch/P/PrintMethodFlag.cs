namespace PosTouch.P
{
    /// <summary>Kitchen ticket flags the print method tells apart: a table change (the kitchen ticket flag 8).</summary>
    public enum PrintMethodFlag
    {
        ChangeTable = 8
    }
}
