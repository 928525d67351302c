/*
 * Adapts an IList and a plain Array to the IJsonArray contract used by the serializer.
 * GetElementType reports the element type, GetElementValues copies the elements out into
 * info.Values, and SetElementValues writes info.Values back in. The list proxy finds its element
 * type by reflecting over the list's ICollection<T> interface. It caches the answer per runtime
 * type in a static dictionary that all threads share under a reader/writer lock. Both proxies need
 * Instance to be set before the element methods run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// List集合的数组序列化代理
    /// </summary>
    public class JsonListProxy : IJsonArrayProxy, IJsonArray
    {
        private IList instance;
        private Type elementType;

        public JsonListProxy() { }
        public JsonListProxy(IList instance) { this.instance = instance; }

        /// <summary>
        /// 要序列化的列表对象
        /// </summary>
        public object Instance
        {
            get { return instance; }
            set { instance = value as IList; }
        }

        #region Generic Collection
        /// <summary>
        /// Stored in the cache when a type implements no ICollection&lt;T&gt;, and mapped back to
        /// null by GetElementType.
        /// </summary>
        private static readonly Type GenericCollectionType = typeof(ICollection<>).GetGenericTypeDefinition();
        // 为集合类型缓存的元素类型
        private static readonly Dictionary<Type, Type> collectionElementTypes = new Dictionary<Type, Type>();
        private static readonly ReaderWriterLock collectionElementTypesLock = new ReaderWriterLock();

        /// <summary>
        /// 获取集合类的元素类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Type GetCollectionElementType(Type type)
        {
            // The cache is read under the read lock first. On a miss the interfaces are scanned
            // outside any lock, so two threads may compute the same answer at once.
            Type elementType;
            // 从缓存中找元素类型，防止重复计算
            collectionElementTypesLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                collectionElementTypes.TryGetValue(type, out elementType);
            }
            finally
            {
                collectionElementTypesLock.ReleaseReaderLock();
            }
            if (elementType == null)
            {
                Type foundType = GenericCollectionType;
                // 遍历type实现的接口中的泛型集合类（SortedSet<T>/Stack<T>/Queue<T>是泛型集合类型）
                foreach (Type inter in type.GetInterfaces())
                {
                    if (inter.IsGenericType && inter.GetGenericTypeDefinition() == GenericCollectionType)
                    {
                        // For List<int> this yields typeof(int). For ArrayList no interface
                        // matches, and the sentinel is what gets cached.
                        foundType = inter.GetGenericArguments()[0];
                        break;
                    }
                }
                // 添加到缓存
                collectionElementTypesLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    // Rechecked under the write lock, so that when threads race on a first lookup
                    // the value stored first wins and every caller returns that same one.
                    if (!collectionElementTypes.TryGetValue(type, out elementType))
                        collectionElementTypes[type] = elementType = foundType;
                }
                finally
                {
                    collectionElementTypesLock.ReleaseWriterLock();
                }
            }
            return elementType;
        }
        #endregion

        public Type GetElementType(IJsonArrayInfo info, int index)
        {
            if (this.elementType == null)
            {
                this.elementType = GetCollectionElementType(this.instance.GetType());
            }
            // The element type is computed once per proxy and then reused. The sentinel becomes
            // null, so non-generic lists report no element type.
            return GenericCollectionType == this.elementType ? null : this.elementType;
        }

        public void GetElementValues(IJsonArrayInfo info)
        {
            int size = instance.Count;
            object[] values = new object[size];

            for (int i = 0; i < size; ++i)
            {
                values[i] = instance[i];
            }

            info.Values = values;
        }

        public void SetElementValues(IJsonArrayInfo info)
        {
            if (info.Values != null)
            {
                foreach (object value in info.Values)
                {
                    // Values are appended to whatever the list already holds, since nothing is
                    // cleared first. A null Values array leaves the list unchanged.
                    this.instance.Add(value);
                }
            }
        }
    }

    /// <summary>
    /// 集合的序列化接口的默认实现
    /// </summary>
    public class JsonArrayProxy : IJsonArrayProxy, IJsonArray
    {
        private Array instance;

        public JsonArrayProxy(Array instance)
        {
            this.instance = instance;
        }

        public virtual object Instance
        {
            get { return instance; }
            set { this.instance = value as Array; }
        }

        public virtual void GetElementValues(IJsonArrayInfo info)
        {
            if (this.instance.GetType().GetElementType().IsClass)
            {
                // For reference-type elements the array is handed over as object[] through array
                // covariance, so info.Values is the same array and not a copy. Value-type arrays
                // such as int[] cannot be cast this way, so they are boxed element by element.
                info.Values = (object[])instance;
            }
            else
            {
                object[] elements = new object[instance.Length];
                for (int i = 0; i < instance.Length; ++i)
                {
                    elements[i] = instance.GetValue(i);
                }
                info.Values = elements;
            }
        }

        public virtual Type GetElementType(IJsonArrayInfo info, int index)
        {
            return this.instance == null ? null : this.instance.GetType().GetElementType();
        }

        public virtual void SetElementValues(IJsonArrayInfo info)
        {
            object[] values = info.Values;

            if (this.instance == null)
            {
                this.instance = values;
                return;
            }

            // When the lengths differ, a new array of the same element type is allocated, and
            // Instance then refers to a different array than the one first given. Example: an
            // int[3] receiving 5 values becomes a new int[5]. With no existing array, the object[]
            // from info is taken as the instance as it is.
            if (this.instance.Length != values.Length)
            {
                this.instance = Array.CreateInstance(this.instance.GetType().GetElementType(), values.Length);
            }
            for (int i = 0; i < values.Length; ++i)
            {
                this.instance.SetValue(values[i], i);
            }
        }
    }
}
