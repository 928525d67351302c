using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.StockTakingModule.ViewModels
{
    /// <summary>
    /// The settings of the count page: search or scan mode (kept as a system setting) and whether
    /// the stock before the count is shown.
    /// </summary>
    public class SettingViewModel : Bindable
    {
        private readonly PageStoreViewModel page;

        public SettingViewModel(PageStoreViewModel pageStoreViewModel)
        {
            page = pageStoreViewModel;
            IsSearchMode = page.IsSearchMode;
            IsStocktakingLookOrginal = page.IsStocktakingLookOrginal;
        }

        public bool IsSearchMode { get; set; }

        public bool IsStocktakingLookOrginal { get; set; }

        public void SaveSystemSetting()
        {
            page.IsSearchMode = IsSearchMode;
            page.IsStocktakingLookOrginal = IsStocktakingLookOrginal;
            ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.StockTakingScanMode, IsSearchMode ? "1" : "0");
        }
    }
}
