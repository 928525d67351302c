using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;

namespace PeltaLin
{
    /// <summary>
    /// 具体类型的组配置
    /// </summary>
    /// <typeparam name="TGroupControl">组类型</typeparam>
    /// <typeparam name="TViewModel">组数据类型</typeparam>
    public class SystemSettingGroupConfig<TGroupControl, TViewModel> : SystemSettingGroupConfig
        where TGroupControl : FrameworkElement, ISettingGroup, new()
        where TViewModel : SettingGroupViewModel, new()
    {
        /// <summary>
        /// Set only by the Element getter; GetCurrentSettingGroup returns null until Element has
        /// been read once.
        /// </summary>
        private FrameworkElement elementInstance;

        /// <summary>
        /// 获取或设置数据对象
        /// </summary>
        public override SettingGroupViewModel Datas
        {
            get
            {
                // With no stored view model, the first read creates a TViewModel and stores it,
                // so its state persists between reads.
                if (base.Datas == null) base.Datas = new TViewModel();

                return base.Datas;
            }
            set
            {
                base.Datas = value;
            }
        }

        /// <summary>
        /// 获取或设置元素对象
        /// </summary>
        public override FrameworkElement Element
        {
            get
            {
                // A direct cast, unlike the page config: a stored element of another type throws
                // InvalidCastException instead of being replaced.
                var groupElement = (TGroupControl)base.Element;
                if (groupElement == null)
                {
                    base.Element = groupElement = new TGroupControl();
                }
                elementInstance = groupElement;
                // Init runs on every read of Element, so ISettingGroup.Init must cope with being
                // called repeatedly.
                groupElement.Init(this);

                return groupElement;
            }
            set
            {
                base.Element = value;
            }
        }

        /// <summary>
        /// 获取当前组对象
        /// </summary>
        /// <returns>组对象</returns>
        public override ISettingGroup GetCurrentSettingGroup()
        {
            return elementInstance as ISettingGroup;
        }
    }

    /// <summary>
    /// 整个组的配置
    /// </summary>
    public class SystemSettingGroupConfig
    {
        /// <summary>
        /// 获取或设置元素
        /// </summary>
        public virtual FrameworkElement Element { get; set; }

        /// <summary>
        /// 获取或设置数据对象
        /// </summary>
        public virtual SettingGroupViewModel Datas { get; set; }

        /// <summary>
        /// 获取或设置组的标题
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 获取或设置组名
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 获取组是否为默认风格
        /// </summary>
        public bool IsDefaultStyleGroup { get; internal set; }

        /// <summary>
        /// 获取或设置序号
        /// </summary>
        public int SortNumber { get; set; }

        /// <summary>
        /// 获取或设置排序序号
        /// </summary>
        /// <param name="sortNumber">排序序号</param>
        /// <returns>当前对象</returns>
        public SystemSettingGroupConfig SetSort(int sortNumber)
        {
            // Returns this for chaining; groups are kept in insertion order and nothing shown
            // sorts them by this number.
            SortNumber = sortNumber;
            return this;
        }

        /// <summary>
        /// 获取默认风格组数据视图模型对象
        /// </summary>
        /// <returns>默认风格组数据视图模型对象</returns>
        public SystemSettingGroupViewModel DefaultStyleGroupViewModel()
        {
            // Null for groups whose view model is not a SystemSettingGroupViewModel.
            return Datas as SystemSettingGroupViewModel;
        }

        /// <summary>
        /// 加载项
        /// </summary>
        /// <param name="callback">Callback</param>
        /// <returns>当前对象</returns>
        public SystemSettingGroupConfig LoadItems(Action<SystemSettingGroupViewModel> callback)
        {
            // The callback gets null when the group's view model is not a
            // SystemSettingGroupViewModel, so it must handle that.
            callback(DefaultStyleGroupViewModel());
            return this;
        }

        /// <summary>
        /// 获取当前组对象
        /// </summary>
        /// <returns>当前组对象</returns>
        public virtual ISettingGroup GetCurrentSettingGroup()
        {
            return Element as ISettingGroup;
        }
    }
}
