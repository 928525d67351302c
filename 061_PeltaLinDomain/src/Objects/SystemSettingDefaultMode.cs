/*
 * Default setting scopes, 1 and 2; an unset zero value matches neither.
 */
namespace PeltaLin.Domain.Objects
{
    public enum SystemSettingDefaultMode
    {
        BusinessDefault = 1,
        GlobalDefault = 2
    }
}
