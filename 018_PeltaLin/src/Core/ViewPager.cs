/*
 * Splits items into pages for WPF binding, either by slicing an in-memory AllItems sequence or by
 * calling a LoadPage callback that fetches the current page. Assigning CurrentPageNum, directly or
 * through the page commands, PageSize, AllItems or Refresh, starts a load. LoadItems runs through
 * an AsyncSingleStepExecutor or synchronously, calls RefreshShowItems, and raises change
 * notifications for the derived page properties. RefreshShowItems publishes the page to Items and
 * to the OItems observable collection on the UI dispatcher, recomputes TotalPage and hands the
 * page to an optional external AsyncExecutor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PeltaLin.Core
{
    public class ViewPager<T> : Bindable, IViewPager
    {


        /// <summary>
        /// When false, page loads run synchronously inside the CurrentPageNum setter instead of
        /// through pageDataLoader.
        /// </summary>
        public bool UseAsyncLoad { get; set; } = true;

        AsyncSingleStepExecutor pageDataLoader;

        /// <summary>
        /// Backing value for DatasCount; ignored whenever allItems is set.
        /// </summary>
        int datasCount;


        /// <summary>
        /// Pages are numbered from 1.
        /// </summary>
        int currentPageNum = 1;

        public ViewPager()
        {
            NextPageCommand = new ActionCommand(NextPage);
            PreviousPageCommand = new ActionCommand(PreviousPage);
            // The loader's callback is LoadItems, so every PageRefreshModel passed to Execute ends
            // up in RefreshShowItems.
            pageDataLoader = new AsyncSingleStepExecutor() { AutoCloseWithNewExecuteStep = true };
            pageDataLoader.CallBack = LoadItems;
        }

        public bool HasNextPage
        {
            get
            {
                // True while items remain past the current page: with 45 items and page size 20,
                // page 2 gives 40 < 45 (true) and page 3 gives 60 < 45 (false).
                return CurrentPageNum * pageSize < DatasCount;
            }
        }
        public T FullItem { get; set; }


        //可选择自定义满项, 默认是直接添加 满项
        public Func<T, ViewPager<T>, int, IEnumerable<T>> DoFullEmptyHandle { get; set; }
        bool isFullPageSize;

        public int DatasCount
        {
            get
            {
                // With AllItems set, the count comes from it, enumerating the whole sequence on
                // each read; otherwise the last assigned value is returned.
                if (allItems != null)
                {
                    return allItems.Count();
                }
                return datasCount;
            }
            set
            {
                datasCount = value;
                this.RaiseNotifyPropertyChanged("DatasCount");
            }
        }

        int totalPage;

        /// <summary>
        /// TotalPage is the ceiling of DatasCount / PageSize, computed in decimal so the division
        /// does not truncate: 45 items at 20 per page give 2.25, rounded up to 3. A zero or
        /// negative PageSize gives 0.
        /// </summary>
        void GetPageCount()
        {
            if (PageSize > 0)
            {
                decimal isDecimal = (decimal)DatasCount / PageSize;
                this.TotalPage = (int)Math.Ceiling(isDecimal);
            }
            else
                this.TotalPage = 0;
        }

        public bool IsFullPageSize
        {
            get
            {
                return isFullPageSize;
            }
            set
            {
                isFullPageSize = value;
                this.RaiseNotifyPropertyChanged("IsFullPageSize");
            }
        }

        public int CurrentNumber { get; set; }


        public bool IsNotFirstPage
        {
            get { return this.CurrentPageNum > 1; }
        }




        public int CurrentPageNum
        {
            get { return currentPageNum; }
            // There is no equality check, so assigning the same value still starts a reload, which
            // Refresh relies on. The value is stored before the load starts, so RefreshShowItems
            // can compare against it and drop results for a page that has since been left.
            set
            {
                currentPageNum = value;
                if (UseAsyncLoad)
                {
                    // The model captures the page size at the time of this call, so the load uses
                    // that size even if PageSize changes afterwards.
                    pageDataLoader.Execute(new PageRefreshModel() { PageNum = value, PageSize = PageSize });
                }
                else
                {
                    pageDataLoader.CallBack?.Invoke(new PageRefreshModel() { PageNum = value, PageSize = PageSize });
                }
            }
        }

        public int TotalPage
        {
            get
            {
                return totalPage;
            }
            set
            {
                totalPage = value;
                this.RaiseNotifyPropertyChanged("TotalPage");
            }
        }

        public string PageString
        {
            get
            {
                return this.CurrentPageNum.ToString() + "/" + this.TotalPage.ToString();
            }
        }

        int pageSize = 20;
        public int PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                // A changed size moves every page boundary, so paging restarts at page 1, which
                // also triggers a load.
                if (pageSize == value) return;
                pageSize = value;
                CurrentPageNum = 1;

            }
        }

        public IViewCommand NextPageCommand { get; private set; }
        public IViewCommand PreviousPageCommand { get; private set; }

        void NextPage(object state)
        {
            if (this.HasNextPage)
            {
                this.CurrentPageNum++;
                // PageString is raised here as well as in LoadItems so the label updates before an
                // asynchronous load finishes.
                this.RaiseNotifyPropertyChanged("PageString");
            }
        }

        void PreviousPage(object state)
        {
            if (this.IsNotFirstPage)
            {
                this.CurrentPageNum--;
                this.RaiseNotifyPropertyChanged("PageString");
            }
        }
        IList<T> items;

        public IList<T> Items
        {
            get
            {

                // The getter has side effects: every read updates PageDataSize and
                // PageDataSizeWithFullItem, which raise notifications and reset IsFullPageSize.
                if (items == null) items = new T[] { };
                int itemCount = PageDataSize = items.Count();
                // Padding happens only when FullItem is set. For example, 7 items with PageSize 20
                // gives 13 FullItem entries, PageDataSize 7 and PageDataSizeWithFullItem 20.
                if (itemCount < this.PageSize && FullItem != null)
                {
                    //补足 PageSize 个元素
                    List<T> newItems = new List<T>();
                    newItems.AddRange(items);
                    //默认用 FullItem List自 填充
                    if (DoFullEmptyHandle != null)
                    {
                        // A custom handler receives the filler item, this pager and the real item
                        // count, and its result is appended. The IsFullPageSize value set next is
                        // replaced when PageDataSizeWithFullItem is assigned below, by whether the
                        // padded count equals PageSize.
                        newItems.AddRange(DoFullEmptyHandle(FullItem, this, itemCount));
                        IsFullPageSize = true;
                    }
                    else
                    {
                        for (int i = itemCount; i < this.PageSize; i++)
                        {
                            newItems.Add(FullItem);
                        }
                    }
                    PageDataSizeWithFullItem = newItems.Count();
                    return newItems;
                }
                else
                {
                    PageDataSizeWithFullItem = items.Count();
                    return items;
                }
            }
            set
            {
                items = value;
                this.RaiseNotifyPropertyChanged("Items");
            }
        }

        int pageDataSize;
        public int PageDataSize
        {
            get
            {
                return pageDataSize;
            }
            set
            {
                pageDataSize = value;
                this.RaiseNotifyPropertyChanged("PageDataSize");
            }
        }


        int pageDataSizeWithFullItem;
        public int PageDataSizeWithFullItem
        {
            get
            {
                return pageDataSizeWithFullItem;
            }
            set
            {
                pageDataSizeWithFullItem = value;
                // True exactly when the count including filler equals PageSize.
                IsFullPageSize = pageDataSizeWithFullItem == this.PageSize;
                this.RaiseNotifyPropertyChanged("PageDataSizeWithFullItem");
            }
        }

        ObservableRangeCollection<T> oItems = new ObservableRangeCollection<T>();

        public ObservableRangeCollection<T> OItems
        {
            get { return oItems; }
            set
            {
                oItems = value;
                this.RaiseNotifyPropertyChanged("OItems");
            }
        }

        /// <summary>
        /// Callback for pageDataLoader; state must be a PageRefreshModel or the cast throws.
        /// </summary>
        public void LoadItems(object state)
        {
            var model = (PageRefreshModel)state;
            if (model.CancellationToken.IsCancellationRequested) return;
            RefreshShowItems(model);
            // These are computed properties with no notifications of their own, so they are raised
            // after each load.
            this.RaiseNotifyPropertyChanged("CurrentPageNum");
            this.RaiseNotifyPropertyChanged("HasNextPage");
            this.RaiseNotifyPropertyChanged("IsNotFirstPage");
            this.RaiseNotifyPropertyChanged("PageString");
        }

        public void RefreshShowItems(PageRefreshModel pageRefreshModel)
        {
            int pageNum = pageRefreshModel.PageNum;
            int pageSize = pageRefreshModel.PageSize;
            // When the external AsyncExecutor has AutoCloseWithNewExecuteStep set, Cancel is
            // called on it before a new page is fetched; it receives the new page at the end.
            if (AsyncExecutor != null && AsyncExecutor.AutoCloseWithNewExecuteStep)
            {
                AsyncExecutor.Cancel();
            }
            IList<T> items = new T[] { };
            if (allItems != null)
            {
                // In-memory mode: page 3 with size 20 skips 40 items and takes up to 20.
                items = allItems.Skip((pageNum - 1) * pageSize).Take(pageSize).ToList();
            }
            else if (LoadPage != null)
            {
                // Callback mode: LoadPage is given the pager itself to read the page from. A null
                // result becomes an empty page, and a result that is not a list is copied into
                // one.
                var timeOutPageItems = LoadPage(this);
                if (timeOutPageItems == null)
                {
                    items = new List<T>();
                }
                else if (timeOutPageItems is IList<T>)
                {
                    items = (IList<T>)timeOutPageItems;
                }
                else
                {
                    items = timeOutPageItems.ToList();
                }
            }
            // If the current page changed while loading, or the request was cancelled, the results
            // are dropped without touching Items.
            if (CurrentPageNum != pageNum) return;
            if (pageRefreshModel.CancellationToken.IsCancellationRequested) return;
            Items = items;
            // OItems is changed only on the application dispatcher. From another thread, Invoke
            // blocks until the update has run at Background priority.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                oItems.Clear();
                oItems.AddRange(items);
            }
            else
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
               {
                   oItems.Clear();
                   oItems.AddRange(items);
               }));
            }

            // Count of items up to the end of this page: page 3 of size 20 holding 7 items gives
            // 40 + 7 = 47.
            CurrentNumber = (pageNum - 1) * PageSize + (items?.Count() ?? 0);
            this.RaiseNotifyPropertyChanged("CurrentNumber");

            // TotalPage is recomputed after every load because DatasCount may have changed.
            GetPageCount();
            // Passes a copy of the padded Items list, not the raw page.
            AsyncExecutor?.Execute(new PageDatasRefreshModel<T>(Items));
        }


        /// <summary>
        /// 通过 注册事件的方式 设置 ViewPager
        /// ViewPage 会调用 LoadPage来加载数据
        /// </summary>
        public Func<ViewPager<T>, IEnumerable<T>> LoadPage { get; set; }
        /// <summary>
        /// When non-null, this sequence drives paging and LoadPage is not called.
        /// </summary>
        IEnumerable<T> allItems = null;

        public IEnumerable<T> AllItems
        {
            get
            {

                return allItems;
            }
            set
            {
                allItems = value;
                // Replacing the data restarts at page 1 and triggers a load.
                CurrentPageNum = 1;
                this.RaiseNotifyPropertyChanged("AllItems");
            }
        }



        public AsyncSingleStepExecutor AsyncExecutor { get; set; }
        //刷新当前页
        public void Refresh(bool inFirstPage = false)
        {
            // Either branch makes the CurrentPageNum setter start a reload; inFirstPage chooses
            // whether to jump back to page 1.
            if (inFirstPage)
            {
                CurrentPageNum = 1;
                return;
            }
            else
            {
                CurrentPageNum = CurrentPageNum;
            }
        }

    }

    /// <summary>
    /// Copy of a page's items plus a cancellation token, the payload given to AsyncExecutor.
    /// </summary>
    public class PageDatasRefreshModel<T> : List<T>, ISyncSingleStepExecutorToken
    {

        public PageDatasRefreshModel(IEnumerable<T> collection) : base(collection)
        {
        }

        public System.Threading.CancellationToken CancellationToken { get; set; }
    }

    /// <summary>
    /// Request for one page load, holding the page number and size captured when the load was
    /// requested.
    /// </summary>
    public class PageRefreshModel : ISyncSingleStepExecutorToken
    {


        public int PageNum { get; set; }

        public int PageSize { get; set; }

        public System.Threading.CancellationToken CancellationToken { get; set; }
    }
}
