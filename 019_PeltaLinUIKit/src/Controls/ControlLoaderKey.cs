/*
 * Describes, from XAML, a control to be created later, and creates and sets it up on demand.
 * ProvideValue returns the descriptor itself, so no control exists until CreateControl is called.
 * CreateControl resolves a UIElement by ControlKey through InstanceFactory, remembers its runtime
 * type, then hands it to every IControlProxy in ProxyItems in list order. Proxies call back into
 * GetControlRoutedEvent, GetControlProperty and GetControlDelegate. All three read the remembered
 * type, so they return null until a control has been created. ControlLoaderProxyCollection is an
 * IList wrapper over a List of IControlProxy, so XAML can declare proxies as child items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.UIKit.Common;
using PeltaLin.UIKit.Util;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 用于通过Xaml加载控件的辅助类
    /// </summary>
    public class ControlLoaderKey : MarkupExtension
    {
        /// <summary>
        /// 创建类的实例
        /// </summary>
        public ControlLoaderKey()
        {
            // Starts with an empty collection, so XAML can add proxies to it directly without
            // first assigning a collection.
            ProxyItems = new ControlLoaderProxyCollection();
        }

        /// <summary>
        /// 创建类的实例
        /// </summary>
        /// <param name="controlKey">要加载控件的Key，参见<see cref="ControlKey"/></param>
        public ControlLoaderKey(string controlKey)
            : this()
        {
            ControlKey = controlKey;
        }

        /// <summary>
        /// 为创建的控件添加的额外处理集合
        /// </summary>
        public ControlLoaderProxyCollection ProxyItems
        {
            // May be set to null; InitControl then skips all proxy processing.
            get;
            set;
        }

        /// <summary>
        /// 要创建的控件的Key值
        /// </summary>
        public string ControlKey
        {
            get;
            set;
        }
        
        /// <summary>
        /// 当对应控件设置DataContext的时候，是否同时设置控件的Visibility。否则，导航显示控件的时候，控件的可视化性由外界控制。默认（false）使用外界控制）
        /// </summary>
        public bool InitVisibilityByItem { get; set; }

        /// <summary>
        /// 提供控件的值
        /// </summary>
        /// <returns>返回<see cref="ControlLoaderKey"/>本身</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returns the descriptor itself rather than a control, so a XAML property receives
            // this ControlLoaderKey and creates the real control later.
            return this;
        }

        /// <summary>
        /// 创建控件
        /// </summary>
        /// <param name="parent">控件插入到的父控件</param>
        /// <returns>创建的控件。如果创建失败则返回null</returns>
        public UIElement CreateControl(FrameworkElement parent)
        {
            return CreateControl(ControlKey, parent);
        }

        /// <summary>
        /// 创建控件
        /// </summary>
        /// <param name="key">要创建的控件的Key值</param>
        /// <param name="parent">控件插入到的父控件</param>
        /// <returns>创建的控件。如果创建失败则返回null</returns>
        private UIElement CreateControl(string key, FrameworkElement parent)
        {
            // With a null or empty key, nothing is resolved and the remembered control type stays
            // as it was.
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            // When InstanceFactory resolves nothing, setup is skipped and null is returned to the
            // caller.
            var ctrl = InstanceFactory.Current.GetInstance<UIElement>(key, true, null);
            if (ctrl != null)
            {
                // The type must be recorded before InitControl, because proxies look up events and
                // properties by it during their Init calls. Each new control overwrites the type
                // left by the previous one.
                controlType = ctrl.GetType();
                InitControl(ctrl, parent);
            }
            return ctrl;
        }

        /// <summary>
        /// 注入控件，包括自定义的额外处理<see cref="ProxyItems"/>
        /// </summary>
        /// <param name="ctrl">要处理的控件</param>
        /// <param name="parent">控件插入到的父控件</param>
        internal void InitControl(UIElement ctrl, FrameworkElement parent)
        {
            // Proxies run in collection order, and each receives this key so it can query the
            // created control's type.
            if (ProxyItems != null)
            {
                foreach (IControlProxy item in ProxyItems)
                {
                    item.Init(this, ctrl, parent);
                }
            }
        }

        /// <summary>
        /// Holds the runtime type of the last control created by this key. It is null before any
        /// successful CreateControl, and all three lookup methods below depend on it.
        /// </summary>
        private Type controlType;

        
        internal RoutedEvent GetControlRoutedEvent(string eventName)
        {
            var type = controlType;
            if (type == null)
                return null;
            // Searches the routed events that EventManager lists for the control's runtime type
            // and matches one by its Name.
            var infos = EventManager.GetRoutedEventsForOwner(type);
            return infos.FirstOrDefault(o => o.Name == eventName);
        }

        internal DependencyProperty GetControlProperty(string path)
        {

            var type = this.controlType;
            if (type == null)
                return null;
            if (string.IsNullOrEmpty(path))
                return null;
            // The first attempt treats the whole path as a property name on the control type, for
            // example "Title". The last argument tells FromName to ignore the property type.
            var result = System.ComponentModel.DependencyPropertyDescriptor.FromName(path, type, type, true);
            if (result != null)
                return result.DependencyProperty;

            // Splits at the last dot, so "Grid.Row" gives type "Grid" and property "Row", and
            // "A.B.Grid.Row" gives type "A.B.Grid". A path without a dot ends here as null.
            int idx = path.LastIndexOf(".");
            if (idx < 0 || path.Length < idx + 1)
                return null;
            
            string typeStr = path.Substring(0, idx);
            string propStr = path.Substring(idx + 1);
            
            if (string.IsNullOrWhiteSpace(propStr) || string.IsNullOrWhiteSpace(typeStr))
                return null;
            
            // This is a plain suffix test on the full type name. For "MyView.Title" on a control
            // of type "App.MyView", the suffix "MyView" matches and "Title" is looked up on the
            // control type itself.
            if (type.FullName.EndsWith(typeStr))
            {
                result = System.ComponentModel.DependencyPropertyDescriptor.FromName(propStr, type, type, true);
                if (result != null)
                    return result.DependencyProperty;
            }

            // The type name is resolved first with the control's own assembly. Any property found
            // must apply to the control type, which is how attached properties such as Grid.Row
            // are found.
            var targetType = TypeUtility.GetTypeInCache(type.Assembly, typeStr);
            var scResult = targetType == null ? null : System.ComponentModel.DependencyPropertyDescriptor.FromName(propStr, targetType, type, true);
            if (scResult != null)
                return scResult.DependencyProperty;

            // A second resolution of the type name without the control's assembly, tried only when
            // the first finds nothing.
            targetType = TypeUtility.GetTypeInCache(typeStr);
            scResult = targetType == null ? null : System.ComponentModel.DependencyPropertyDescriptor.FromName(propStr, targetType, type, true);
            if (scResult != null)
                return scResult.DependencyProperty;
            
            return null;
        }

        internal TFunction GetControlDelegate<TFunction>(string functionName, UIElement uIElement)
            where TFunction : class
        {
            var type = this.controlType;
            if (type == null)
                return null;
            var method = type.GetMethod(functionName);
            // Binds an instance method named functionName on the given element to a delegate of
            // type TFunction. The remembered type only gates the call; the method is looked up on
            // uIElement.
            return Delegate.CreateDelegate(typeof (TFunction), uIElement, functionName) as TFunction;
        }

        public override string ToString()
        {
            // Shows the key, which is null when none was set.
            return ControlKey;
        }
    }

    /// <summary>
    /// 为控件添加特殊处理的内部类集合
    /// </summary>
    public class ControlLoaderProxyCollection : MarkupExtension, IList
    {
        /// <summary>
        /// 包含的元素
        /// </summary>
        /// <param name="index">索引位置</param>
        /// <returns>具体元素</returns>
        public object this[int index]
        {
            get
            {
                return ((IList)properties)[index];
            }

            set
            {
                ((IList)properties)[index] = value;
            }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ((IList)properties).IsReadOnly;
            }
        }

        /// <summary>
        /// 是否为固定大小
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return ((IList)properties).IsFixedSize;
            }
        }

        /// <summary>
        /// 元素的数量
        /// </summary>
        public int Count
        {
            get
            {
                return ((ICollection)properties).Count;
            }
        }

        /// <summary>
        /// 同步对象
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return ((ICollection)properties).SyncRoot;
            }
        }

        /// <summary>
        /// 是否线程安全
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return ((ICollection)properties).IsSynchronized;
            }
        }

        /// <summary>
        /// 新增一个元素
        /// </summary>
        /// <param name="value">要新增的元素</param>
        /// <returns>新增后元素的索引值</returns>
        public int Add(object value)
        {
            // Adds go through List<IControlProxy>'s non-generic IList, which throws
            // ArgumentException for any value that is not an IControlProxy. XAML child items must
            // therefore implement that interface.
            return ((IList)properties).Add(value);
        }

        /// <summary>
        /// 清楚集合中的元素
        /// </summary>
        public void Clear()
        {
            ((IList)properties).Clear();
        }

        /// <summary>
        /// 是否包含某个元素
        /// </summary>
        /// <param name="value">要匹配的元素</param>
        /// <returns>如果集合中包含匹配项，则为 true；否则为 false。</returns>
        public bool Contains(object value)
        {
            return ((IList)properties).Contains(value);
        }
        
        /// <summary>
        /// 复制集合中的所有元素到数组中
        /// </summary>
        /// <param name="array">要接收复制元素的数组</param>
        /// <param name="index">数组中开始复制的位置</param>
        public void CopyTo(Array array, int index)
        {
            ((ICollection)properties).CopyTo(array, index);
        }

        /// <summary>
        /// 获取某个元素的索引
        /// </summary>
        /// <param name="value">要比较的元素</param>
        /// <returns> 如果在集合中找到匹配项，则返回该项的索引，否则返回 - 1。</returns>
        public int IndexOf(object value)
        {
            return ((IList)properties).IndexOf(value);
        }

        /// <summary>
        /// 插入一个元素
        /// </summary>
        /// <param name="index">要插入项的位置</param>
        /// <param name="value">要插入的元素</param>
        public void Insert(int index, object value)
        {
            ((IList)properties).Insert(index, value);
        }

        /// <summary>
        /// 返回本身
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// 移除某个元素
        /// </summary>
        /// <param name="value">要移除的元素</param>
        public void Remove(object value)
        {
            ((IList)properties).Remove(value);
        }

        /// <summary>
        /// 移除索引位置的元素
        /// </summary>
        /// <param name="index">索引的位置</param>
        public void RemoveAt(int index)
        {
            ((IList)properties).RemoveAt(index);
        }

        /// <summary>
        /// 用于维护的属性
        /// </summary>
        private List<IControlProxy> properties = new List<IControlProxy>();

        /// <summary>
        /// Enumeration is exposed only through IEnumerable; the foreach in InitControl uses it and
        /// visits proxies in insertion order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)properties).GetEnumerator();
        }
    }
}
