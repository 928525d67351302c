/*
 * A setting item kind for an inline row; it adds nothing to the base item.
 */
namespace PeltaLin.Domain.Objects
{
    public class InlineSettingItem : BaseSettingItem
    {
    }
}
