/*
 * Contract for one setting in the tree: identity, caption, parent group, UI element, handlers and
 * ordering, plus reading and saving its value.
 */
namespace PeltaLin.Domain.Objects
{
    public interface ISettingItem
    {
        SettingId Id { get; }
        string Caption { get; set; }

        ISettingGroup Parent { get; set; }

        IRootItem RootItem { get; set; }
        IElementControl Element { get; set; }

        IItemActionHandler ActionHandler { get; set; }

        IPersistenceHandler PersistenceHandler { get; set; }
        int SortNumber { get; set; }

        object GetValue();
        bool OnSave(object data,out string msg);
    }

}
