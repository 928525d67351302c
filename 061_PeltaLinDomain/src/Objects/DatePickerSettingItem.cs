/*
 * A date picker setting item; it reads and saves only through the base item.
 */
namespace PeltaLin.Domain.Objects
{
    public class DatePickerSettingItem:BaseSettingItem
    {
    }
}
