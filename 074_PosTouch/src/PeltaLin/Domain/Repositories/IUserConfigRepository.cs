/*
 * Declares integer-keyed user configuration reads with an optional inDb switch, plus a cache
 * refresh.
 */
namespace PeltaLin.Domain.Repositories
{
    public interface IUserConfigRepository
    {
        string GetValue(int key, bool inDb = false);
        /// <summary>
        /// With no optional arguments, equalValue is "1" and both allowEmpty and inDb are false.
        /// </summary>
        bool EqualsValue(int key, string equalValue = "1", bool allowEmpty = false, bool inDb = false);
        void RefreshCache();

        bool IsExistContainsKey(int key, bool inDb = false);
    }
}
