/*
 * Paging state for a view: counts, current page, page size, and commands that move to the next or
 * previous page.
 */
namespace PeltaLin.Core
{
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
