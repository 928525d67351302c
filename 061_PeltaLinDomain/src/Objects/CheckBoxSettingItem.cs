/*
 * A check box setting item; it adds nothing to the base item's value handling.
 */
namespace PeltaLin.Domain.Objects
{
    public class CheckBoxSettingItem : BaseSettingItem
    {
    }
}
