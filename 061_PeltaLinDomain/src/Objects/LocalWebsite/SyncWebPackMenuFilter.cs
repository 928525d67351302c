/*
 * Keeps local web pack menu assets in step with sync: each SyncWebPackMenu record, whether saved
 * to the database via Filter(SyncDefinitionItem) or part of the first sync batch via
 * Filter(string, SelectResult), goes through DownloadWebPage. That method reloads the menu by uId,
 * queues its zip web pack when the menu is zipped, and starts a background task that fetches the
 * shortcut and main menu icons into the MenuIcons folder.
 */
using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Domain.Repositories;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Objects.LocalWebsite
{
    public class SyncWebPackMenuFilter: ISyncFilter,IFirstSyncFilter
    {
        #region IFilter 成员

        /// <summary>
        /// Only records of the SyncWebPackMenu entity reach these filters.
        /// </summary>
        public IEnumerable<string> FilterSyncEntitieNames 
        {
            get 
            {
                return new List<string>() { "SyncWebPackMenu" };
            }
        }

        public SyncState FilterInState
        {
            get { return SyncState.SaveToDatabase; }
        }

        public SyncEntry SyncEntry
        {
            get;
            set;
        }

        /// <summary>
        /// Returns false on every path; the downloads run as a side effect, and null data or a
        /// record with uId 0 skips them.
        /// </summary>
        public bool Filter(SyncDefinitionItem data)
        {
            if (data == null)
            {
                return false;
            }


            var webPackMenu = data.ToSyncEntity<SyncWebPackMenu>();

            if (webPackMenu == null || webPackMenu.uId == 0)
            {
                return false;
            }
            this.DownloadWebPage(webPackMenu.uId);
            return false;
        }
        /// <summary>
        /// Reads the menu from the repository rather than using the synced record, so nothing
        /// happens if it is not stored; icons download even when the menu is not zipped.
        /// </summary>
        private void DownloadWebPage(long webPackMenuUId)
        {
            var webPackMenuRepository = InstanceFactory.Current.GetInstance<IWebPackMenuRepository>();
            var webPackMenu = webPackMenuRepository.GetMenuByUId(webPackMenuUId);
            if (webPackMenu == null)
            {
                return;
            }

            if (webPackMenu.IsZipWebPack)
            {
                var webPack = webPackMenu.GetWebPack();
                if (webPack == null)
                {
                    return;
                }
                // The completion callback is empty, so nothing waits on the pack download.
                WebPackManager.AddToWebPackDownloadQueue(webPack, (webpack) =>
                {
                });
            }
           


            Task.Factory.StartNew(() =>
            {
                if (!string.IsNullOrWhiteSpace(webPackMenu.ShortcutMenuIconUrl))
                {
                    MenuIconDownload(webPackMenu.ShortcutMenuIconUrl);
                }

                if (!string.IsNullOrWhiteSpace(webPackMenu.MainMenuIconUrl))
                {
                    MenuIconDownload(webPackMenu.MainMenuIconUrl);
                }
            });

        }

        public static void MenuIconDownload(string shortcutMenuIconUrl)
        {
            // Query and fragment are cut off first so the extension comes from the path, e.g.
            // ".png" for "a/icon.png?v=1".
            string urlFileExtensioin = Path.GetExtension(shortcutMenuIconUrl.Split('?', '#')[0]);

            // The whole URL is hashed, query included, so "a/icon.png?v=1" and "a/icon.png?v=2"
            // become two different files.
            string fileName = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(shortcutMenuIconUrl, "MD5") + urlFileExtensioin;

            var filePath = PathHelper.Combine(PosClientContext.ApplicationPath, "MenuIcons", fileName);
            var directoryPath = PathHelper.Combine(PosClientContext.ApplicationPath, "MenuIcons");
            if (File.Exists(filePath))
            {
                return;
            }
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            var downloadServices = InstanceFactory.Current.GetInstance<IDownloadServices>();
            downloadServices.DownloadFile(shortcutMenuIconUrl, fileName, filePath, (step) =>
            {
            });
        }
        #endregion

        #region IFirstSyncFilter 成员

        public void Filter(string syncEntityName, SelectResult rows)
        {
            IList<SyncWebPackMenu> webPackMenus = rows.ToSyncEntity<SyncWebPackMenu>();
            if (webPackMenus == null)
            {
                return;
            }
            foreach (var webPackMenu in webPackMenus)
            {
                this.DownloadWebPage(webPackMenu.uId);
            }
        }

        #endregion
    }
}
