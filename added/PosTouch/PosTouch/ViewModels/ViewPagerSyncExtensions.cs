using PeltaLin.Core;

namespace PosTouch
{
    /// <summary>
    /// A pager's reload that runs on the caller's thread (the restaurant area pickers need the areas loaded
    /// before they select the whole-store entry).
    /// </summary>
    public static class ViewPagerSyncExtensions
    {
        /// <summary>
        /// Loads the pager's current page now, without its asynchronous executor.
        /// </summary>
        public static void SyncRefresh<T>(this ViewPager<T> pager)
        {
            if (pager == null)
            {
                return;
            }
            pager.LoadItems(new PageRefreshModel { PageNum = pager.CurrentPageNum, PageSize = pager.PageSize });
        }
    }
}
