/*
 * Builds and caches, per object type, every BaseTemplateFieldAttribute found on that type's
 * members, grouped first by the attribute's concrete class and then by field name, ignoring case.
 * GetManager reads the shared static cache under a reader lock, builds a missing entry by
 * reflection outside any lock, and publishes it under a writer lock, keeping the entry that was
 * stored first. The static helpers start from args.CurrentInstance, resolve the manager for its
 * runtime type, and fetch field or list attributes, their values and a list's element filter.
 * Instances implementing ITemplateInstance or ITemplateFieldSource can supply or adjust list
 * values themselves.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    /// <summary>
    /// 模板字段管理器。
    /// </summary>
    public class TemplateFieldManager
    {
        /// <summary>
        /// Shared across all threads and guarded by listLock; it holds only managers whose type
        /// carries at least one template attribute.
        /// </summary>
        private static Dictionary<Type, TemplateFieldManager> dicList = new Dictionary<Type, TemplateFieldManager>();
        private static ReaderWriterLock listLock = new ReaderWriterLock();
        private Type type;
        /// <summary>
        /// The outer key is the exact runtime class of each attribute, so an attribute of a derived
        /// class sits in its own group and is not found by GetFieldAttr or GetListAttr.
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
            // Public and non-public instance members are scanned; static members are left out
            // because BindingFlags.Static is not set.
            MemberInfo[] members = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.GetField | BindingFlags.GetProperty);
            foreach (MemberInfo info in members)
            {
                object[] attrs = info.GetCustomAttributes(true);
                if (attrs != null && attrs.Length > 0)
                {
                    foreach (object attr in attrs)
                    {
                        BaseTemplateFieldAttribute attribute2 = attr as BaseTemplateFieldAttribute;
                        if (attribute2 != null)
                        {
                            Type key = attribute2.GetType();
                            Dictionary<string, BaseTemplateFieldAttribute> dictionary2;
                            if (!fields.TryGetValue(key, out dictionary2))
                                fields[key] = dictionary2 = new Dictionary<string, BaseTemplateFieldAttribute>(StringComparer.OrdinalIgnoreCase);
                            attribute2.SetMember(info);
                            // Names compare case-insensitively within one attribute class, so
                            // "Total" and "total" on two members collide and the one scanned last
                            // wins.
                            dictionary2[attribute2.Name] = attribute2;
                        }
                    }
                }
            }
            return new TemplateFieldManager(type, fields);
        }

        /// <summary>
        /// 根据类型获取模板字段管理器。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <returns></returns>
        public static TemplateFieldManager GetManager(Type type)
        {
            // A timeout of -1 waits indefinitely for the lock.
            listLock.AcquireReaderLock(-1);
            TemplateFieldManager manager;
            try
            {
                dicList.TryGetValue(type, out manager);
            }
            finally
            {
                listLock.ReleaseReaderLock();
            }
            // Load runs outside any lock, so two threads may both build a manager for the same
            // type; the check under the writer lock makes both return the one stored first.
            if (manager == null)
            {
                manager = Load(type);
                // Types without template attributes are never cached, so every request for them
                // repeats the reflection scan and returns a fresh empty manager.
                if (manager.fields.Count > 0)
                {
                    listLock.AcquireWriterLock(-1);
                    try
                    {
                        TemplateFieldManager manager2;
                        if (dicList.TryGetValue(type, out manager2))
                            manager = manager2;
                        else
                            dicList[type] = manager;
                    }
                    finally
                    {
                        listLock.ReleaseWriterLock();
                    }
                }
            }
            return manager;
        }

        /// <summary>
        /// 根据类型和字段的名称获取字段属性。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="fieldName">字段的名称。</param>
        /// <returns></returns>
        public static TemplateFieldAttribute GetFieldAttr(Type type, string fieldName)
        {
            // GetManager never returns null, so null here only means no TemplateFieldAttribute has
            // that name.
            return GetManager(type).GetFieldAttr(fieldName);
        }

        /// <summary>
        /// 根据参数和字段的名称获取字段属性。
        /// </summary>
        /// <param name="args">生成模板参数。</param>
        /// <param name="fieldName">字段的名称。</param>
        /// <returns></returns>
        public static TemplateFieldAttribute GetFieldAttr(TemplateBuildArgs args, string fieldName)
        {
            // A missing current instance is reported as ArgumentOutOfRangeException on args rather
            // than ArgumentNullException; the same pattern repeats in the helpers below.
            object currentInstance = args.CurrentInstance;
            if (currentInstance == null)
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            Type type = currentInstance.GetType();
            return GetFieldAttr(type, fieldName);
        }

        /// <summary>
        /// 根据字段的名称获取字段属性。
        /// </summary>
        /// <param name="name">字段的名称。</param>
        /// <returns></returns>
        public TemplateFieldAttribute GetFieldAttr(string name)
        {
            Dictionary<string, BaseTemplateFieldAttribute> dictionary;
            BaseTemplateFieldAttribute attribute;
            // Both the TemplateFieldAttribute group and the name must exist; a type carrying only
            // list attributes yields null.
            if (this.fields.TryGetValue(typeof(TemplateFieldAttribute), out dictionary) && dictionary.TryGetValue(name, out attribute))
                return (TemplateFieldAttribute)attribute;
            else
                return null;
        }

        /// <summary>
        /// 根据参数和字段的名称获取字段值。
        /// </summary>
        /// <param name="args">生成模板参数。</param>
        /// <param name="fieldName">字段的名称。</param>
        /// <returns></returns>
        public static object GetFieldValue(TemplateBuildArgs args, string fieldName)
        {
            object currentInstance = args.CurrentInstance;
            if (currentInstance == null)
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            Type type = currentInstance.GetType();
            TemplateFieldAttribute attr = GetFieldAttr(type, fieldName);
            // Unlike GetFieldAttr, a missing field here is an error, and the message names the
            // type and field.
            if (attr == null)
                throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”不存在名称为“{1}”的字段属性。", type.Name, fieldName));
            // Field values are read with a null element, whereas list values below pass
            // args.CurrentElement.
            return attr.GetValue(args, null);
        }

        /// <summary>
        /// 根据类型和字段名称获取列表属性。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="fieldName">字段名称。</param>
        /// <returns></returns>
        public static TemplateListAttribute GetListAttr(Type type, string fieldName)
        {
            return GetManager(type).GetListAttr(fieldName);
        }

        /// <summary>
        /// 根据字段名称获取列表属性。
        /// </summary>
        /// <param name="name">字段名称。</param>
        /// <returns></returns>
        public TemplateListAttribute GetListAttr(string name)
        {
            Dictionary<string, BaseTemplateFieldAttribute> dictionary;
            BaseTemplateFieldAttribute attribute;
            if (this.fields.TryGetValue(typeof(TemplateListAttribute), out dictionary) && dictionary.TryGetValue(name, out attribute))
                return (TemplateListAttribute)attribute;
            else
                return null;
        }

        /// <summary>
        /// 根据参数和字段名称获取列表值集合。
        /// </summary>
        /// <param name="args">生成模板参数。</param>
        /// <param name="fieldName">字段名称。</param>
        /// <returns></returns>
        public static object GetListValue(TemplateBuildArgs args, string fieldName)
        {
            object currentInstance = args.CurrentInstance;
            if (currentInstance == null)
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            object value;
            ITemplateInstance insEx = currentInstance as ITemplateInstance;
            // An ITemplateInstance supplies list values itself, bypassing the attribute lookup
            // entirely.
            if (insEx != null)
                value = insEx.GetListValue(args, fieldName);
            else
            {
                Type type = currentInstance.GetType();
                TemplateListAttribute attr = GetListAttr(type, fieldName);
                if (attr == null)
                    return null;
                value = attr.GetValue(args, args.CurrentElement);
            }

            ITemplateFieldSource insMem = currentInstance as ITemplateFieldSource;
            if (insMem != null)
                insMem.FormatListValue(args, fieldName, ref value);
            return value;
        }

        /// <summary>
        /// 根据参数和字段名称获取列表元素过滤器。
        /// </summary>
        /// <param name="args"></param>
        /// <param name="fieldName">字段名称。</param>
        /// <returns></returns>
        public static ITemplateElementFilter GetListFilter(TemplateBuildArgs args, string fieldName)
        {
            object currentInstance = args.CurrentInstance;
            if (currentInstance == null)
                throw new ArgumentOutOfRangeException("args", "参数args.CurrentInstance为null。");
            // Instances that build their own list values get no element filter.
            if (currentInstance is ITemplateInstance)
                return null;
            Type type = currentInstance.GetType();
            TemplateListAttribute attr = GetListAttr(type, fieldName);
            if (attr == null)
                return null;
            Type filterType = attr.ElementFilter;
            if (filterType != null)
            {
                object filter = Activator.CreateInstance(filterType);
                ITemplateElementFilter resFilter = filter as ITemplateElementFilter;
                // The filter is created anew on every call, and a configured type that does not
                // implement ITemplateElementFilter is reported with the object, field and filter
                // names.
                if (resFilter == null)
                    throw new ArgumentOutOfRangeException("fieldName", string.Format("对象“{0}”的字段“{1}”对应的元素过滤器“{2}”，没有实现接口“ITemplateElementFilter”。", type.Name, fieldName, filterType.Name));
                return resFilter;
            }
            return null;
        }
    }
}
