/*
 * Adapters let the serializer read and fill existing .NET objects through the proxy interfaces,
 * and creators supply element creators during deserialization. JsonObjectProxy hands all property
 * work to the IJsonObjectInfo it is given, passing the wrapped instance. JsonListProxy and
 * JsonArrayProxy copy elements out into info.Values when writing and copy info.Values back in when
 * reading. The list proxy also derives the element type from the list's ICollection<T> interface
 * and caches it in a static, lock-guarded dictionary shared by all instances. JsonArrayCreator
 * gives a type and creator per position, while JsonSingleArrayCreator gives one creator for every
 * position.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Collections;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>对象的内部封装代理
    /// </summary>
    class JsonObjectProxy : IJsonObjectProxy
    {
        /// <summary>
        /// Leaves Instance null; it must be set before the Get/Set methods run, since they pass it
        /// on or call GetType on it.
        /// </summary>
        public JsonObjectProxy() { }

        public JsonObjectProxy(object instance)
        {
            this.Instance = instance;
        }

        public object Instance
        {
            get;
            set;
        }

        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            // The property type is looked up on the runtime type of the wrapped instance, not on
            // any declared type.
            return info.GetPropType(this.Instance.GetType(), name);
        }

        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(this.Instance);
        }

        public void SetPropValues(IJsonObjectInfo info)
        {
            info.SetProperties(this.Instance);
        }
    }

    /// <summary>IList的内部代理
    /// </summary>
    class JsonListProxy : IJsonArrayProxy
    {
        /// <summary>通用的集合类型
        /// </summary>
        static readonly Type GenericCollectionType = typeof(ICollection<object>).GetGenericTypeDefinition();
        /// <summary>类型的转换缓存
        /// </summary>
        static readonly Dictionary<Type, Type> collectionElementTypes = new Dictionary<Type, Type>();
        /// <summary>
        /// 类型转换缓存的锁
        /// </summary>
        static readonly ReaderWriterLock collectionElementTypesLock = new ReaderWriterLock();

        /// <summary>
        /// Leaves the list null; Instance must be set before the element methods, which all read
        /// this.instance.
        /// </summary>
        public JsonListProxy() { }
        public JsonListProxy(IList instance) { this.instance = instance; }

        private IList instance;
        /// <summary>
        /// 实例
        /// </summary>
        public object Instance
        {
            get { return this.instance; }
            // A value that is not an IList is stored as null, so the element methods then throw
            // NullReferenceException.
            set { this.instance = value as IList; }
        }
        
        /// <summary>
        /// 实例缓存
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        static Type GetCollectionElementType(Type type)
        {
            // A timeout of -1 waits without limit. Reader locks are shared, so concurrent lookups
            // of already cached types do not block each other.
            collectionElementTypesLock.AcquireReaderLock(-1);

            Type result;
            try
            {
                collectionElementTypes.TryGetValue(type, out result);
            }
            finally
            {
                collectionElementTypesLock.ReleaseReaderLock();
            }

            // On a miss, the interfaces are scanned outside any lock, so two threads may both
            // compute the type. The re-check under the writer lock keeps whichever value was
            // stored first.
            if (result == null)
            {
                // The open ICollection<> definition stands for "no ICollection<T> found", as for
                // ArrayList. It is cached like any other answer, so the scan is not repeated, and
                // GetElementType turns it into null.
                Type et = GenericCollectionType;
                Type[] ts = type.GetInterfaces();
                foreach (Type t in ts)
                {
                    if (t.IsGenericType && t.GetGenericTypeDefinition() == GenericCollectionType)
                    {

                        // For example, List<int> implements ICollection<int>, which yields int.
                        et = t.GetGenericArguments()[0];
                        break;
                    }
                }

                collectionElementTypesLock.AcquireWriterLock(-1);
                try
                {
                    // Another thread may have stored the type since the read lock was released;
                    // the stored value wins.
                    if (!collectionElementTypes.TryGetValue(type, out result))
                    {
                        collectionElementTypes[type] = result = et;
                    }
                }
                finally
                {
                    collectionElementTypesLock.ReleaseWriterLock();
                }
            }

            return result;
        }
        /// <summary>
        /// 获取元素的类型
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Type GetElementType(IJsonArrayInfo info, int index)
        {
            // The type is resolved once per proxy; the index is ignored, so every position reports
            // the same type.
            if (this.elementType == null)
            {
                this.elementType = GetCollectionElementType(this.instance.GetType());
            }
            // null tells the caller that no element type is known.
            return this.elementType == GenericCollectionType ? null : this.elementType;
        }
        /// <summary>
        /// 获取元素的值
        /// </summary>
        /// <param name="info"></param>
        public void GetElementValues(IJsonArrayInfo info)
        {
            // Elements are copied into a fresh object[], so info.Values does not alias the list;
            // value-type elements arrive boxed.
            int length = this.instance.Count;
            object[] values = new object[length];
            for (int i = 0; i < length; i++)
            {
                values[i] = this.instance[i];
            }
            info.Values = values;
        }
        /// <summary>
        /// 设置元素的值
        /// </summary>
        /// <param name="info"></param>
        public void SetElementValues(IJsonArrayInfo info)
        {
            // Values are appended, so items already in the list are kept and the list grows; a
            // null Values adds nothing.
            if (info.Values != null)
            {
                foreach (object v in info.Values)
                {
                    this.instance.Add(v);
                }
            }
        }

        /// <summary>
        /// Null until the first GetElementType call; afterwards it may hold the open
        /// ICollection&lt;&gt; marker.
        /// </summary>
        private Type elementType;
    }
    /// <summary>集合类型的内部代理
    /// </summary>
    class JsonArrayProxy : IJsonArrayProxy
    {
        /// <summary>
        /// The array may be null here; SetElementValues then adopts the incoming values as the
        /// instance.
        /// </summary>
        public JsonArrayProxy(Array instance) { this.instance = instance; }

        #region IJsonObjectProxy Members
        private Array instance;
        /// <summary>
        /// 实例
        /// </summary>
        public virtual object Instance
        {
            get { return this.instance; }
            set
            {
                this.instance = value as Array;
            }
        }

        /// <summary>
        /// 获取元素的值
        /// </summary>
        /// <param name="info"></param>
        public virtual void GetElementValues(IJsonArrayInfo info)
        {
            Type elementType = this.instance.GetType().GetElementType();
            // An array with a reference-type element type, such as string[], is cast straight to
            // object[] through array covariance, so info.Values is that same array, not a copy.
            // Value-type arrays such as int[] cannot be cast that way, so each element is boxed
            // into a new array.
            if (elementType.IsClass)
            {
                info.Values = (object[])this.instance;
            }
            else
            {
                object[] values = new object[this.instance.Length];
                for (int i = 0; i < this.instance.Length; i++)
                {
                    values[i] = (this.instance.GetValue(i));
                }
                info.Values = values;
            }
        }
        /// <summary>
        /// 获取元素的类型
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual Type GetElementType(IJsonArrayInfo info, int index)
        {
            // The array's element type is given for every index, or null while no array is set.
            return this.instance == null ? null : this.instance.GetType().GetElementType();
        }
        /// <summary>
        /// 设置元素的值
        /// </summary>
        /// <param name="info"></param>
        public virtual void SetElementValues(IJsonArrayInfo info)
        {
            object[] values = info.Values;
            // With no array yet, the incoming object[] itself becomes the instance.
            if (this.instance == null)
                this.instance = values;
            else
            {
                // When lengths differ, a new array of the same element type replaces the instance
                // and the old array is left untouched. When they match, elements are overwritten
                // in place, and each value must be storable in the element type or SetValue
                // throws.
                if (this.instance.Length != values.Length)
                    this.instance = Array.CreateInstance(this.instance.GetType().GetElementType(), values.Length);

                for (int i = 0; i < values.Length; i++)
                {
                    this.instance.SetValue(values[i], i);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// json数组创建者
    /// </summary>
    class JsonArrayCreator : IJsonObjectCreator
    {
        /// <summary>
        /// Either array may be null; GetElementCreator checks both before indexing.
        /// </summary>
        public JsonArrayCreator(Type[] elemTypes, IJsonObjectCreator[] elemCreators)
        {
            this.elemTypes = elemTypes;
            this.elemCreators = elemCreators;
        }

        private Type[] elemTypes;
        private IJsonObjectCreator[] elemCreators;

        #region IJsonObjectCreator Members
        /// <summary>
        /// 创建对
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public object CreateObject(Type objectType)
        {
            // Only element lookups carry information in this creator: object and array creation
            // return null, and property lookups leave their ref arguments unchanged.
            return null;
        }

        /// <summary>
        /// 取得属性的类型和创建这
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="propCreator"></param>
        /// <param name="propType"></param>
        public void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType)
        {

        }
        /// <summary>
        /// 创建一个数组
        /// </summary>
        /// <param name="arrayType"></param>
        /// <returns></returns>
        public IJsonArray CreateArray(Type arrayType)
        {
            return null;
        }
        /// <summary>
        /// 取得数组成员的类型和创建者
        /// </summary>
        /// <param name="index"></param>
        /// <param name="elemCreator"></param>
        /// <param name="elemType"></param>
        public void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType)
        {
            // The two arrays are checked on their own and may differ in length. A null array or an
            // out-of-range index leaves the caller's ref value as it was; for example, with two
            // types, index 2 keeps the caller's type.
            if (this.elemCreators != null && index >= 0 && index < this.elemCreators.Length)
                elemCreator = this.elemCreators[index];

            if (this.elemTypes != null && index >= 0 && index < this.elemTypes.Length)
                elemType = this.elemTypes[index];
        }
        #endregion
    }
    /// <summary>单个成员的数组创建者
    /// </summary>
    class JsonSingleArrayCreator : IJsonObjectCreator
    {
        /// <summary>
        /// Supplies the same creator for every index and never changes the element type.
        /// </summary>
        public JsonSingleArrayCreator(IJsonObjectCreator elemCreator)
        {
            this.elemCreator = elemCreator;
        }

        private IJsonObjectCreator elemCreator;

        #region IJsonObjectCreator Members
        /// <summary>
        /// 创建对
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public object CreateObject(Type objectType)
        {
            return null;
        }

        /// <summary>
        /// 取得属性的类型和创建这
        /// </summary>
        /// <param name="propName"></param>
        /// <param name="propCreator"></param>
        /// <param name="propType"></param>
        public void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType)
        {

        }
        /// <summary>
        /// 创建一个数组
        /// </summary>
        /// <param name="arrayType"></param>
        /// <returns></returns>
        public IJsonArray CreateArray(Type arrayType)
        {
            return null;
        }
        /// <summary>
        /// 取得数组成员的类型和创建者
        /// </summary>
        /// <param name="index"></param>
        /// <param name="elemCreator"></param>
        /// <param name="elemType"></param>
        public void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType)
        {
            // The index is ignored; elemType keeps whatever the caller passed in.
            elemCreator = this.elemCreator;
        }
        #endregion
    }
}
