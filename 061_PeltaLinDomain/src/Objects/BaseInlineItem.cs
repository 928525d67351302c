/*
 * Base implementation of an inline item: settable id, owning group, root, visual element, action
 * handler and sort position.
 */
namespace PeltaLin.Domain.Objects
{
    public class BaseInlineItem : ISettingInlineItem
    {
        public SettingId Id { get; set; }
        public ISettingGroup Parent { get; private set; }

        public IRootItem RootItem { get; set; }
        public IElementControl Element { get; set; }

        public IItemActionHandler ActionHandler { get; set; }
        public int SortNumber { get; set; }
    }
}
