/*
 * A text box setting item with a Text property beside the base value handling.
 */
namespace PeltaLin.Domain.Objects
{
    public class TextBoxSettingItem : BaseSettingItem
    {
        public string Text { get; set; }
    }
}
