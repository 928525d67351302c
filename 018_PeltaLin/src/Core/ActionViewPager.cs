/*
 * Pages data produced by a caller-supplied function. The function receives the pager, reads
 * CurrentPageNum and PageSize, returns that page's items, and can set DatasCount, which recomputes
 * TotalPage. Changing CurrentPageNum or PageSize reloads the data, either inline on the calling
 * thread or, when UseAsyncLoad is set, as a step of an AsyncSingleStepExecutor that cancels the
 * previous step. A load whose token was cancelled while it ran never writes Datas, so a slower,
 * older page cannot replace a newer one. Property notifications go through Bindable to the UI
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Windows.Input;

namespace PeltaLin.Core {
    /// <summary>
    /// Action加载 View用分页
    /// </summary>
    /// <typeparam name="T">加载数据的类型</typeparam>
    public class ActionViewPager<T> : Bindable, IViewPager {

        /// <summary>
        /// Called with this pager on every load; the constructor rejects null.
        /// </summary>
        private readonly Func<ActionViewPager<T>, IEnumerable<T>> _loadAction;

        private readonly AsyncSingleStepExecutor _asyncExecutor;

        private int _datasCount;

        /// <summary>
        /// Page numbers are one-based.
        /// </summary>
        private int _currentPageNum = 1;

        private int _pageSize = 20;

        private int _totalPage;

        private bool _useAsyncLoad;

        private IEnumerable<T> _datas;

        private IViewCommand _nextPageCommand;

        private IViewCommand _previousPageCommand;

        /// <summary>
        /// 实例化View用分页 <see cref="ActionViewPager{T}"/> 类的新实例
        /// 如果是异步加载数据, 会自动将前一个异步加载任务取消让后一个任务执行
        /// </summary>
        /// <param name="loadAction">数据加载动作</param>
        public ActionViewPager(Func<ActionViewPager<T>, IEnumerable<T>> loadAction) {
            _loadAction = loadAction ?? throw new ArgumentNullException(nameof(loadAction));
            // AutoCloseWithNewExecuteStep makes every async load cancel the one before it; the
            // executor calls ExecuteLoadAction with the token as its state.
            _asyncExecutor = new AsyncSingleStepExecutor { AutoCloseWithNewExecuteStep = true, CallBack = ExecuteLoadAction };
            // 注册命令
            InitCommands();
        }

        /// <summary>
        /// 是否使用异步数据加载
        /// </summary>
        public bool UseAsyncLoad {
            get { return _useAsyncLoad; }
            set { 
                // Only affects loads started after the change; a running async load is not
                // cancelled.
                RaiseNotifyPropertyChanged(ref _useAsyncLoad, value, "UseAsyncLoad");
            }
        }

        /// <summary>
        /// 获取是否含有下一页
        /// </summary>
        public bool HasNextPage {
            // Computed rather than stored, so the CurrentPageNum and TotalPage setters raise its
            // change themselves.
            get { return CurrentPageNum < TotalPage; }
        }

        /// <summary>
        /// 获取是否不是第一页
        /// </summary>
        public bool IsNotFirstPage {
            get { return CurrentPageNum > 1; }
        }

        /// <summary>
        /// 获取总数据数
        /// </summary>
        public int DatasCount {
            get { return _datasCount; }
            set {
                // TotalPage is recomputed only when the count actually changed, and no reload
                // follows.
                if(RaiseNotifyPropertyChangedOnUi(ref _datasCount, value, "DatasCount"))
                    UpdateTotalPage();
            }
        }

        /// <summary>
        /// 获取或设置当前页码
        /// </summary>
        public int CurrentPageNum {
            get { return _currentPageNum; }
            set {
                // Only a changed value notifies dependent properties, refreshes the command state
                // and reloads; setting the same page again does nothing.
                if(RaiseNotifyPropertyChangedOnUi(ref _currentPageNum, value, "CurrentPageNum")) {
                    RaiseNotifyPropertyChanged("HasNextPage");
                    RaiseNotifyPropertyChanged("IsNotFirstPage");
                    // The navigation commands hook CanExecuteChanged to RequerySuggested, so this
                    // call is what re-enables or disables their buttons.
                    CommandManager.InvalidateRequerySuggested();
                    LoadData();
                }
            }
        }

        /// <summary>
        /// 获取总页数
        /// </summary>
        public int TotalPage {
            get { return _totalPage; }
            set {
                if(RaiseNotifyPropertyChangedOnUi(ref _totalPage, value, "TotalPage")) {
                    RaiseNotifyPropertyChanged("HasNextPage");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// 获取或设置每页大小
        /// </summary>
        public int PageSize {
            get { return _pageSize; }
            set {
                if(RaiseNotifyPropertyChangedOnUi(ref _pageSize, value, "PageSize")) {
                    // TotalPage is updated before the reload, so the loader sees the new size; the
                    // current page number is kept.
                    UpdateTotalPage();
                    LoadData();
                }
            }
        }

        /// <summary>
        /// 获取数据源
        /// </summary>
        public IEnumerable<T> Datas {
            get { return _datas; }
            private set {
                // In async mode this is assigned from the executor's thread; Bindable dispatches
                // the notification to the UI.
                RaiseNotifyPropertyChanged(ref _datas, value, "Datas");
            }
        }

        /// <summary>
        /// 下一页命令
        /// </summary>
        public IViewCommand NextPageCommand {
            get { return _nextPageCommand; }
        }

        /// <summary>
        /// 前一页命令
        /// </summary>
        public IViewCommand PreviousPageCommand {
            get { return _previousPageCommand; }
        }

        /// <summary>
        /// 注册命令事件
        /// </summary>
        private void InitCommands() {
            // 下一页
            _nextPageCommand = new ActionCommand(CanNextPage, NextPage);
            // 前一页
            _previousPageCommand = new ActionCommand(CanPreviousPage, PreviousPage);
        }

        /// <summary>
        /// 更新总页数
        /// </summary>
        private void UpdateTotalPage() {
            // A non-positive page size yields zero pages.
            if(PageSize <= 0) {
                TotalPage = 0;
            } else {
                // 算出总页数 向上取整
                var totalPage = (DatasCount + PageSize - 1)/PageSize;
                TotalPage = totalPage;
            }
        }

        private void NextPage() {
            // ActionCommand.Execute does not consult CanExecute, so the check is repeated here
            // before stepping.
            if(CanNextPage())
                CurrentPageNum++;
        }

        private bool CanNextPage() {
            return HasNextPage;
        }

        private void PreviousPage() {
            if(CanPreviousPage())
                CurrentPageNum--;
        }

        private bool CanPreviousPage() {
            return IsNotFirstPage;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData() {
            if(_loadAction == null)
                return;

            if(UseAsyncLoad) {
                // Each load gets a fresh token; Execute fills in its CancellationToken before the
                // callback runs.
                var token = new DefaultSyncSingleStepExecutorToken();
                _asyncExecutor.Execute(token);
            } else {
                // The null state skips both cancellation checks, so a synchronous load always
                // publishes its result.
                ExecuteLoadAction(null);
            }
        }

        /// <summary>
        /// 强制刷新
        /// </summary>
        public void ForceRefresh() {
            if(_loadAction == null) 
                return;

            if(UseAsyncLoad) {
                // Cancelling explicitly makes the refresh supersede a running load, whatever the
                // executor's auto-cancel setting.
                _asyncExecutor.Cancel();
                var token = new DefaultSyncSingleStepExecutorToken();
                _asyncExecutor.Execute(token);
            } else {
                ExecuteLoadAction(null);
            }
        }

        private void ExecuteLoadAction(object state) {
            // The token is checked both before and after the load. For example, if the page-2 load
            // is still running when the user moves to page 3, the page-3 step cancels it, and its
            // result is discarded here instead of overwriting Datas.
            if(state is ISyncSingleStepExecutorToken token && token.CancellationToken.IsCancellationRequested)
                return;

            IEnumerable<T> loadResult = _loadAction(this);
            if(state is ISyncSingleStepExecutorToken getterToken && getterToken.CancellationToken.IsCancellationRequested)
                return;

            Datas = loadResult;
        }
    }

    /// <summary>
    /// Holder that the executor writes its cancellation token into; the callback reads the token
    /// back from the state.
    /// </summary>
    public class DefaultSyncSingleStepExecutorToken : ISyncSingleStepExecutorToken {
        public CancellationToken CancellationToken { get; set; }
    }
}
