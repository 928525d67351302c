namespace PosTouch
{
    /// <summary>Kitchen notice flags the kitchen ticket template treats apart: 换台 (table change, flag 8).</summary>
    public enum NoticeFlagEnum
    {
        换台 = 8
    }
}
