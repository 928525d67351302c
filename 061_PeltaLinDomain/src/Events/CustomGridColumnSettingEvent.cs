/*
 * Declares a lazily created singleton event for editing which grid columns are shown. Its args
 * carry a settings key, the column list, whether to open an editor window, and the dialog outcome.
 * Each column item keeps required columns visible and raises PropertyChanged whenever IsVisible is
 * assigned, so bound views can refresh.
 */
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;
using System.ComponentModel;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 自定义Grid列的显示设置
    /// </summary>
    public class CustomGridColumnSettingEvent: BaseEvent<CustomGridColumnSettingEventArgs>
    {
        private static CustomGridColumnSettingEvent current;
        /// <summary>
        /// 当前事件实例
        /// </summary>
        public static CustomGridColumnSettingEvent Current
        {
            // The instance is built on the first read of Current and the same one is returned
            // afterwards.
            get { return current ?? (current = new CustomGridColumnSettingEvent()); }
        }
    }

    /// <summary>
    /// 自定义Grid列的显示参数
    /// </summary>
    public class CustomGridColumnSettingEventArgs:BaseWindowOwner
    {
        /// <summary>
        /// 指定设置项的标识
        /// </summary>
        public string SettingKey { get; set; }

        /// <summary>
        /// 当前配置
        /// </summary>
        public List<CustomGridColumnSettingItem> Settings { get; set; }

        /// <summary>
        /// 是否显示编辑窗口
        /// </summary>
        public bool ShowWindow { get; set; }

        /// <summary>
        /// 指定是否显示编辑窗口, 用户取消为false, 点击确定时为true
        /// </summary>
        public bool? DialogResult { get; set; }        
    }

    /// <summary>
    /// 存储一列的配置
    /// </summary>
    public class CustomGridColumnSettingItem : INotifyPropertyChanged
    {
        private bool isVisible;
                /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 列标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 列是否可见
        /// </summary>
        public bool IsVisible
        {
            // A required column always reads as visible, whatever the stored field holds, so
            // marking a column required after hiding it brings it back.
            get { return IsRequired ? true : isVisible; }
            set
            {
                // For a required column the stored value is forced to true; e.g. with IsRequired
                // true, assigning false still stores true.
                isVisible = IsRequired ? true : value;
                // The notification is raised on every assignment, even when the value did not
                // change.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }

        /// <summary>
        /// 列是否为编辑项
        /// </summary>
        public bool IsOptional
        {
            get
            {
                // Derived from IsRequired, so it has no setter and raises no change notification
                // of its own.
                return !IsRequired;
            }
        }


        /// <summary>
        /// 列为必选项
        /// </summary>
        public bool IsRequired { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
