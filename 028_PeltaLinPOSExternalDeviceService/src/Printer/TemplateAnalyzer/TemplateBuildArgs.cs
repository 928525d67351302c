/*
 * Carries the state of one template build pass: the print adapter, the result builder, the root
 * data object and an optional build proxy. It also holds two stacks that element builders push and
 * pop as they descend. The route stack starts with the root instance and tracks the data object
 * each nested element reads, so CurrentInstance is its top and ParentInstance the entry below;
 * PushRoute and PopRoute must be paired. Field output goes through InnerFormatFieldValue, which
 * prefers a TemplateFieldAttribute on the current instance's type and otherwise asks the current
 * and root instances directly. A case-insensitive cache lets elements share values during the
 * pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
	/// <summary>
	/// 模板生成源数据参数
	/// </summary>
	public class TemplateBuildArgs : EventArgs
	{
		private ITemplateResultBuilder builder;
		private IPrintAdapter printer;
		private object instance;
		/// <summary>
		/// Taken from the first TemplateClassAttribute on the root instance's type; stays null when
		/// the instance is null or has no such attribute.
		/// </summary>
		private Type defaultFieldFormatterType;
		/// <summary>
		/// Created lazily from defaultFieldFormatterType by GetDefaultFieldFormatter and then
		/// reused for the rest of the pass.
		/// </summary>
		private ITemplateFieldFormatter defaultFieldFormatter;
		/// <summary>
		/// Stack of data objects whose bottom entry is the root instance, even when that is null;
		/// it is never empty, so CurrentInstance can always index its last entry.
		/// </summary>
		private List<object> route;
		private ReadOnlyCollection<object> readOnlyRoute;
		private TemplateTagParser parser;
		private ElementBase currentElement;
		private ITemplateElementBuildProxy buildProxy;
		/// <summary>
		/// Created on the first SetCacheValue with case-insensitive keys, so "Total" and "total"
		/// name one entry.
		/// </summary>
		private Dictionary<string, object> cache;

		/// <summary>
		/// Holds the elements displaced by PushCurrentElement; its last entry is the one
		/// PopCurrentElement restores.
		/// </summary>
		private List<ElementBase> oldElementList;

		public TemplateBuildArgs(TemplateTagParser parser, IPrintAdapter printer, object instance, ITemplateResultBuilder builder, ITemplateElementBuildProxy buildProxy)
		{
			this.parser = parser;
			this.printer = printer;
			this.builder = builder;
			this.instance = instance;

			if (instance != null)
			{
				Type t = instance.GetType();
				// Passing true also finds the attribute when it is declared on a base class; only
				// the first match is used.
				object[] attrs = t.GetCustomAttributes(typeof(TemplateClassAttribute), true);

				if (attrs != null && attrs.Length > 0)
				{
					TemplateClassAttribute templateClass = (TemplateClassAttribute)attrs[0];
					this.defaultFieldFormatterType = templateClass.DefaultFieldFormatterType;
				}
			}

			this.route = new List<object>();
			// The root stays at index 0, which lets PopRoute refuse to pop below depth 1.
			this.route.Add(this.instance);
			this.buildProxy = buildProxy;
		}

		internal void PushRoute(object child)
		{
			this.route.Add(child);
		}

		internal object PopRoute()
		{
			// A count of 1 means only the root remains, so an unmatched pop throws instead of
			// emptying the stack.
			if (this.route.Count <= 1)
				throw new InvalidOperationException("PopRoute的调用次数请与PushRoute的调用次数匹配.");

			object v = this.route[this.route.Count - 1];
			this.route.RemoveAt(this.route.Count - 1);
			return v;
		}

		public void PushCurrentElement(ElementBase elem)
		{
			// A null current element is not saved, so the matching pop restores whatever was saved
			// before it.
			if (this.currentElement != null)
			{
				if (this.oldElementList == null)
					this.oldElementList = new List<ElementBase>();

				this.oldElementList.Add(this.currentElement);
			}
			this.currentElement = elem;
		}

		public ElementBase PopCurrentElement()
		{
			ElementBase lastELem = this.currentElement;
			// Popping when nothing is current returns null and changes nothing.
			if (this.currentElement != null)
			{
				if (oldElementList != null && oldElementList.Count > 0)
				{
					int idx = oldElementList.Count - 1;
					this.currentElement = oldElementList[idx];
					oldElementList.RemoveAt(idx);
				}
				else
					this.currentElement = null;
			}
			return lastELem;
		}

		public void PopCurrentElement(ElementBase check)
		{
			// A null check skips the identity test; otherwise the element being removed must be
			// the one passed, which catches unbalanced push and pop pairs.
			if (check != null && this.currentElement != check)
				throw new Exception("当前推出的元素，与推入的元素不一致。");
			PopCurrentElement();
		}

		/// <summary>
		/// 获取模板解析器
		/// </summary>
		public TemplateTagParser Parser
		{
			get { return this.parser; }
			internal set { this.parser = value; }
		}

		/// <summary>
		/// 打印适配器
		/// </summary>
		public IPrintAdapter Printer
		{
			get { return this.printer; }
		}

		/// <summary>
		/// 实例对象
		/// </summary>
		public object Instance
		{
			get { return this.instance; }
		}

		/// <summary>
		/// 父级实例对象
		/// </summary>
		public object ParentInstance
		{
			get
			{
				// With route [root, order, line] the parent is order; at depth 1 there is no
				// parent and null is returned.
				if (this.route.Count >= 2)
					return this.route[this.route.Count - 2];
				return null;
			}
		}

		/// <summary>
		/// 当前怍据源
		/// </summary>
		public object CurrentInstance
		{
			get { return this.route[this.route.Count - 1]; }
			// Replaces the top entry in place without changing the depth, so a loop can move from
			// item to item without pushing and popping.
			internal set { this.route[this.route.Count - 1] = value; }
		}

		/// <summary>
		/// 当前输出集合数据
		/// </summary>
		public IEnumerable CurrentCollection { get; internal set; }

		/// <summary>
		/// 当前输出项的序数，从0开始
		/// </summary>
		public int CurrentCollectionIndex { get; internal set; }

		/// <summary>
		/// 获取最后一次的实例对象
		/// </summary>
		public object PreviousInstance { get; internal set; }

		/// <summary>
		/// 实例栈
		/// </summary>
		public ReadOnlyCollection<object> Route
		{
			get
			{
				ReadOnlyCollection<object> ro = this.readOnlyRoute;
				// The wrapper is created once and kept; it reads through to the list, so later
				// pushes and pops show in it.
				if (ro == null && this.route != null)
					ro = this.readOnlyRoute = this.route.AsReadOnly();
				return ro;
			}
		}

		/// <summary>
		/// 生成结果构造器。
		/// </summary>
		public ITemplateResultBuilder Builder
		{
			get { return builder; }
		}

		/// <summary>
		/// 获取绑定对象
		/// </summary>
		public ITemplateElementBuildProxy BuildProxy
		{
			get { return this.buildProxy; }
		}

		/// <summary>
		/// 添加文本到内存
		/// </summary>
		/// <param name="message">需要添加的文本</param>
		public void Append(string message)
		{
			// Null text is dropped rather than passed to the builder.
			if (message != null)
				this.builder.Append(message.ToString());
		}

		/// <summary>
		/// 获取当前元素实例
		/// </summary>
		public ElementBase CurrentElement
		{
			get { return this.currentElement; }
		}

		/// <summary>
		/// 获取字段数据
		/// </summary>
		/// <param name="field">字段名称</param>
		/// <returns>字段值</returns>
		public object GetFieldValue(string field)
		{
			return TemplateFieldManager.GetFieldValue(this, field);
		}

		/// <summary>
		/// 获取字段的特性
		/// </summary>
		/// <param name="field">字段名称</param>
		/// <returns>字段值</returns>
		public TemplateFieldAttribute GetFieldAttr(string field)
		{
			return TemplateFieldManager.GetFieldAttr(this, field);
		}

		internal ITemplateFieldFormatter GetDefaultFieldFormatter()
		{
			// Activator needs a public parameterless constructor; if the created object is not an
			// ITemplateFieldFormatter the cast gives null, and creation is tried again on the next
			// call.
			if (this.defaultFieldFormatter == null && defaultFieldFormatterType != null)
			{
				this.defaultFieldFormatter = Activator.CreateInstance(defaultFieldFormatterType) as ITemplateFieldFormatter;
			}
			return this.defaultFieldFormatter;
		}

		private bool TryGetFieldValue(object instance, TemplateBuildArgs args, string field, out string result)
		{
			// Tried in order: an ITemplateFieldSource may decline a field by returning false,
			// whereas an ITemplateInstance always supplies the result once the instance implements
			// it.
			ITemplateFieldSource source = instance as ITemplateFieldSource;
			if (source != null && source.TryGetFieldValue(this, field, out result))
				return true;

			ITemplateInstance tmpInst = instance as ITemplateInstance;
			if (tmpInst != null)
			{
				result = tmpInst.GetFieldValue(args, field);
				return true;
			}

			result = null;
			return false;
		}

		private string InnerFormatFieldValue(FieldElement fieldElem, string field, string format)
		{
			// A field element overrides both the name and the format arguments.
			if (fieldElem != null)
			{
				field = fieldElem.Name;
				format = fieldElem.Format;
			}

			// Attributes are looked up on the type of the current route entry, not the root, so
			// CurrentInstance must be non-null here.
			TemplateFieldAttribute attr = TemplateFieldManager.GetFieldAttr(this.CurrentInstance.GetType(), field);

			if (attr == null)
			{
				string str;

				// 如果没有查询到此字段，那么直接返回原始状态。
				object ci = this.CurrentInstance;

				if (this.TryGetFieldValue(ci, this, field, out str))
					return str;
				else
				{
					// Inside a nested object the root instance gets a second chance, so a
					// root-level field can still be printed within an item loop.
					if (ci != this.Instance)
					{
						if (this.TryGetFieldValue(this.Instance, this, field, out str))
							return str;
					}
				}
				// A field nobody can supply prints as empty text rather than failing.
				return string.Empty;
			}
			else
			{
				// The attribute both reads the value, with the field element as context, and
				// formats it with the format string.
				object v = attr.GetValue(this, fieldElem);
				return attr.FormatValue(this, v, format);
			}
		}

		/// <summary>
		/// 格式化字段值，输出需要打印的字符串
		/// </summary>
		/// <param name="field">要打印的字段名称，此字段需要从Instance中获取</param>
		/// <param name="format">需要格式化的字段名称，打印的对齐方式和格式</param>
		/// <returns>格式应用之后的字串。</returns>
		public string FormatFieldValue(string field, string format)
		{
			if (field == null)
				throw new ArgumentNullException("field");

			return this.InnerFormatFieldValue(null, field, format);
		}

		/// <summary>
		/// 格式化字段值，输出需要打印的字符串
		/// </summary>
		/// <param name="fieldElem">字段元素对象</param>
		/// <returns>格式应用之后的字串。</returns>
		public string FormatFieldValue(FieldElement fieldElem)
		{
			if (fieldElem == null)
				throw new ArgumentNullException("fieldElem");

			return this.InnerFormatFieldValue(fieldElem, null, null);
		}

		/// <summary>
		/// 格式化文本
		/// </summary>
		/// <param name="textElem">文本元素</param>
		/// <returns>格式化之后的文本内容</returns>
		public string FormatTextValue(TextElement textElem)
		{
			string str = textElem.Value;

			// 处理文本转换
			ITemplateTextConverter converter = this.instance as ITemplateTextConverter;
			if (converter != null)
				converter.FormatTextValue(this, ref str);
			return str;
		}

		/// <summary>
		/// 从循环数据源中获取值
		/// </summary>
		/// <remarks>
		/// 开始条件：
		///		使用了#item和#table标签时有效。
		/// </remarks>
		/// <param name="field">返回值</param>
		/// <returns>返回值</returns>
		public object GetListValue(string field)
		{
			return TemplateFieldManager.GetListValue(this, field);
		}

		/// <summary>
		/// 获取字段的过滤器
		/// </summary>
		/// <param name="field">字段名称</param>
		/// <returns>过滤器</returns>
		public ITemplateElementFilter GetListFilter(string field)
		{
			return TemplateFieldManager.GetListFilter(this, field);
		}

		/// <summary>
		/// 获取缓存
		/// </summary>
		/// <param name="key">缓存的键值</param>
		/// <returns>缓存对象，如果不存在返回null</returns>
		public object GetCacheValue(string key)
		{
			if (this.cache != null)
			{
				object value;
				if (this.cache.TryGetValue(key, out value))
					return value;
			}
			return null;
		}

		/// <summary>
		/// 获取缓存
		/// </summary>
		/// <param name="key">缓存的键值</param>
		/// <param name="defaultValue">找不到时的默认值</param>
		/// <returns>缓存对象，如果不存在返回默认值</returns>
		public T GetCacheValue<T>(string key, T defaultValue)
		{
			if (this.cache != null)
			{
				object value;
				if (this.cache.TryGetValue(key, out value))
					return (T)value;
			}
			return defaultValue;
		}

		/// <summary>
		/// 获取缓存对象,如果对象不存在自动创建
		/// </summary>
		/// <param name="key">键值名称</param>
		/// <param name="type">如果需要新建的类型</param>
		/// <returns>键值</returns>
		public object GetCreateCacheValue(string key, Type type)
		{
			object value;
			if (this.cache != null)
			{
				if (this.cache.TryGetValue(key, out value))
					return value;
			}

			// Nothing is stored under the key, so a new instance from the parameterless
			// constructor is stored, and later calls with the same key return that same object.
			value = Activator.CreateInstance(type);
			this.SetCacheValue(key, value);
			return value;
		}

		/// <summary>
		/// 获取缓存对象,如果对象不存在自动创建
		/// </summary>
		/// <typeparam name="T">如果需要新建的类型</typeparam>
		/// <param name="key">键值名称</param>
		/// <returns>键值</returns>
		public T GetCreateCacheValue<T>(string key)
		{
			object value;
			if (this.cache != null)
			{
				if (this.cache.TryGetValue(key, out value))
					return (T)value;
			}

			value = Activator.CreateInstance(typeof(T));
			this.SetCacheValue(key, value);
			return (T)value;
		}

		/// <summary>
		/// 获取缓存
		/// </summary>
		/// <param name="key">缓存的键值</param>
		/// <returns>缓存对象，如果不存在返回default(T)</returns>
		public T GetCacheValue<T>(string key)
		{
			return this.GetCacheValue<T>(key, default(T));
		}

		/// <summary>
		/// 设置缓存变了
		/// </summary>
		/// <param name="key">缓存的键值</param>
		/// <param name="value">缓存的数据</param>
		public void SetCacheValue(string key, object value)
		{
			if (this.cache == null)
				this.cache = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

			this.cache[key] = value;
		}

		/// <summary>
		/// 移除缓存变量
		/// </summary>
		/// <param name="key">键值名称</param>
		/// <returns>成功移除返回true</returns>
		public bool RemoveCacheValue(string key)
		{
			// False both when no cache exists yet and when the key is absent.
			return this.cache != null && this.cache.Remove(key);
		}

		/// <summary>
		/// 开始对元素进行生成报文请求
		/// </summary>
		/// <returns>返回允许生成报文返回true,否则返回false，并跳过报文生成。</returns>
		internal bool BeforeBuild()
		{
			// Without a proxy every element is built; with one, the proxy can skip an element by
			// returning false.
			return this.buildProxy == null || this.buildProxy.BeforeBuildElement(this);
		}

		/// <summary>
		/// 结束对元素进行生成报文请求
		/// </summary>
		internal void EndBuild()
		{
			// The closing hook runs only when a proxy was supplied.
			if (this.buildProxy != null)
				this.buildProxy.AfterBuildElement(this);
		}
	}
}
