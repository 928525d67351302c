/*
 * Keeps web packs keyed by string id. Adds and reads them, lists downloads and invalid packs,
 * marks a pack downloaded, and removes packs by id.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IWebPackRepository
    {
        void Add(WebPack webPack);

        IEnumerable<string> GetDownloadWebPackIds();

        IEnumerable<WebPack> GetInvalidWebPack();

        WebPack GetWebPack(string id);

        void ModifyDownload(string id);

        void RemoveByIds(IEnumerable<string> ids);
    }
}
