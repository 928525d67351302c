using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.Views.ChildViews.ChineseFoodPage;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The edit window of a linked-table group (LorroDorEditWindow, opened from the linked tables' list): the
    /// group (mark number, caption, deposit), its tables' statuses and the restaurant's areas, paged to the rows
    /// the window fits.
    /// </summary>
    public class LorroDorEditViewModel : Bindable
    {
        public LorroDorEditViewModel(MarkNoInfo markNoInfo)
        {
            MarkNo = markNoInfo?.MarkNo;
            Caption = markNoInfo?.Caption;
            Deposit = markNoInfo?.Deposit;
            TableStatuses = string.IsNullOrEmpty(MarkNo)
                ? new List<TableStatus>()
                : (ObjectsContainer.GetObject<ITableStatusRepository>().GetTableStatusByMarkNo(MarkNo) ?? Enumerable.Empty<TableStatus>()).Where(T => T != null).ToList();
            allAreas = (ObjectsContainer.GetObject<IRestaurantAreaRepsoitory>().GetRangesBySortNo(0) ?? Enumerable.Empty<RestaurantArea>()).ToList();
            Areas = new ViewPager<RestaurantArea>();
            Areas.LoadPage = LoadAreas;
            Areas.PageSize = 9;
        }

        private readonly List<RestaurantArea> allAreas;

        public string MarkNo { get; private set; }

        public string Caption { get; private set; }

        public decimal? Deposit { get; private set; }

        /// <summary>The statuses of the group's tables (by mark number).</summary>
        public List<TableStatus> TableStatuses { get; private set; }

        /// <summary>The areas, PageSize per page (the window sets it from its height).</summary>
        public ViewPager<RestaurantArea> Areas { get; private set; }

        public LorroDorEditWindow LorroDorEditWindow { get; set; }

        private IEnumerable<RestaurantArea> LoadAreas(ViewPager<RestaurantArea> pager)
        {
            pager.DatasCount = allAreas.Count;
            pager.AllItems = allAreas;
            return allAreas.Skip((pager.CurrentPageNum - 1) * pager.PageSize).Take(pager.PageSize);
        }
    }
}
