/*
 * Base for bindable objects. PropertyChanged is raised on the dispatcher thread captured at
 * construction, by default posted asynchronously at Loaded priority; it is raised inline when the
 * caller is already on that thread or there is no dispatcher. The ref helpers assign and notify
 * only when EqualityComparer<T>.Default says the value changed, and they return whether it did, so
 * callers can chain dependent updates. Subclasses receive every raised change through
 * OnPropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json;

namespace PeltaLin.Core {
    public class Bindable : INotifyPropertyChanged {
        public Bindable() {
            // Subscribing to its own event routes every notification to OnPropertyChanged, ahead
            // of any handler attached later.
            this.PropertyChanged += this.HandlePropertyChanged;
            // Null when no WPF Application exists; notifications are then raised on whatever
            // thread sets the property.
            this.Dispatcher = Application.Current?.Dispatcher;
            this.NotifyPropertyChangedPriority = DispatcherPriority.Loaded;
            // Asynchronous by default, so a setter called on a worker thread returns before
            // listeners run.
            this.BeginInvokeForNotify = true;
        }

        /// <summary>
        /// 跨线程UI同步的调度器
        /// </summary>
        [JsonIgnore]
        public Dispatcher Dispatcher { get; set; }

        /// <summary>
        /// 跨线程UI同步的调度器优先级
        /// </summary>
        [JsonIgnore]
        public DispatcherPriority NotifyPropertyChangedPriority { get; set; }

        /// <summary>
        /// 是否异步通知
        /// </summary>
        [JsonIgnore]
        public bool BeginInvokeForNotify { get; set; }

        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaiseNotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            this.RaiseNotifyPropertyChangedOnUi(this.Dispatcher, this.NotifyPropertyChangedPriority, propertyName);
        }

        /// <summary>
        /// UI线程同步的通知属性改变
        /// </summary>
        /// <param name="propertyName">属性名</param>
        /// <summary>
        /// Raises the change of the property the expression names (() => Property), as older view models call it.
        /// </summary>
        protected void RaiseNotifyPropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> propertyExpression) {
            var member = propertyExpression.Body as System.Linq.Expressions.MemberExpression;
            // If the body is not a plain member access, the name is null, which WPF bindings read
            // as all properties changed.
            RaiseNotifyPropertyChanged(member != null ? member.Member.Name : null);
        }

        protected void RaiseNotifyPropertyChangedOnUi(Dispatcher dispatcher, DispatcherPriority priority, string propertyName) {
            // Off the dispatcher thread the notification is queued to it; on that thread, or with
            // no dispatcher, it is raised directly.
            if (dispatcher != null && !dispatcher.CheckAccess()) {
                System.Action syncInvoker = () =>
                    RaiseNotifyPropertyChanged(propertyName);
                // Invoke blocks the calling thread until the UI thread has run the notification;
                // BeginInvoke does not wait.
                if (BeginInvokeForNotify)
                    dispatcher.BeginInvoke(syncInvoker, priority);
                else
                    dispatcher.Invoke(syncInvoker, priority);
            } else {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 设置值 并且更新通知
        /// </summary>
        /// <typeparam name="TValue">值类型</typeparam>
        /// <param name="oldData">原始值</param>
        /// <param name="newData">新值</param>
        /// <param name="propertyName">属性名称</param>
        protected void RaiseNotifyPropertyChanged<TValue>(ref TValue oldData, TValue newData, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            this.RaiseNotifyPropertyChangedOnUi(ref oldData, newData, propertyName);
        }

        /// <summary>
        /// 设置值 并且更新UI同步通知
        /// </summary>
        /// <typeparam name="TValue">值类型</typeparam>
        /// <param name="oldData">原始值</param>
        /// <param name="newData">新值</param>
        /// <param name="propertyName">属性名称</param>
        protected bool RaiseNotifyPropertyChangedOnUi<TValue>(ref TValue oldData, TValue newData, string propertyName) {
            return this.RaiseNotifyPropertyChangedOnUi(this.Dispatcher, this.NotifyPropertyChangedPriority, ref oldData, newData, propertyName);
        }

        /// <summary>
        /// 设置值 并且更新UI同步通知
        /// </summary>
        /// <typeparam name="TValue">值类型</typeparam>
        /// <param name="dispatcher">UI同步的调度器</param>
        /// <param name="priority">同步优先级</param>
        /// <param name="oldData">原始值</param>
        /// <param name="newData">新值</param>
        /// <param name="propertyName">属性名称</param>
        protected bool RaiseNotifyPropertyChangedOnUi<TValue>(Dispatcher dispatcher, DispatcherPriority priority, ref TValue oldData, TValue newData, string propertyName) {
            // For reference types without an Equals override this is reference equality, so
            // assigning the same instance again raises nothing.
            if(!EqualityComparer<TValue>.Default.Equals(oldData, newData)) {
                // The field is written at once on the calling thread, even when the notification
                // is posted for later.
                oldData = newData;
                RaiseNotifyPropertyChangedOnUi(dispatcher, priority, propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Empty hook for subclasses; it runs for every change this object raises.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e) {
            this.OnPropertyChanged(e);
        }
    }
}
