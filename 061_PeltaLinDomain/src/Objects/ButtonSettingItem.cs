/*
 * A setting item that carries the text shown on its button.
 */
namespace PeltaLin.Domain.Objects
{
    public class ButtonSettingItem:BaseSettingItem
    {
        public string ButtonText { get; set; }
    }
}
