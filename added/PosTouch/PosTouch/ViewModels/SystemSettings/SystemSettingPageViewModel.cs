using System;
using System.Collections.ObjectModel;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// A settings page of the till (the add-inventory and Chinese-food settings): the settings projects
    /// (ISettingProject) it shows, each created, joined to the page and asked for its rows by CreateSettings; Save
    /// writes every row in one unit of work of the till's database.
    /// </summary>
    public class SystemSettingPageViewModel : BaseWinFormViewModel<SystemSettingPageViewModel>
    {
        public SystemSettingPageViewModel()
        {
            SettingProjects = new ObservableCollection<ISettingProject>();
        }

        public ObservableCollection<ISettingProject> SettingProjects { get; private set; }

        /// <summary>
        /// Creates the project T on page (this page when none is given) and builds its rows.
        /// </summary>
        public T CreateSettings<T>(SystemSettingPageViewModel page) where T : ISettingProject, new()
        {
            page = page ?? this;
            var project = new T();
            project.InitSettings(page);
            project.CreateSettingItems();
            page.SettingProjects.Add(project);
            return project;
        }

        /// <summary>
        /// Saves the rows of every project; false when the writes fail.
        /// </summary>
        public bool Save()
        {
            try
            {
                using (ISqliteUnitOfWork work = DBConnectionFactory.CreateUintOfWork())
                {
                    foreach (var item in SettingProjects.OfType<BaseSettings>().SelectMany(o => o.Settings))
                    {
                        item.Save(work);
                    }
                    return work.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("保存设置时出错：" + ex);
                return false;
            }
        }
    }
}
