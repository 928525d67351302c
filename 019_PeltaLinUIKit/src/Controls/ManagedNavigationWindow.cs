using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 内部实现, 对接 WindowManager.
    /// 顶级窗口类, 继承 System.Windows.Window 时要谨慎! 此类在 WPF 框架内部实现中大规模镜像了 Window 的内部成员操作, 并增加了一层针对 WindowManager 的一层封装.
    /// 
    /// 经实验: 在调用显示任意 WPF Window 及衍生类之前, 一般来说必须提前设置好合适的大小, 否则一些 WPF 框架内部实现会产生 Infinity 相关的 double 类型异常.
    /// </summary>
    internal class ManagedNavigationWindow : NavigationWindowEx
    {
        private WindowManager _windowManager;

        /// <summary>
        /// 设置窗口在关闭时, 若关闭操作由用户手动发起, 则是否进入保活状态(保活:Window 会被隐藏, 并进入保活管理列表中, 以便下次重新交互使用).
        /// </summary>
        internal bool KeepAlive { get; set; } = true;

        /// <summary>
        /// 指示当前窗体是否被(逻辑上)关闭的属性, 使用此属性必须要配合 KeepAlive 属性的设置.
        /// 当前属性用于应对 WindowEx 打开了 KeepAlive 属性, 此时 WindowEx 不完全与 WPF Window 的行为近似, 
        /// 设置 KeepAlive = true 下, 用户可能不会意识到源自 WPF 框架内的窗体关闭事件被拦截后, 这里相当于自动运行了一次 Hide().
        /// </summary>
        internal bool IsLogicalClosed { get; private set; } = false;

        private bool _isNewWindow = true;
        /// <summary>
        /// Only the private constructor registers the window, so every instance enters the manager
        /// as idle before it is ever shown.
        /// </summary>
        private ManagedNavigationWindow(WindowManager windowManager)
        {
            if(windowManager == null)
            {
                throw new ArgumentNullException();
            }

            _windowManager = windowManager;

            // The window is marked idle at construction; it becomes active only through
            // InternalShow or InternalShowDialog.
            _windowManager.MarkAsIdle(this);

            //Window 继承时始终确保关闭导航拦截
            ShowsNavigationUI = false;
        }

        internal ManagedNavigationWindow(WindowManager windowManager, bool enableBackgroundTransparent) : this(windowManager)
        {
            if(enableBackgroundTransparent)
            {
                this.WindowStyle = System.Windows.WindowStyle.None;
                this.AllowsTransparency = true;
                this.Background = System.Windows.Media.Brushes.Transparent;
            }
        }

        /// <summary>
        /// 逻辑关闭时发生.
        /// </summary>
        public event EventHandler LogicalClosed;


        protected sealed override void OnClosingCore(CancelEventArgs e)
        {
            // This check runs even when the close is already cancelled, so unwrapped content fails
            // loudly on every close attempt.
            if(this.Content !=null && !(this.Content is WindowPage))
            {
                //当前 Content 必须是 WindowPage, 否则说明可能在某处进行了不正确的 Navigate(<Page>), 未通过 Window 封装的 WindowPage 导航.
                throw new Exception("内部实现错误");
            }
            
            // A close cancelled by another handler is left as it is: no hide, no cleanup, no
            // LogicalClosed.
            if(e.Cancel)
            {
                return;
            }

            // With KeepAlive the close becomes a hide, so the same instance can be shown again
            // from the pool.
            if(KeepAlive)
			{
                //实际上 Window 并未真正的关闭, 这个窗口实际保存在缓存中.
                e.Cancel = true;
			}
            
            // Reached only when the close is cancelled, either by KeepAlive or by an earlier
            // handler; a real close skips the reset.
            if(e.Cancel)
            {
                Hide();

                // Passing e.Cancel, which is always true here, returns the window to the idle list
                // instead of removing its record.
                ClearWindowInfo(e.Cancel);

                IsLogicalClosed = true;
                // Setting this back makes the next OnNavigating on the reused window clear its
                // history once more.
                _isNewWindow = true;
                // The session id is renewed after ClearWindowInfo has emptied it, so a pooled
                // window never reuses an id.
                SessiongId = Guid.NewGuid().ToString();

                if(e.Cancel)
                    LogicalClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marking as active comes before Show so the manager does not hand the window out as idle
        /// while it is visible.
        /// </summary>
        internal void InternalShow()
        {
            _windowManager.MarkAsActivated(this);
            IsLogicalClosed = false;
            this.Show();
        }

        internal void InternalShowDialog()
        {
            _windowManager.MarkAsActivated(this);
            IsLogicalClosed = false;
            // ShowDialog blocks until the window closes; under KeepAlive that close is the hide in
            // OnClosingCore.
            this.ShowDialog();
        }

        /// <summary>
        /// 强行关闭, 移除窗口记录并关闭保活后真正关闭窗口.
        /// </summary>
        internal void InternalForceClose()
		{
            // The record is removed first and KeepAlive is switched off, so the close below is not
            // turned into a hide.
            _windowManager.RemoveWindowRecord(this);
			KeepAlive = false;
			this.Close();
        }
        /// <summary>
        /// 连接其他内部实现
        /// </summary>
        /// <param name="keepAlive">是否保活到内制管理器, 还是直接移除</param>
        private void ClearWindowInfo(bool keepAlive)
        {
            //清理历史记录
            ClearNavigationHistory();

            //移除关联, (不要求 UI 侧释放内存...只做简单空的引用)
            //绝对不要这样: Content.DataContext = null, 这会照成历史 Page 的卸载, 至少对于使用 CEF 的内核会使 OSR 模式失效.
            this.Owner = null;
            this.Content = null;
            this.Title = "";
            // NaN sets width and height back to automatic sizing, so a reused window keeps none of
            // the last caller's size.
            this.Width = Double.NaN;
            this.Height = Double.NaN;
            //复位 Id
            this.SessiongId = String.Empty;
            //如果有特殊需要, 建议各个 Page 自己控制快捷键.
            this.InputBindings.Clear();
            this.CommandBindings.Clear();

            // A window that is kept alive goes back to the idle list; otherwise its record is
            // removed.
            if (keepAlive)
                _windowManager.MarkAsIdle(this);
            else
                _windowManager.RemoveWindowRecord(this);
        }

        /// <summary>
        /// Every navigation passes through here, so no unwrapped content ever becomes the window's
        /// Content.
        /// </summary>
        protected override void OnNavigating(NavigatingCancelEventArgs e)
        {
            //新窗口进入, 则仅在这一处初始化历史记录
            if(_isNewWindow)
            {
                // History is cleared on a new or reused window until its first page finishes
                // loading.
                ClearNavigationHistory();
            }
            
            //nav 2 blank
            if(e.Content == null)
            {
                ClearNavigationHistory();
            }
            else
            {
                //受控的 Window 只接受 WindowPage 类型的 Page
                if(!(e.Content is WindowPage) && e.Content is System.Windows.Controls.Page)
                {
                    // A Page that is not a WindowPage cannot be wrapped, because a Page cannot be
                    // the content of another page, so it is rejected.
                    throw new InvalidOperationException($"不支持非WindowPage类型的页面加载:{e.Content}");
                }
                
                //正常访问, 需要经过 WindowPage 的包装.
                var containerPage = e.Content as WindowPage;
                if(containerPage == null)
                {
                    //非 WindowPage 内容, 在这里包装为 WindowPage 后重新导航.
                    var contentWindowPage = new WindowPage();
                    contentWindowPage.Content = e.Content;
                    
                    // A second navigation starts with the wrapper and the current one is
                    // cancelled; the wrapper then takes the WindowPage path.
                    Navigate(contentWindowPage);
                    //受控的 window, 不直接跳转未包装的内容
                    e.Cancel = true;
                    return;
                }
                //否则为 Navigate 默认入口状态
            }
        }
        
        /// <summary>
        /// 首次页面加载完成后, 不再视为新窗口
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoadPageCompleted(NavigationEventArgs e)
        {
            _isNewWindow = false;
        }
    }
}
