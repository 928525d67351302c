/*
 * Maps between CLR types, type-name strings, proxy types and object creators for the JSON
 * serializer. Each lookup first asks the parent lists in array order and returns the first
 * non-null answer, then falls back to this list's own tables. Those tables are built lazily from
 * the registered types by CheckInitDefinedTypes under a lock, and AddTypes clears them so the next
 * lookup rebuilds them. Generic List<T> is handled apart from the tables: its proxy is the nested
 * ListProxy<T>, and the string "List" resolves to a list type directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 定义类型的安全列表
    /// </summary>
    public class SafeDefinedTypeList : IDefinedTypeList
    {
        /// <summary>
        /// Serializes building the three lookup tables and registering types in AddTypes.
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Consulted before this list's own tables; may be null, in which case only the own tables
        /// answer.
        /// </summary>
        private IDefinedTypeList[] parents;
        //系统在该列表中预设的class类型
        private Hashtable definedTable;

        //类名到类型的映射
        private Dictionary<string, Type> strTypes;
        //类型到代理类型的映射
        private Dictionary<Type, Type> proxyTypes;
        //类型到类名的映射
        private Dictionary<Type, string> typeStrs;
        //类型到构建器的映射
        private Dictionary<Type, IJsonObjectCreator> typeCreators;

        #region 预定义的处理方式
        /// <summary>
        /// Open generic definitions of List&lt;&gt; and ListProxy&lt;&gt;, used to recognize any
        /// List&lt;T&gt; and to build the matching ListProxy&lt;T&gt;.
        /// </summary>
        private static Type FListType;
        private static Type FListProxyType;
        static SafeDefinedTypeList()
        {
            FListType = typeof(List<string>).GetGenericTypeDefinition();
            FListProxyType = typeof(ListProxy<string>).GetGenericTypeDefinition();
        }

        /// <summary>
        /// The name "List" is the same string that GetTypeFromString resolves without consulting
        /// the tables.
        /// </summary>
        [JsonSerializable("List")]
        class ListProxy<T> : IJsonObjectProxy, IJsonObject
        {
            /// <summary>
            /// Assigning Instance with anything that is not a List&lt;T&gt; leaves this null.
            /// </summary>
            private List<T> list;

            object IJsonObjectProxy.Instance
            {
                get { return list; }
                set { list = value as List<T>; }
            }

            void IJsonObject.GetPropValues(IJsonObjectInfo info)
            {
                // Writes the elements under the key "items", which is the key SetPropValues reads
                // back.
                info.AddValue("items",list.ToArray());
            }

            Type IJsonObject.GetPropType(IJsonObjectInfo info, string name)
            {
                // Every property name reports object[], which matches the cast in SetPropValues.
                return typeof(object[]);
            }

            void IJsonObject.SetPropValues(IJsonObjectInfo info)
            {
                // Each element is cast to T on add, so an element that cannot be cast to T throws.
                object[] items = info.GetValue("items") as object[];
                // A new list is created only when none was attached through Instance; otherwise
                // items are appended to the existing list.
                if (list == null)
                    list = new List<T>();
                for (int i = 0; i < items.Length; i++)
                    list.Add((T)items[i]);
            }
        }

        #endregion

        /// <summary>
        /// Only records the types as keys with null values, so duplicates collapse to one entry.
        /// The attribute checks run later, on the first lookup, so an unmarked type throws there
        /// and not here.
        /// </summary>
        public SafeDefinedTypeList(IDefinedTypeList[] parents, Type[] definedTypes)
        {
            this.parents = parents;
            definedTable = new Hashtable();
            if (definedTypes != null)
            {
                foreach (Type type in definedTypes)
                    definedTable[type] = null;
            }
        }

        public SafeDefinedTypeList(Type[] definedTypes)
            : this(null, definedTypes)
        { }
        public SafeDefinedTypeList(params IDefinedTypeList[] parents)
            : this(parents,null)
        { }

        /// <summary>
        /// 检查初始化已预设的并且可序列化类型表。
        /// </summary>
        private void CheckInitDefinedTypes()
        {
            // Double-checked build. The outer test skips the lock once the tables exist. The inner
            // test stops a thread that waited on the lock from building them again.
            if (typeStrs == null)
            {
                lock (lockObj)
                {
                    //双重检查
                    if (typeStrs == null)
                    {
                        //生成字符串映射表
                        //该类型表
                        //1. 仅包含已经定义为可序列化的类型；
                        //2. 已经可序列化的类分为两类，一类仅表示其自身类型，
                        //   一类表示其代理类，也即应有实际的类型表示其实际对象。
                        //   无论是哪种类型，该类型都要满足：类的声明中已经用
                        //   IJsonSerializableObject表示为可序列化，且必须已标明
                        //   IJsonSerializableObjectSource接口。

                        //列表1：存储类型=>字符串映射表
                        Dictionary<Type, string> strs = new Dictionary<Type, string>();
                        //列表2：存储原类型=>代理类型
                        Dictionary<Type, Type> pTypes = new Dictionary<Type, Type>();
                        //列表3：存储字符串=>类型映射表
                        Dictionary<string, Type> types = new Dictionary<string, Type>();

                        IDictionaryEnumerator enumerator = definedTable.GetEnumerator();
                        while(enumerator.MoveNext())
                        {
                            Type srcType = enumerator.Key as Type;
                            // throwError is true, so a registered type without the attribute, or a
                            // proxy failing the IJsonObjectProxy check, throws during this first
                            // lookup.
                            JsonSerializableAttribute srcTypeAttr =GetTypeAttribute(srcType,true);
                            // For a proxy, the string is keyed by the real type. For example,
                            // proxy P marked [JsonSerializable("Foo", typeof(R))] gives
                            // strs[R]="Foo", pTypes[R]=P and types["Foo"]=P.
                            Type type = srcTypeAttr.RealType == null ? srcType : srcTypeAttr.RealType;

                            //列表1：存储类型=>字符串映射表
                            strs[type] = GetDefinedString(true, srcType, srcTypeAttr);

                            if (srcTypeAttr.RealType != null)
                                pTypes[srcTypeAttr.RealType] = srcType;

                            //列表3：存储字符串=>类型映射表
                            types[GetDefinedString(false, srcType, srcTypeAttr)] = srcType;
                        }
                        //表示存储字符串与类型的映射表
                        strTypes = types;
                        //表示类型与，代理的类型之间的映射表
                        proxyTypes = pTypes;
                        //表示类型与字符串的映射表
                        typeStrs = strs;
                    }
                }
            }
        }

        /// <summary>
        /// Indicate arbitrary type is defined for serializing, or not.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDefindedType(Type type)
        { 
            // Static check of the attribute alone, with throwError false: an unmarked type or an
            // invalid proxy gives false instead of throwing.
            JsonSerializableAttribute attr = GetTypeAttribute(type, false);
            return attr != null;
        }


        /// <summary>
        /// Convert a type to a <cpde>string</cpde>.
        /// If not defined, return null.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetTypeString(Type type)
        {
            string str;
            if (parents != null)
            {
                foreach (IDefinedTypeList parent in parents)
                    if ((str = parent.GetTypeString(type)) != null)
                        return str;
            }
            Dictionary<Type, string> strs;
            // Loops because AddTypes can null the tables between the build and this read. Reading
            // into a local keeps one consistent snapshot.
            while ((strs = typeStrs) == null)
                CheckInitDefinedTypes();
            // An unregistered type yields null.
            return strs.TryGetValue(type, out str) ? str : null; ;
        }

        /// <summary>
        /// 获取类型的代理类型。如果不存在，则返回null。
        /// </summary>
        /// <param name="srcType"></param>
        /// <returns></returns>
        public Type GetProxyType(Type srcType)
        {
            Type proxyType;
            if (parents != null)
            {
                foreach (IDefinedTypeList parent in parents)
                    if ((proxyType = parent.GetProxyType(srcType)) != null)
                        return proxyType;
            }

            // Any List<T> gets ListProxy<T> from its own type argument before the tables are
            // checked. For example, List<int> gives ListProxy<int>.
            if (srcType.IsGenericType && srcType.GetGenericTypeDefinition() == FListType)
                return FListProxyType.MakeGenericType(srcType.GetGenericArguments());
            else
            {
                Dictionary<Type, Type> pTypes;
                while ((pTypes = proxyTypes) == null)
                    CheckInitDefinedTypes();
                return pTypes.TryGetValue(srcType, out proxyType) ? proxyType : null;
            }
        }

        /// <summary>
        /// 将字符串对应为类型。如果不存在，则返回Nulll。
        /// </summary>
        /// <param name="typeString"></param>
        /// <returns></returns>
        public Type GetTypeFromString(Type defaultType, string typeString)
        {
            Type type;
            if (parents != null)
            {
                foreach (IDefinedTypeList parent in parents)
                    if ((type = parent.GetTypeFromString(defaultType,typeString)) != null)
                        return type;
            }
            // "List" returns defaultType when that is a List<T>, which keeps the target element
            // type. Otherwise it returns List<object>.
            if (typeString == "List")
            {
                if (defaultType != null &&
                    defaultType.IsGenericType &&
                    defaultType.GetGenericTypeDefinition() == FListType)
                    return defaultType;
                else
                    return typeof(List<object>);
            }
            else
            {
                Dictionary<string, Type> types;
                while ((types = strTypes) == null)
                    CheckInitDefinedTypes();
                // An unknown string yields null.
                return types.TryGetValue(typeString, out type) ? type : null;
            }
        }

        /// <summary>
        /// 获取类的构建器
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public IJsonObjectCreator GetObjectCreator(Type type)
        {
            IJsonObjectCreator creator = null;
            if (parents != null)
            {
                // Stops at the first parent that has a creator.
                foreach (IDefinedTypeList parent in parents)
                    if ((creator = parent.GetObjectCreator(type)) != null)
                        break;
            }
            // typeCreators exists only after AddObjectCreator has been called; with no creator
            // anywhere, null is returned.
            if (creator == null && typeCreators != null)
                typeCreators.TryGetValue(type, out creator);
            return creator;
        }

        public void AddTypes(params Type[] types)
        {
            // Null or empty input does nothing and takes no lock.
            if (types == null || types.Length == 0)
                return;
            lock (lockObj)
            {
                //检查类型的定义，初始化所有的类型，包括类型，序列化和反序列化字符串
                bool isNew = false;
                foreach (Type type in types)
                {
                    // Types already registered are skipped, so the tables are cleared only when at
                    // least one type is new.
                    if (!definedTable.ContainsKey(type))
                    {
                        definedTable.Add(type, null);
                        isNew = true;
                    }
                }
                // Clearing the tables forces the next lookup to rebuild them from definedTable,
                // including the new types.
                if (isNew)
                {
                    //清楚所有已经初始化的类型
                    typeStrs = null;
                    strTypes = null;
                    proxyTypes = null;
                }
            }
        }

        public void AddObjectCreator(Type type, IJsonObjectCreator creator)
        {
            if (typeCreators == null)
                typeCreators = new Dictionary<Type, IJsonObjectCreator>();
            // Dictionary.Add throws if this type already has a creator.
            typeCreators.Add(type, creator);
        }

        /// <summary>
        /// 判断是否存在该类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool Contains(Type type)
        {
            // Checks only this list's own registered types, not the parents and not the built-in
            // List<T> handling.
            return definedTable.Contains(type);
        }

        private static int CompareType(Type type1,Type type2)
        {
            // Orders two types by culture-sensitive comparison of their ToString text.
            return string.Compare(type1.ToString(), type2.ToString());
        }

        /// <summary>
        /// Reads only the attribute declared on the type itself, because inherit is false.
        /// </summary>
        private static JsonSerializableAttribute GetTypeAttribute(Type type, bool throwError)
        {
            JsonSerializableAttribute[] attrs =
                type.GetCustomAttributes(typeof(JsonSerializableAttribute), false) as JsonSerializableAttribute[];
            if (attrs == null || attrs.Length == 0)
            {
                if (throwError)
                    throw new Exception( string.Format("类型“{0}”未标识为JsonSerializableAttribute，不能添加为预设类型！",type.FullName));
                return null;
            }
            else
            {
                // AllowMultiple is false, so the first entry is the only one. A proxy whose type
                // fails the IJsonObjectProxy check yields null, or throws when throwError is set.
                JsonSerializableAttribute attr = attrs[0];
                //检查代理类型的类的声明，是否实现接口IJsonSerializableObjectProxy
                if (attr.RealType != null && !JsonInnerHelper.Extends(type, typeof(IJsonObjectProxy)))
                {
                    if (throwError)
                        throw new Exception(string.Format("作为代理的类型“{0}”必须实现IJsonSerializableObjectProxy接口！", type.FullName));
                    attr = null;
                }
                return attr;
            }
        }

        /// <summary>
        /// Returns the attribute's Name, or the short CLR type name when Name is null or empty. For
        /// example, class Foo marked [JsonSerializable(null)] gives "Foo".
        /// </summary>
        private string GetDefinedString(bool isReading, Type type, JsonSerializableAttribute typeAttr)
        {
            //检查类型声明，类名字符串
            string str = typeAttr.Name;
            if (string.IsNullOrEmpty(str))
                str = type.Name;
            return str;
        }
    }
}
