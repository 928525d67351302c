/*
 * Shows one page of an IList as a bindable collection. Enumerating it yields only the current
 * page's items, and CollectionChanged raises only Reset, whenever the visible page may have
 * changed, so a bound ItemsControl re-reads it. The source list is watched through
 * CollectionChangedEventManager. Its changes update DatasCount, which recomputes TotalPage, which
 * in turn pulls CurrentPageNum back to the last page when it overshoots. The setters keep page
 * number, size and count consistent, and the next and previous commands step the page within those
 * bounds.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;


namespace PeltaLin.Core {
    /// <summary>
    /// 绑定集合的分页器
    /// </summary>
    public class CollectionViewPager: IViewPager, IEnumerable, INotifyCollectionChanged, INotifyPropertyChanged, IWeakEventListener {

        /// <summary>
        /// May be null; the pager then counts zero items and enumerates nothing.
        /// </summary>
        private IList _sourceCollection;

        /// <summary>
        /// The setter refuses values below 1.
        /// </summary>
        private int _pageSize = 10;

        private int _totalPage;

        private int _datasCount;

        /// <summary>
        /// One-based.
        /// </summary>
        private int _currentPageNum = 1;
        
        /// <summary>
        /// Set while a source change is being handled, so that changes raised during that handling
        /// are ignored.
        /// </summary>
        private bool _isSourceCollectionChanging;

        private readonly IViewCommand _nextPageCommand;

        private readonly IViewCommand _previousPageCommand;

        public CollectionViewPager() {
            // These delegates take the command parameter but ignore it.
            this._nextPageCommand = new ActionCommand(this.CanNextPage, this.NextPage);
            this._previousPageCommand = new ActionCommand(this.CanPreviousPage, this.PreviousPage);
        }

        public CollectionViewPager(IList sourceCollection)
            : this() {
            SourceCollection = sourceCollection;
        }

        public IList SourceCollection {
            get { return _sourceCollection; }
            set {
                // Assigning the same list again changes nothing, not even the page.
                if (this._sourceCollection == value)
                    return;

                // The old list is detached before the swap so its later changes no longer reach
                // this pager.
                if (this._sourceCollection is INotifyCollectionChanged) {
                    CollectionChangedEventManager.RemoveListener((INotifyCollectionChanged)this._sourceCollection, this);
                }

                this._sourceCollection = value;

                if (this._sourceCollection is INotifyCollectionChanged) {
                    // This is a weak listener, so the source does not keep the pager alive through
                    // this subscription.
                    CollectionChangedEventManager.AddListener((INotifyCollectionChanged)this._sourceCollection, this);
                }
                
                // The count is set first so TotalPage is current before the page is reset to 1.
                DatasCount = this._sourceCollection?.Count ?? 0;
                this.UpdateTotalPage();
                this.CurrentPageNum = 1;
                // Raised even when the page was already 1, because the setter then does nothing
                // while the items have still changed.
                this.OnCollectionReset();
                this.OnPropertyChanged("SourceCollection");
            }
        }

        /// <summary>
        /// 有没有下一页
        /// </summary>
        public bool HasNextPage
        {
            get { return CurrentPageNum < TotalPage; } 
        }

        /// <summary>
        /// 是不是超过第一页
        /// </summary>
        public bool IsNotFirstPage
        {
            get { return CurrentPageNum > 1; }
        }

        /// <summary>
        /// 获取总共数据数
        /// </summary>
        public int DatasCount {
            get { return _datasCount; } 
            set {
                // An unchanged count skips the TotalPage update.
                if(this._datasCount == value)
                    return;

                this._datasCount = value;
                this.OnPropertyChanged("DatasCount");
                this.UpdateTotalPage();
            }
        }

        /// <summary>
        /// 获取或设置当前页
        /// </summary>
        public int CurrentPageNum
        {
            get { return this._currentPageNum; } 
            set
            {
                // Out-of-range values are ignored without error: with 3 pages, 0 and 4 are
                // dropped. With an empty source TotalPage is 0, but page 1 remains valid through
                // Math.Max.
                if(this._currentPageNum == value || value <= 0 || value > Math.Max(1, TotalPage))
                    return;
                this._currentPageNum = value;
                this.OnPropertyChanged("CurrentPageNum");
                this.OnPropertyChanged("HasNextPage");
                this.OnPropertyChanged("IsNotFirstPage");
                // A page change replaces every visible item, so a Reset is raised instead of item
                // events.
                this.OnCollectionReset();
                // Makes WPF re-evaluate CanExecute of the navigation commands.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        public int TotalPage
        {
            get { return this._totalPage; }
            set 
            {
                if(this._totalPage == value)
                    return;
                this._totalPage = value;
                this.OnPropertyChanged("TotalPage");
                this.OnPropertyChanged("HasNextPage");
                // 当前页码超出总页数时回到最后一页
                if (this.CurrentPageNum > this._totalPage && this._totalPage > 0) {
                    // For example, on page 5, when removals leave 3 pages, the page drops to 3 and
                    // a Reset follows. When the count reaches zero, the page number is left as it
                    // was.
                    this.CurrentPageNum = this._totalPage;
                }
            }
        }

        /// <summary>
        /// 获取或设置每页大小
        /// </summary>
        public int PageSize
        {
            get { return this._pageSize; }
            set 
            {
                if(this._pageSize == value || value <= 0)
                    return;

                this._pageSize = value;
                this.OnPropertyChanged("PageSize");
                this.UpdateTotalPage();
                // The page number is kept unless UpdateTotalPage has just clamped it.
                this.OnCollectionReset();
            }
        }

        /// <summary>
        /// 下一页命令
        /// </summary>
        public IViewCommand NextPageCommand
        {
            get { return this._nextPageCommand; }
        }

        /// <summary>
        /// 上一页命令
        /// </summary>
        public IViewCommand PreviousPageCommand
        {
            get { return this._previousPageCommand; }
        }

        /// <summary>
        /// 更新总页数
        /// </summary>
        private void UpdateTotalPage() {
            // Ceiling division below: 25 items at 10 per page give (25+9)/10 = 3 pages.
            if(this.PageSize <= 0) {
                this.TotalPage = 0;
                return;
            }

            // 算出总页数 向上取整
            this.TotalPage = (this.DatasCount + this.PageSize - 1)/this.PageSize;
        }

        private void NextPage(object state)
        {
            // Execute does not call CanExecute, so the guard is repeated here; the same holds for
            // PreviousPage.
            if (this.HasNextPage)
                this.CurrentPageNum++;
        }

        private bool CanNextPage(object state) {
            return this.HasNextPage;
        }

        private void PreviousPage(object state)
        {
            if (this.IsNotFirstPage)
                this.CurrentPageNum--;
        }

        private bool CanPreviousPage(object state)
        {
            return this.IsNotFirstPage;
        }

        /// <summary>
        /// CollectionChanged WeakEvent 处理
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
            if(managerType == typeof(CollectionChangedEventManager)) {
                // A change that arrives while another is being handled is acknowledged and
                // skipped.
                if(this._isSourceCollectionChanging)
                    return true;
                try {
                    this._isSourceCollectionChanging = true;
                    if(e is NotifyCollectionChangedEventArgs) {
                        this.HandleCollectionChanged((NotifyCollectionChangedEventArgs)e);
                    }
                } finally {
                    this._isSourceCollectionChanging = false;
                }
                // Returning true tells the event manager the event was handled.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 处理源集合变化
        /// </summary>
        /// <param name="e"></param>
        private void HandleCollectionChanged(NotifyCollectionChangedEventArgs e) {
            // 更新总数据数
            if(this._sourceCollection != null) {
                // The count is updated first, which may change TotalPage and clamp the page before
                // the action is examined.
                this.DatasCount = this._sourceCollection.Count;
            }
            switch(e.Action) {
                // An insert before the end of the current page shifts the visible items. On page 2
                // with 10 per page the bound is 20, so an insert at 15 resets the view while one
                // at 25 only re-announces the counts; an unknown index of -1 also resets.
                case NotifyCollectionChangedAction.Add:
                    // 如果添加的项在当前页或之前，刷新当前页
                    if(e.NewStartingIndex < this.CurrentPageNum*this.PageSize) {
                        this.OnCollectionReset();
                    } else {
                        // 仅更新总页数相关属性
                        this.OnPropertyChanged("DatasCount");
                        this.OnPropertyChanged("TotalPage");
                        this.OnPropertyChanged("HasNextPage");
                    }
                    break;
                // Removals follow the same rule, using the old index.
                case NotifyCollectionChangedAction.Remove:
                    // 如果移除的项在当前页或之前，刷新当前页
                    if(e.OldStartingIndex < this.CurrentPageNum*this.PageSize) {
                        this.OnCollectionReset();
                    } else {
                        // 仅更新总页数相关属性
                        this.OnPropertyChanged("DatasCount");
                        this.OnPropertyChanged("TotalPage");
                        this.OnPropertyChanged("HasNextPage");
                    }
                    break;
                // Only the starting index of the replacement is compared with the page's range.
                case NotifyCollectionChangedAction.Replace:
                    // 如果替换的项在当前页范围内，触发集合变化
                    if(this.IsItemInCurrentPage(e.NewStartingIndex)) {
                        this.OnCollectionReset();
                    }
                    break;
                // A move that touches the page at either end resets it; a move entirely outside
                // the page leaves it as shown.
                case NotifyCollectionChangedAction.Move:
                    // 如果移动的项在当前页范围内，触发集合变化
                    if(this.IsItemInCurrentPage(e.OldStartingIndex) || this.IsItemInCurrentPage(e.NewStartingIndex)) {
                        this.OnCollectionReset();
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.OnCollectionReset();
                    break;
            }
        }

        /// <summary>
        /// 判断索引是否在当前页范围内
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private bool IsItemInCurrentPage(int index) {
            if(this.PageSize <= 0)
                return false;
            // Page 2 with 10 per page and 15 items spans indices 10 to 14; the end is capped at
            // the last item.
            var startIndex = (this.CurrentPageNum - 1)*this.PageSize;
            var endIndex = Math.Min(startIndex + this.PageSize - 1, this.DatasCount - 1);
            return index >= startIndex && index <= endIndex;
        }

        /// <summary>
        /// Only Reset events are raised, from OnCollectionReset.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
        }

        protected virtual void OnCollectionReset()
        {
            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 获取当前页的枚举器
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator() {
            // Each enumeration gets its own enumerator, with page bounds fixed when it is created.
            return new CollectionViewPagerEnumerator(this);
        }
        /// <summary>
        /// 分页枚举器
        /// </summary>
        private class CollectionViewPagerEnumerator : IEnumerator {
            private readonly CollectionViewPager _pager;
            private int _currentIndex; // 当前枚举的索引（相对于当前页）

            /// <summary>
            /// Absolute source indices of the page's first and last items, or -1 when there is
            /// nothing to show.
            /// </summary>
            private int _startIndex;

            private int _endIndex;

            // 当前枚举的项
            private object _current;

            public CollectionViewPagerEnumerator(CollectionViewPager pager) {
                _pager = pager;
                _currentIndex = -1;

                // 预先计算当前页的起始和结束索引（避免在迭代中重复计算）
                if(_pager._sourceCollection != null && _pager.PageSize > 0) {
                    // Taken from the pager's state at creation, so a later page change does not
                    // move an enumeration already in progress.
                    _startIndex = (_pager.CurrentPageNum - 1) * _pager.PageSize;
                    // When the page lies past the data, e.g. page 2 of an empty list, _endIndex is
                    // below _startIndex and nothing is yielded.
                    _endIndex = Math.Min(_startIndex + _pager.PageSize - 1, _pager.DatasCount - 1);
                } else {
                    _startIndex = -1;
                    _endIndex = -1;
                }
            }

            public object Current => _current;

            public bool MoveNext() {
                // 源为null或第一页起始索引无效时，直接返回false
                if(this._pager._sourceCollection == null || this._pager.PageSize <= 0 || _startIndex < 0)
                    return false;

                _currentIndex++;
                // Relative position plus the page start: the third MoveNext on page 2 with size 10
                // reads index 12.
                int actualIndex = _startIndex + _currentIndex;

                // 索引未超出范围且源有数据，返回true并更新Current
                if(actualIndex <= _endIndex && actualIndex >= 0 && actualIndex < _pager._sourceCollection.Count) {
                    _current = _pager._sourceCollection[actualIndex];
                    return true;
                }

                // 不在范围内则返回false
                return false;
            }

            public void Reset() {
                // Rewinds within the bounds taken at creation, not the pager's current page.
                _currentIndex = -1;
                _current = null;
            }
        }
    }
}
