/*
 * ConvertTo turns a stored value into its shown form, and ConvertFrom does the reverse.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IDispalyValueConverter
    {
        object ConvertTo(ISettingItem item, object value);
        object ConvertFrom(ISettingItem item, object value);
    }
}
