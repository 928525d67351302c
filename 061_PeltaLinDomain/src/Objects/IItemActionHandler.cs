/*
 * Callbacks for an item, run when its value changes and when it loads.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IItemActionHandler
    {
        void OnItemChanged(ISettingItem settingItem);

        void OnLoad(ISettingItem settingItem);
    }
}
