/*
 * Contract for an element placed inline in a row; unlike setting items, it has no caption, value
 * or persistence.
 */
namespace PeltaLin.Domain.Objects
{
    public interface ISettingInlineItem
    {
        SettingId Id { get; }
        ISettingGroup Parent { get; }

        IRootItem RootItem { get; set; }
        IElementControl Element { get; set; }

        IItemActionHandler ActionHandler { get; set; }
        int SortNumber { get; set; }
    }
}
