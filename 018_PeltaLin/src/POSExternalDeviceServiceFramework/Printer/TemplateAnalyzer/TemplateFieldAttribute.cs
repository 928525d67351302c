/*
 * Binds named template fields and lists to the properties, fields or methods of a data object that
 * carry these attributes, and reads their values during a template build. TemplateFieldManager
 * reflects a type's instance members once. It groups the attributes by their concrete attribute
 * type and then by case-insensitive name, and caches the result per type under a process-wide
 * reader-writer lock. While loading, it calls SetMember on each attribute, which must happen
 * before GetValue can read anything. The static lookups take the runtime type of
 * args.CurrentInstance. Where the instance implements ITemplateInstance, its list lookups skip the
 * attribute table. TemplateFieldAttribute also formats a field value into text and decides whether
 * the field's line is shown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 表示模板字段的基类。
    /// </summary>
    public abstract class BaseTemplateFieldAttribute : Attribute
    {
        /// <summary>
        /// The open generic Nullable&lt;&gt; definition, compared against a type's generic
        /// definition in IsNullable.
        /// </summary>
        private static readonly Type NullableType = typeof(Nullable<>).GetGenericTypeDefinition();
        /// <summary>
        /// Codes stored per method parameter by SetMember and switched on in GetValue to choose
        /// each argument. An unsupported parameter type throws during SetMember, so the table only
        /// ever holds these four codes.
        /// </summary>
        private const int CT_BuildArgs = 1;
        private const int CT_Parser = 2;
        private const int CT_Element = 3;
        private const int CT_FieldArgs = 4;

        private MemberInfo member;
        private int[] methodParams;
        private string name;

        /// <summary>
        /// 使用默认构造函数。
        /// </summary>
        public BaseTemplateFieldAttribute(string name)
        {
            // A null name is stored as empty. The parameterless TemplateListAttribute therefore
            // registers under the key "", and several unnamed lists on one type overwrite each
            // other.
            if (name == null)
            {
                name = string.Empty;
            }

            this.name = name;
        }

        /// <summary>
        /// 字段名称
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public MemberInfo Member
        {
            get { return member; }
        }

        /// <summary>
        /// 返回一个值，指示类型是否为Nullable类型。
        /// </summary>
        /// <param name="type"></param>
        public static bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == NullableType;
        }

        /// <summary>
        /// 返回一个值，指示值是否为null或empty。
        /// </summary>
        /// <param name="value"></param>
        public static bool IsEmptyValue(object value)
        {
            // A string counts as empty only when its length is zero; every other value is handed
            // to IsNullValue.
            string str = value as string;
            if (str != null) return str.Length == 0;
            return IsNullValue(value);
        }

        /// <summary>
        /// 返回一个值，指示值是否为null。
        /// </summary>
        /// <param name="value"></param>
        public static bool IsNullValue(object value)
        {
            if (value == null) return true;
            Type t = value.GetType();
            return IsNullable(t) && (bool)t.GetProperty("HasValue").GetValue(value, null);
        }

        /// <summary>
        /// 获取 Nullable类型的真实值。
        /// </summary>
        /// <param name="nullableValue"></param>
        protected object ToRealValue(object nullableValue)
        {
            PropertyInfo Value = nullableValue.GetType().GetProperty("Value");
            if (Value != null) return Value.GetValue(null, null);
            return nullableValue;
        }

        internal void SetMember(MemberInfo member)
        {
            // Only properties, fields and methods are accepted; any other member throws before
            // anything is stored.
            if (!(member is PropertyInfo) && !(member is FieldInfo) && !(member is MethodInfo))
            {
                throw new ArgumentOutOfRangeException("member", string.Format("参数“member”（{0}）必须是PropertyInfo、FieldInfo、或MethodInfo", member.GetType()));
            }

            this.member = member;

            if (member is MethodInfo)
            {
                ParameterInfo[] args = ((MethodInfo)member).GetParameters();
                int count = args.Length;
                // Entries run parallel to the method's parameters, so GetValue can build its
                // argument array in the same order.
                methodParams = new int[count];

                for (int i = 0; i < count; i++)
                {
                    int val;
                    Type type = args[i].ParameterType;

                    if (type == typeof(TemplateBuildArgs))
                    {
                        val = CT_BuildArgs;
                    }
                    else if (type == typeof(TemplateTagParser))
                    {
                        val = CT_Parser;
                    }
                    else if (typeof(ElementBase).IsAssignableFrom(type))
                    {
                        val = CT_Element;
                    }
                    else if (type == typeof (TemplateFieldArgs))
                    {
                        val = CT_FieldArgs;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("member", string.Format("方法“{0}”的参数“{1}”不合法，必须是TemplateBuildArgs、TemplateTagParser、ElementBase中的一种。", ((MethodInfo)member).Name, args[i].Name));
                    }
                    methodParams[i] = val;
                }
            }
        }

        /// <summary>
        /// 获取属性、字段、方法的值。
        /// </summary>
        /// <param name="args"></param>
        public object GetValue(TemplateBuildArgs args, ElementBase elem)
        {
            // Properties and fields are read from the current instance, and methods are invoked on
            // it.
            object instance = args.CurrentInstance;

            PropertyInfo pi = member as PropertyInfo;
            if (pi != null)
            {
                return pi.GetValue(instance, null);
            }

            FieldInfo fi = member as FieldInfo;
            if (fi != null)
            {
                return fi.GetValue(instance);
            }

            MethodInfo mi = member as MethodInfo;
            if (mi != null)
            {
                // A parameterless method gets an empty argument array.
                int paramCount = methodParams.Length;
                object[] objArgs = new object[paramCount];
                if (paramCount > 0)
                {
                    for (int i = 0; i < paramCount; i++)
                    {
                        int reqParamType = methodParams[i];

                        switch (reqParamType)
                        {
                            case CT_BuildArgs:
                                objArgs[i] = args;
                                break;
                            case CT_Parser:
                                objArgs[i] = args.Parser;
                                break;
                            case CT_Element:
                                objArgs[i] = elem;
                                break;
                            case CT_FieldArgs:
                                // Takes the field arguments from the element's attribute list when
                                // it has one. Otherwise it falls back to TemplateFieldArgs.Empty,
                                // so the method never gets null for this parameter.
                                IAllowAttributeElement allowAttrElem = elem as IAllowAttributeElement;
                                TemplateFieldArgs fieldArgs = null;
                                if (allowAttrElem != null && allowAttrElem.AttributeList != null)
                                {
                                    fieldArgs = allowAttrElem.AttributeList.FieldArgs;
                                }

                                if (fieldArgs == null)
                                {
                                    fieldArgs = TemplateFieldArgs.Empty;
                                }

                                objArgs[i] = fieldArgs;
                                break;
                        }
                    }
                }

                return mi.Invoke(instance, objArgs);
            }

            // Reached only when SetMember has not run, because member is still null.
            throw new ArgumentNullException("member", "TemplateFieldAttribute未初始化，所以，无法获取属性的值。");
        }
    }

    /// <summary>
    /// 模板字段标记。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field
        , AllowMultiple = true, Inherited = true)]
    public class TemplateFieldAttribute : BaseTemplateFieldAttribute
    {
        /// <summary>
        /// Format is the default format string used when FormatValue gets none. FormatterType, if
        /// set, takes over formatting completely. NullText replaces a null value.
        /// </summary>
        private string format;
        private string nullText;
        private Type formatterType;

        /// <summary>
        /// 使用默认构造函数。
        /// </summary>
        /// <param name="name">字段名称，不能为空。</param>
        public TemplateFieldAttribute(string name)
            : base(name)
        {
            // Unlike the base class, a field must have a non-empty name, because names are the
            // lookup keys.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "name不能为null或空。");
            }
        }

        /// <summary>
        /// 值的格式化串。
        /// </summary>
        public string Format
        {
            get { return format; }
            set { format = value; }
        }

        /// <summary>
        /// 字段的格式化器类型。
        /// </summary>
        public Type FormatterType
        {
            get { return formatterType; }
            set { formatterType = value; }
        }

        /// <summary>
        /// 若字段值为null或empty，替換的字符串。
        /// </summary>
        public string NullText
        {
            get { return nullText; }
            set { nullText = value; }
        }

        /// <summary>
        /// 字段位于的行显示控制。
        /// </summary>
        public Type LineVisible { get; set; }

        /// <summary>
        /// 格式化字段的值为对应格式的字符串。
        /// </summary>
        /// <param name="value">待格式化字段值。</param>
        /// <param name="formatInfo">格式化串。</param>
        /// <returns></returns>
        public string FormatValue(object value, string formatInfo)
        {
            string text = null;
            if (IsNullValue(value))
            {
                text = NullText;
            }
            else
            {
                // A format passed by the caller wins over the attribute's own Format. For example,
                // with Format "0.00", a call without formatInfo turns 3.5m into "3.50".
                if (String.IsNullOrEmpty(formatInfo))
                {
                    formatInfo = format;
                }

                if (formatterType != null)
                {
                    // A new formatter is created on every call. The type needs a public
                    // parameterless constructor and must implement ITemplateFieldFormatter, or
                    // creation or the cast throws.
                    ITemplateFieldFormatter formatter = (ITemplateFieldFormatter)Activator.CreateInstance(formatterType);
                    text = formatter.FormatFieldValue(this.Name, value, formatInfo);
                }
                else if (!String.IsNullOrEmpty(formatInfo))
                {
                    if (IsNullable(value.GetType()))
                    {
                        value = ToRealValue(value);
                    }

                    // Non-formattable values ignore the format here and fall through to the plain
                    // text below.
                    if (value is IFormattable)
                    {
                        text = ((IFormattable)value).ToString(formatInfo, null);
                    }
                }

                // Covers three cases: no format, a value that cannot take one, or a formatter that
                // returned null. A DateTime always gets the fixed pattern, and anything else uses
                // ToString.
                if (text == null)
                {
                    text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString();
                }
            }

            // NullText may itself be unset, so a null value ends up as an empty string rather than
            // null.
            if (text == null)
            {
                text = string.Empty;
            }

            return text;
        }

        /// <summary>
        /// 判定此字段所在模板行，是否可见。
        /// </summary>
        /// <param name="args"></param>
        public bool IsLineVisible(TemplateBuildArgs args)
        {
            Type type = LineVisible;
            bool visible = true;
            if (type != null)
            {
                // A new checker is created for each call. A type that does not implement
                // ITemplateLineVisible is ignored, and the line stays visible.
                ITemplateLineVisible visibler = Activator.CreateInstance(type) as ITemplateLineVisible;
                if (visibler != null)
                {
                    visible = visibler.IsLineVisible(args, args.CurrentInstance, this);
                }
            }

            return visible;
        }
    }

    /// <summary>
    /// 模板字段列表标记。
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field
        , AllowMultiple = true, Inherited = true)]
    public class TemplateListAttribute : BaseTemplateFieldAttribute
    {
        /// <summary>
        /// 使用默认构造函数。
        /// </summary>
        public TemplateListAttribute()
            : base(null)
        {

        }

        /// <summary>
        /// 指定字段名称 构造函数。
        /// </summary>
        /// <param name="name"></param>
        public TemplateListAttribute(string name)
            : base(name)
        {

        }

        /// <summary>
        /// 此字段的列表内容元素过滤器。
        /// </summary>
        public Type ElementFilter { get; set; }
    }

    /// <summary>
    /// 模板字段管理器，一个管理器负责管理一个类型的所有模板字段。
    /// </summary>
    public class TemplateFieldManager
    {
        /// <summary>
        /// Cache of loaded managers keyed by data type and shared by all threads; every read and
        /// write goes through listLock.
        /// </summary>
        private static Dictionary<Type, TemplateFieldManager> dicList = new Dictionary<Type, TemplateFieldManager>();
        private static ReaderWriterLock listLock = new ReaderWriterLock();
        private Type type;
        /// <summary>
        /// The outer key is the attribute's concrete type, such as TemplateFieldAttribute or
        /// TemplateListAttribute. The inner key is the field name, compared case-insensitively.
        /// </summary>
        private Dictionary<Type, Dictionary<string, BaseTemplateFieldAttribute>> fields;

        private TemplateFieldManager(Type type, Dictionary<Type, Dictionary<string, BaseTemplateFieldAttribute>> fields)
        {
            this.type = type;
            this.fields = fields;
        }

        private static TemplateFieldManager Load(Type type)
        {
            Dictionary<Type, Dictionary<string, BaseTemplateFieldAttribute>> fields = new Dictionary<Type, Dictionary<string, BaseTemplateFieldAttribute>>();

            // Scans public and non-public instance members; static members are not scanned.
            MemberInfo[] members = type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
                | BindingFlags.InvokeMethod | BindingFlags.GetProperty | BindingFlags.GetField);
            foreach (MemberInfo member in members)
            {
                object[] attrs = member.GetCustomAttributes(true);
                if (attrs == null || attrs.Length == 0) continue;

                foreach (object attr in attrs)
                {
                    BaseTemplateFieldAttribute f = attr as BaseTemplateFieldAttribute;
                    if (f != null)
                    {
                        Type attrType = f.GetType();
                        Dictionary<string, BaseTemplateFieldAttribute> dic;
                        if (!fields.TryGetValue(attrType, out dic))
                        {
                            // Because names are compared case-insensitively, "Total" and "total"
                            // are one key; a later member with the same name replaces the earlier
                            // one.
                            fields[attrType] = dic = new Dictionary<string, BaseTemplateFieldAttribute>(StringComparer.OrdinalIgnoreCase);
                        }

                        // Binds the attribute instance to the member it was found on, so GetValue
                        // knows what to read or invoke.
                        f.SetMember(member);
                        dic[f.Name] = f;
                    }
                }
            }

            return new TemplateFieldManager(type, fields);
        }

        /// <summary>
        /// 获取指定类型的字段管理器。
        /// </summary>
        /// <param name="type"></param>
        public static TemplateFieldManager GetManager(Type type)
        {
            TemplateFieldManager tempMgr;
            // A timeout of -1 waits without limit for the lock.
            listLock.AcquireReaderLock(-1);
            try
            {
                dicList.TryGetValue(type, out tempMgr);
            }
            finally
            {
                listLock.ReleaseReaderLock();
            }

            TemplateFieldManager mgr = tempMgr;
            if (mgr == null)
            {
                mgr = Load(type);
                // Only types with at least one template attribute are cached. A type without any
                // is reflected again on every call, and its empty manager is returned.
                if (mgr.fields.Count > 0)
                {
                    listLock.AcquireWriterLock(-1);
                    try
                    {
                        // Another thread may have stored a manager after the read lock was
                        // released. Adopting that one keeps a single manager per type.
                        if (dicList.TryGetValue(type, out tempMgr))
                        {
                            mgr = tempMgr;
                        }
                        else
                        {
                            dicList[type] = mgr;
                        }
                    }
                    finally
                    {
                        listLock.ReleaseWriterLock();
                    }
                }
            }

            return mgr;
        }

        /// <summary>
        /// 获取指定类型的字段属性。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fieldName"></param>
        public static TemplateFieldAttribute GetFieldAttr(Type type, string fieldName)
        {
            // GetManager never returns null, so this returns null only when the type has no field
            // with that name.
            return GetManager(type).GetFieldAttr(fieldName);
        }

        /// <summary>
        /// 获取当前模板实例对象的指定字段的属性对象。
        /// </summary>
        /// <param name="args"></param>
        /// <param name="fieldName"></param>
        public static TemplateFieldAttribute GetFieldAttr(TemplateBuildArgs args, string fieldName)
        {
            object instance = args.CurrentInstance;
            if (instance == null)
            {
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            }

            return GetFieldAttr(instance.GetType(), fieldName);
        }

        /// <summary>
        /// 获取属性对象。
        /// </summary>
        /// <param name="name">属性名。</param>
        public TemplateFieldAttribute GetFieldAttr(string name)
        {
            Dictionary<string, BaseTemplateFieldAttribute> dic;
            BaseTemplateFieldAttribute attr;
            // Looks only under the exact key TemplateFieldAttribute, so members marked with a
            // subclass of it are filed under their own type and are not found here.
            if (fields.TryGetValue(typeof(TemplateFieldAttribute), out dic)
                && dic.TryGetValue(name, out attr))
            {
                return (TemplateFieldAttribute)attr;
            }

            return null;
        }

        /// <summary>
        /// 获取字段属性值。
        /// </summary>
        /// <param name="args">模板创建参数。</param>
        /// <param name="fieldName">模板字段名称。</param>
        public static object GetFieldValue(TemplateBuildArgs args, string fieldName)
        {
            object currInstance = args.CurrentInstance;
            if (currInstance == null)
            {
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            }

            Type type = currInstance.GetType();
            TemplateFieldAttribute attr = GetFieldAttr(type, fieldName);
            if (attr == null)
            {
                throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”不存在名称为“{1}”的字段属性。", type.Name, fieldName));
            }

            // No element is passed. A method with an ElementBase parameter receives null, and a
            // TemplateFieldArgs parameter receives TemplateFieldArgs.Empty.
            return attr.GetValue(args, null);
        }

        /// <summary>
        /// 获取指定类型的字段属性。
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fieldName"></param>
        public static TemplateListAttribute GetListAttr(Type type, string fieldName)
        {
            return GetManager(type).GetListAttr(fieldName);
        }

        /// <summary>
        /// 获取列表属性对象。
        /// </summary>
        /// <param name="name">属性名。</param>
        public TemplateListAttribute GetListAttr(string name)
        {
            Dictionary<string, BaseTemplateFieldAttribute> dic;
            BaseTemplateFieldAttribute attr;
            if (fields.TryGetValue(typeof(TemplateListAttribute), out dic)
                && dic.TryGetValue(name, out attr))
            {
                return (TemplateListAttribute)attr;
            }

            return null;
        }

        /// <summary>
        /// 获取列表字段属性值。
        /// </summary>
        /// <param name="args">模板创建参数。</param>
        /// <param name="fieldName">模板字段名称。</param>
        public static object GetListValue(TemplateBuildArgs args, string fieldName)
        {
            object instance = args.CurrentInstance;
            if (instance == null)
            {
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            }

            object val;
            // An instance that implements ITemplateInstance supplies list values itself, and no
            // list attribute is needed.
            ITemplateInstance ti = instance as ITemplateInstance;
            if (ti != null)
            {
                val = ti.GetListValue(args, fieldName);
            }
            else
            {
                Type type = instance.GetType();
                TemplateListAttribute attr = GetListAttr(type, fieldName);
                if (attr == null)
                {
                    throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”不存在名称为“{1}”的字段列表。", type.Name, fieldName));
                }

                // Unlike GetFieldValue, passes the current element, so list methods can read that
                // element and its field arguments.
                val = attr.GetValue(args, args.CurrentElement);
            }

            // Whichever path produced the value, an ITemplateFieldSource instance may then replace
            // it through the ref parameter.
            ITemplateFieldSource fs = instance as ITemplateFieldSource;
            if (fs != null)
            {
                fs.FormatListValue(args, fieldName, ref val);
            }

            return val;
        }

        /// <summary>
        /// 获取字段列表元素的过滤器。
        /// </summary>
        /// <param name="args">模板创建参数。</param>
        /// <param name="fieldName">字段名称。</param>
        public static ITemplateElementFilter GetListFilter(TemplateBuildArgs args, string fieldName)
        {
            object instance = args.CurrentInstance;
            if (instance == null)
            {
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            }

            ITemplateInstance ti = instance as ITemplateInstance;
            if (ti != null)
            {
                // The instance's own filter is returned without checking the attribute or its
                // ElementFilter.
                return ti.GetListFilter(args, fieldName);
            }

            Type type = instance.GetType();
            TemplateListAttribute attr = GetListAttr(type, fieldName);
            if (attr == null)
            {
                throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”不存在名称为“{1}”的字段列表。", type.Name, fieldName));
            }

            Type filterType = attr.ElementFilter;
            if (filterType != null)
            {
                ITemplateElementFilter filter = Activator.CreateInstance(filterType) as ITemplateElementFilter;
                if (filter == null)
                {
                    throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”的字段“{1}”对应的元素过滤器“{2}”，没有实现接口“ITemplateElementFilter”。", type.Name, fieldName, filterType.Name));
                }

                return filter;
            }

            // Returns null when the list declares no filter, so callers must handle a missing
            // filter.
            return null;
        }
    }
}
