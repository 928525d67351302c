/*
 * An inline item that carries the text shown on its button.
 */
namespace PeltaLin.Domain.Objects
{
    public class ButtonInlineItem:BaseInlineItem
    {
        public string ButtonText { get; set; }
    }
}
