/*
 * Reads the hotkey for an action type and updates one or more hotkeys.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IHotKeyRepository
    {
        HotKey Get(HotKeyActionType actionType);

        void Update(params HotKey[] hotKeys);
    }
}
