/*
 * Keeps a registry of types tagged with JsonSerializableAttribute and answers four lookups: the
 * name written for a type, the proxy type standing in for a real type, the type named by a string,
 * and a registered object creator. Each lookup asks the parent lists first, in array order, and
 * returns the first non-null answer before using its own data. Three maps derived from the
 * registered types are built lazily under a lock and dropped whenever AddTypes adds a new type, so
 * the next lookup rebuilds them. List<T> gets built-in handling through the nested ListProxy<T>
 * and the name "List".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaLin.Comm.Serialize
{
    internal class SafeDefinedTypeList : IDefinedTypeList
    {
        private IDefinedTypeList[] parents;

        /// <summary>
        /// Open generic definitions List&lt;&gt; and ListProxy&lt;&gt;, compared against
        /// GetGenericTypeDefinition results and closed again with MakeGenericType.
        /// </summary>
        private static Type FListType;
        private static Type FListProxyType;
        static SafeDefinedTypeList()
        {
            FListType = typeof(List<string>).GetGenericTypeDefinition();
            FListProxyType = typeof(ListProxy<>).GetGenericTypeDefinition();
        }

        private readonly object lockObj = new object();
        /// <summary>
        /// Used as a set: keys are the registered types and every value is null.
        /// </summary>
        private Hashtable definedTable;
        /// <summary>
        /// strTypes maps a written name to its type, proxyTypes maps a real type to its proxy, and
        /// typeStrs maps a type or real type to its written name; all three stay null until
        /// CheckInitDefinedTypes runs.
        /// </summary>
        private Dictionary<string, Type> strTypes;
        private Dictionary<Type, Type> proxyTypes;
        private Dictionary<Type, string> typeStrs;
        private Dictionary<Type, IJsonObjectCreator> typeCreators;

        public SafeDefinedTypeList(IDefinedTypeList[] parents, Type[] definedTypes)
        {
            this.parents = parents;
            this.definedTable = new Hashtable();
            if (definedTypes != null)
            {
                foreach (Type t in definedTypes)
                {
                    definedTable[t] = null;
                }
            }
        }

        public SafeDefinedTypeList(Type[] definedTypes)
            : this(null, definedTypes)
        {
        }

        public SafeDefinedTypeList(params IDefinedTypeList[] parents)
            : this(parents, null)
        {
        }

        /// <summary>
        /// Double-checked lazy build; typeStrs is the field tested, so it is published last, after
        /// strTypes and proxyTypes. The maps are filled as locals and swapped in whole, so a reader
        /// never sees a half-filled map.
        /// </summary>
        private void CheckInitDefinedTypes()
        {
            if (typeStrs == null)
            {
                lock (lockObj)
                {
                    if (typeStrs == null)
                    {
                        Dictionary<Type, string> map1 = new Dictionary<Type, string>();
                        Dictionary<Type, Type> map2 = new Dictionary<Type, Type>();
                        Dictionary<string, Type> map3 = new Dictionary<string, Type>();
                        // Hashtable enumeration order is unspecified, so if two types share a
                        // written name, the one enumerated last wins in strTypes.
                        IDictionaryEnumerator enumerator = definedTable.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            Type type = enumerator.Key as Type;
                            // Throws if a registered type lacks the attribute, or names a RealType
                            // without implementing IJsonObjectProxy; the exception then surfaces
                            // from every lookup that needs the maps.
                            JsonSerializableAttribute attr = GetTypeAttribute(type, true);
                            // Example: a proxy P marked [JsonSerializable("Pt", typeof(Point))]
                            // gives typeStrs[Point] = "Pt", proxyTypes[Point] = P and
                            // strTypes["Pt"] = P, so a Point is written as "Pt" and read back
                            // through P.
                            Type test = attr.RealType == null ? type : attr.RealType;

                            // 序列化-> 获取写入字符串
                            map1[test] = GetDefinedString(true, type, attr);

                            // 反序列化 -> 获取类型，如果存在RealType，添加到RealType；
                            if (attr.RealType != null)
                            {
                                map2[attr.RealType] = type;
                            }

                            // 反序列化 -> 获取类型，添加到类型
                            map3[GetDefinedString(false, type, attr)] = type;
                        }

                        strTypes = map3;
                        proxyTypes = map2;
                        typeStrs = map1;
                    }
                }
            }
        }
        /// <summary>
        /// 该类型是否是预定义的类型（仅仅本级预定义，不考虑级联）
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static bool IsDefindedType(Type type)
        {
            // Checks the type's own attribute without throwing: a missing attribute, or a RealType
            // on a type that does not implement IJsonObjectProxy, gives false.
            return GetTypeAttribute(type, false) != null;
        }
        // 序列化 -> 写入用的字符串
        public string GetTypeString(Type type)
        {
            if (this.parents != null)
            {
                string str;
                foreach (IDefinedTypeList parent in parents)
                {
                    if ((str = parent.GetTypeString(type)) != null)
                    {
                        return str;
                    }
                }
            }

            Dictionary<Type, string> strs;
            // Reads the field into a local so a concurrent AddTypes clearing it cannot null the
            // map mid-lookup, and loops because the field may be cleared again between the rebuild
            // and the read.
            while ((strs = typeStrs) == null)
                this.CheckInitDefinedTypes();

            string retStr;
            return strs.TryGetValue(type, out retStr) ? retStr : null;
        }

        public Type GetProxyType(Type srcType)
        {
            if (this.parents != null)
            {
                Type retType;
                foreach (IDefinedTypeList parent in parents)
                {
                    if ((retType = parent.GetProxyType(srcType)) != null)
                    {
                        return retType;
                    }
                }
            }

            // Closed List<T> types need no registration: List<int> yields ListProxy<int>, before
            // the local maps are consulted.
            if (srcType.IsGenericType && srcType.GetGenericTypeDefinition() == FListType)
            {
                return FListProxyType.MakeGenericType(srcType.GetGenericArguments());
            }

            Dictionary<Type, Type> pTypes;
            while ((pTypes = proxyTypes) == null)
                this.CheckInitDefinedTypes();

            Type rltType;
            return pTypes.TryGetValue(srcType, out rltType) ? rltType : null;
        }
        // 反序列化 -> 获取类型
        public Type GetTypeFromString(Type defaultType, string typeString)
        {
            if (this.parents != null)
            {
                Type t;
                foreach (IDefinedTypeList parent in parents)
                {
                    if ((t = parent.GetTypeFromString(defaultType, typeString)) != null)
                    {
                        return t;
                    }
                }
            }

            // "List", the name ListProxy is written under, resolves to the expected type when that
            // is a closed List<T>, otherwise to List<object>; defaultType List<int> returns
            // List<int>, while null returns List<object>.
            if (typeString == "List")
            {
                if (defaultType != null && defaultType.IsGenericType && defaultType.GetGenericTypeDefinition() == FListType)
                {
                    return defaultType;
                }

                return typeof(List<object>);
            }

            Dictionary<string, Type> types;
            while ((types = strTypes) == null)
                this.CheckInitDefinedTypes();

            Type type;
            return types.TryGetValue(typeString, out type) ? type : null;
        }

        public IJsonObjectCreator GetObjectCreator(Type type)
        {
            IJsonObjectCreator objectCreator = null;
            if (this.parents != null)
            {
                foreach (IDefinedTypeList parent in parents)
                {
                    if ((objectCreator = parent.GetObjectCreator(type)) != null)
                    {
                        break;
                    }
                }
            }

            // Local creators are used only when no parent supplied one; typeCreators stays null
            // until the first AddObjectCreator call.
            if (objectCreator == null && typeCreators != null)
            {
                typeCreators.TryGetValue(type, out objectCreator);
            }
            return objectCreator;
        }

        public void AddTypes(params Type[] types)
        {
            if (types != null && types.Length > 0)
            {
                lock (lockObj)
                {
                    bool flag = false;
                    foreach (Type t in types)
                    {
                        if (!definedTable.ContainsKey(t))
                        {
                            definedTable.Add(t, null);
                            flag = true;
                        }
                    }
                    // Only a real addition drops the derived maps, so re-adding known types keeps
                    // the built maps.
                    if (flag)
                    {
                        typeStrs = null;
                        strTypes = null;
                        proxyTypes = null;
                    }
                }
            }
        }

        public void AddObjectCreator(Type type, IJsonObjectCreator creator)
        {
            if (typeCreators == null)
                typeCreators = new Dictionary<Type, IJsonObjectCreator>();

            // Dictionary.Add throws ArgumentException when a creator for the same type is already
            // registered.
            typeCreators.Add(type, creator);
        }

        public bool Contains(Type type)
        {
            return definedTable.Contains(type);
        }

        private static int CompareType(Type type1, Type type2)
        {
            return string.Compare(type1.ToString(), type2.ToString());
        }

        private static JsonSerializableAttribute GetTypeAttribute(Type type, bool throwError)
        {
            object[] attrs = type.GetCustomAttributes(typeof(JsonSerializableAttribute), false) as JsonSerializableAttribute[];
            if (attrs == null || attrs.Length == 0)
            {
                if (throwError)
                {
                    throw new Exception(string.Format("类型“{0}”未标识为JsonSerializableAttribute，不能添加为预设类型！", type.FullName));
                }
                return null;
            }
            else
            {
                JsonSerializableAttribute attr = attrs[0] as JsonSerializableAttribute;
                if (attr.RealType != null && !JsonInnerHelper.Extends(type, typeof(IJsonObjectProxy)))
                {
                    if (throwError)
                    {
                        throw new Exception(string.Format("作为代理的类型“{0}”必须实现IJsonSerializableObjectProxy接口！", type.FullName));
                    }
                    attr = null;
                }

                return attr;
            }
        }

        
        private string GetDefinedString(bool isReading, Type type, JsonSerializableAttribute typeAttr)
        {
            // Example: ListProxy<T>, named "List", gives "List"; a class Foo whose attribute has a
            // null or empty name gives its Type.Name, "Foo".
            return string.IsNullOrEmpty(typeAttr.Name) ? type.Name : typeAttr.Name;
        }

        /// <summary>
        /// Adapts a List&lt;T&gt; to IJsonObjectProxy by exposing its elements as one "items"
        /// object array.
        /// </summary>
        [JsonSerializable("List")]
        private class ListProxy<T> : IJsonObjectProxy
        {
            private List<T> list;

            object IJsonObjectProxy.Instance
            {
                get { return list; }
                // Anything that is not a List<T> of the same T becomes null through the as cast.
                set { list = value as List<T>; }
            }

            void IJsonObject.GetPropValues(IJsonObjectInfo info)
            {
                info.AddValue("items", list.ToArray());
            }

            Type IJsonObject.GetPropType(IJsonObjectInfo info, string name)
            {
                // Every property, "items" included, is declared as object[], so elements come back
                // untyped and are cast to T only in SetPropValues.
                return typeof(object[]);
            }

            void IJsonObject.SetPropValues(IJsonObjectInfo info)
            {
                object[] values = info.GetValue("items") as object[];
                if (list == null)
                    list = new List<T>();

                // Each element is cast to T, so a value of another type throws
                // InvalidCastException; elements are appended, keeping any already in an existing
                // list.
                for (int i = 0; i < values.Length; i++)
                {
                    list.Add((T)values[i]);
                }
            }
        }
    }

    
}
