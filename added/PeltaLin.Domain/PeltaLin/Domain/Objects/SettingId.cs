namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Identifies a settings page item (ISettingItem.Id); items with the same id are not added
    /// twice. No part names a member.
    /// </summary>
    public enum SettingId
    {
    }
}
