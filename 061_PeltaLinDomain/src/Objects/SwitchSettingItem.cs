/*
 * A setting item with a boolean Value property beside the base value handling.
 */
namespace PeltaLin.Domain.Objects
{
    public class SwitchSettingItem : BaseSettingItem
    {
        public bool Value { get; set; }
    }
}
