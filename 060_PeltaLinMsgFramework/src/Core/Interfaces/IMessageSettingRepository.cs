/*
 * Reads all MessageSetting entries and writes a batch of them, returning a bool result.
 */
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Interfaces
{
    public interface IMessageSettingRepository
    {
        IList<MessageSetting> GetAll();
        bool Set(IEnumerable<MessageSetting> items);
    }
}
