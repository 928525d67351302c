/*
 * Wraps one templated item so that it can be pooled. Each time it loads, it hands OnUnloaded to
 * ExecuteOneTimeTaskOnControlUnloaded. OnUnloaded marks the item inactive, clears its DataContext
 * and calls OnUnloadedCallback. PaginationItemGenerator reuses only items whose IsActivated is
 * false, so this unload step is what returns an item to the pool.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 具有生命周期的item容器
    /// </summary>
    internal class PaginationItem : ContentControl
    {

        /// <inheritdoc/>
        public PaginationItem()
        {
            this.Loaded += PaginationItemLoadedHandler;
        }

        /// <summary>
        /// 是否激活（正在使用）
        /// </summary>
        internal bool IsActivated { get; set; } = false;

        /// <summary>
        /// 此项关联的模板
        /// </summary>
        internal string TemplateId { get; set; }

        /// <summary>
        /// 获取或设置卸载回调函数
        /// </summary>
        public Action<PaginationItem> OnUnloadedCallback { get; set; }

        private void PaginationItemLoadedHandler(object sender, RoutedEventArgs e)
        {
            this.ExecuteOneTimeTaskOnControlUnloaded(OnUnloaded);
        }

        private void OnUnloaded()
        {
            IsActivated = false;
            //这里是为了防止进入内存cache之后还引用着数据block对象
            DataContext = null;
            OnUnloadedCallback?.Invoke(this);
        }
    }
}
