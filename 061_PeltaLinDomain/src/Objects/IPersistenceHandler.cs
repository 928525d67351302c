/*
 * Reads, validates and saves a setting item's value; OnSave reports failure through msg.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IPersistenceHandler
    {
        bool OnSave(ISettingItem settingItem, object data, out string msg);

        bool OnValidate(ISettingItem settingItem);

        object GetValue(ISettingItem settingItem);
    }
}
