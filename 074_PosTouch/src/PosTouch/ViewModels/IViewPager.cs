/*
 * Paging state for a list view: item count, current page, page total and size, next/first-page
 * flags, and commands to move between pages.
 */
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 分页
    /// </summary>
    public interface IViewPager
    {
        bool HasNextPage { get; }

        bool IsNotFirstPage { get; }

        int DatasCount { get; set; }

        int CurrentPageNum { get; set; }

        int TotalPage { get; set; }

        int PageSize { get; set; }

        IViewCommand NextPageCommand { get; }

        IViewCommand PreviousPageCommand { get; }
    }
}
