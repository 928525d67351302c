/*
 * Gathers application-level operations: startup checks and parameter setup, plugin and splash
 * downloads, database create, update, reset and recreate, settings reset, manage-site access,
 * update news and the VIP type. Most return a bool for success, and several give text through out
 * parameters.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface ISystemServices : IBaseServices
    {
        bool DownloadCefPlugin(Action<ProgressStep> checkProgressCallback);
        bool DownloadSplashScreen();
        void InitializeSystemWithParameters(string[] args);
        /// <summary>
        /// Besides success, reports through out flags whether a first login is needed and whether
        /// an update is running.
        /// </summary>
        bool ApplictionStartCheck(Action<ProgressStep> checkProgressCallback, out bool needFirstLogin, out bool updating);
        void TryUpdateOldCardReaderConfigUpdate();
        void ExecuteTasks(ApplicationState state);
        bool UpdateDB(Databases db, bool enableDataMigration = true);
        bool RecreateDB(Databases db);
        bool ResetDB(Databases db);
        bool IfNotExitCreateDB(Databases db);
        bool ResetSystemSettings();
        bool CreateManageSiteShortcut(out string msg);
        bool DownloadImageForImageServer(Objects.SyncImage image);
        string GetDeviceId();
        bool GotoManageSite(out string msg, string returnUrl = "Home");
        bool GotoManageSiteWithoutOpenBrowser(out string msg, out string address, string returnUrl = "Home");
        QueryLatestUserUpdateVersion GetUpdateNews(bool inculdeBeta = true);
        PosVipType GetPosVipType();
    }
}
