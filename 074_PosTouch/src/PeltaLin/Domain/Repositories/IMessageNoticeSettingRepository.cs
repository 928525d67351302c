/*
 * Declares access to message notice settings: reading all of them or one by uid, and writing one
 * through Set with a success flag.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IMessageNoticeSettingRepository
    {
        List<MessageNoticeSetting> GetAll();

        MessageNoticeSetting GetByUid(long uid);

        bool Set(MessageNoticeSetting messageNoticeSetting);
    }
}
