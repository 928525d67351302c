/*
 * Keeps a process-wide registry that maps a requested type plus a string key to a factory delegate
 * or a singleton instance, and hands out instances on request. Registration methods wrap the
 * delegate or instance in an ObjectItem and store it under an ObjectTypeKey built from the type's
 * full name and the key. Lookups rebuild the same key, follow at most one redirect from the
 * key-to-key table, then ask the stored item for an instance. Both tables share one lock, while
 * factory delegates run outside it. GetCreateInstanceMethod emits IL so that a type can be
 * registered by its parameterless constructor alone.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace PeltaLin.Core
{
    public class InstanceFactory
    {

        /// <summary>
        /// Parameter list of the emitted creation method; it is empty because the emitted IL pushes
        /// no arguments before newobj.
        /// </summary>
        static readonly System.Type[] ConstructorParameterTypes = Type.EmptyTypes;

        /// <summary>
        /// Backs Current and the static GetObject; ObjectTypeKey.Map always registers its redirects
        /// here, whichever factory produced the key.
        /// </summary>
        private static readonly InstanceFactory current = new InstanceFactory();

        public static InstanceFactory Current
        {
            get
            {
                return current;
            }
        }


        /// <summary>
        /// Registered items by type and key; Relpace mode overwrites an entry, while IfNotExit
        /// keeps the first one.
        /// </summary>
        private readonly Dictionary<ObjectTypeKey, ObjectItem> objects = new Dictionary<ObjectTypeKey, ObjectItem>();

        ///<Summary>
        /// 试图Key到Key的影射
        ///</Summary>
        private readonly Dictionary<ObjectTypeKey, ObjectTypeKey> key2keys = new Dictionary<ObjectTypeKey, ObjectTypeKey>();

        /// <summary>
        /// One lock for both objects and key2keys; every read and write of either dictionary
        /// happens inside it.
        /// </summary>
        private object asyncState = new object();



        /// <summary>
        /// 简
        /// </summary>
        /// <typeparam name="TBase">基类型</typeparam>
        /// <typeparam name="TObject">具体类型</typeparam>
        /// <param name="key">key</param>
        /// <param name="useSingleton">是否使用单例</param>
        public void Map<TBase, TObject>(string key = null, bool useSingleton = false)
            where TObject : TBase //可以实例化。
        {
            Type type = typeof(TObject);
            // Every call emits a new dynamic method, so TObject needs a public parameterless
            // constructor; the item is keyed by TBase, not TObject, so lookups must ask for TBase.
            MapDelegate(GetCreateInstanceMethod<TBase>(type), key, useSingleton);
        }

        /// <summary> 
        /// 获取 创建对象实例的方法
        /// </summary>
        public Func<T> GetCreateInstanceMethod<T>(Type type, ConstructorInfo constructor, Type[] constructorParameterTypes)
        {
            // Each method gets a unique name from a new Guid; its return type is the concrete
            // type, and skipVisibility true lets the IL reach members that normal access checks
            // would block.
            DynamicMethod method = new DynamicMethod(
                Guid.NewGuid().ToString("N"),
                type,
                constructorParameterTypes,
                true
                );
            ILGenerator il = method.GetILGenerator();
            // No arguments are pushed, so only a constructor without parameters fits; a null
            // constructor, as GetConstructor returns for a type lacking a public parameterless
            // one, makes this Emit throw ArgumentNullException.
            il.Emit(OpCodes.Newobj, constructor);
            // A value type returned as System.Object has to be boxed before ret; for any other
            // declared return type no box is emitted.
            if (type.FullName == "System.Object" && constructor.ReflectedType.IsValueType) il.Emit(OpCodes.Box, constructor.ReflectedType);
            il.Emit(OpCodes.Ret);
            // Binds the parameterless method to Func<T>; binding fails when the emitted return
            // type cannot be used as T.
            Func<T> callback = (Func<T>)method.CreateDelegate(typeof(Func<T>));
            return callback;
        }


        /// <summary> 获取 创建对象实例的方法 
        /// </summary>
        public Func<T> GetCreateInstanceMethod<T>(Type type)
        {
            // GetConstructor with an empty type array finds only a public instance constructor
            // taking no arguments, otherwise null.
            ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
            return GetCreateInstanceMethod<T>(type, constructor, ConstructorParameterTypes);
        }



        /// <summary>
        /// 将指定的fromKey映射到足够key
        /// </summary>
        /// <param name="formFullKey">被用户映射的KEY</param>
        /// <param name="toFullKey">映射的目标的KEY</param>
        /// <param name="mapMode">映射模式 用于检查传入Key是否已存在的模式</param>
        public void MapKeyToKey(string formFullKey, string toFullKey, AddMapMode mapMode = AddMapMode.Relpace)
        {
            if (String.IsNullOrEmpty(formFullKey))
            {
                throw new ArgumentNullException("formFullKey");
            }
            if (String.IsNullOrEmpty(toFullKey))
            {
                throw new ArgumentNullException("toFullKey");
            }

            // IndexOf <= 0 rejects text with no dash and text starting with one, so "My.Type-x"
            // passes while "x" and "-x" throw ArgumentException; the type part is everything
            // before the first dash.
            if (formFullKey.IndexOf("-") <= 0)
            {
                throw new ArgumentException("formFullKey");
            }

            if (toFullKey.IndexOf("-") <= 0)
            {
                throw new ArgumentException("toFullKey");
            }

            ObjectTypeKey formKey = new ObjectTypeKey(formFullKey);
            ObjectTypeKey toKey = new ObjectTypeKey(toFullKey);


            MapKeyToKey(formKey, toKey, mapMode);
        }


        /// <summary>
        /// 将指定的fromKey映射到足够key
        /// </summary>    
        /// <param name="formKey">被映射对象的KEY</param>
        /// <param name="toKey">被映射到KEY</param>
        /// <param name="mapMode">映射模式 用于检查传入Key是否已存在的模式</param>
        public void MapKeyToKey<TFrom, TTo>(string formKey, string toKey, AddMapMode mapMode = AddMapMode.Relpace)
        {
            // Type names come from FullName, the same source AddObjectItem and GetInstance use, so
            // these keys line up with registered entries.
            ObjectTypeKey formKeyObj = new ObjectTypeKey(formKey, typeof(TFrom).FullName);
            ObjectTypeKey toKeyObj = new ObjectTypeKey(toKey, typeof(TTo).FullName);
            MapKeyToKey(formKeyObj, toKeyObj, mapMode);
        }


        /// <summary>
        /// 将指定的fromKey映射到足够key
        /// </summary>
        /// <param name="formKey">被用户映射的KEY</param>
        /// <param name="toKey">映射的目标的KEY</param>
        /// <param name="mapMode">映射模式 用于检查传入Key是否已存在的模式</param>
        public void MapKeyToKey(ObjectTypeKey formKey, ObjectTypeKey toKey, AddMapMode mapMode = AddMapMode.Relpace)
        {
            lock (asyncState)
            {
                // IfNotExit keeps an earlier redirect for the same source key; the other mode
                // overwrites it. No check is made that the target key is registered.
                if (mapMode == AddMapMode.IfNotExit)
                {
                    if (!key2keys.ContainsKey(formKey)) key2keys[formKey] = toKey;
                }
                else
                {
                    key2keys[formKey] = toKey;
                }
            }
        }

        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        /// <returns>构造的映射键值</returns>
        public ObjectTypeKey MapDelegateWithKey<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            // The delegate is stored as a plain Delegate; whether it fits a request is decided
            // only at lookup, in ObjectItem.GetInstance. A null key and an empty key address the
            // same entry.
            return this.AddObjectItem<TBase>(new ObjectItem(@delegate, useSingleton, key), AddMapMode.Relpace);
        }

        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public void MapDelegate<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            MapDelegateWithKey<TBase>(@delegate, key, useSingleton);
        }


        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂,如果 Key 已经存在则舍弃当前映射
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public ObjectTypeKey MapDelegateIfNotExitWithKey<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            return this.AddObjectItem<TBase>(new ObjectItem(@delegate, useSingleton, key), AddMapMode.IfNotExit);
        }


        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂,如果类型存在对象产生者 则替换
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public ObjectTypeKey MapDelegateIfExitReplaceWithKey<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            // Same Relpace behaviour as MapDelegateWithKey.
            return this.AddObjectItem<TBase>(new ObjectItem(@delegate, useSingleton, key), AddMapMode.Relpace);
        }

        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂,如果 Key 已经存在则舍弃当前映射
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public void MapDelegateIfNotExit<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            this.MapDelegateIfNotExitWithKey<TBase>(@delegate, key, useSingleton);
        }


        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂,如果类型存在对象产生者 则替换
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public void MapDelegateIfExitReplace<TBase>(Func<TBase> @delegate, string key = null, bool useSingleton = false)
        {
            this.MapDelegateIfExitReplaceWithKey<TBase>(@delegate, key, useSingleton);
        }




        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        /// <returns>构造的键值对象</returns>
        public ObjectTypeKey MapSingletonWithKey<TBase>(Func<TBase> @delegate, string key)
        {
            // Factory singleton: the delegate runs on the first lookup and its result is cached in
            // the item after that.
            return this.AddObjectItem<TBase>(new ObjectItem(@delegate, true, key), AddMapMode.Relpace);
        }

        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>      
        /// <param name="delegate">对象产生工厂</param>
        /// <returns>构造的键值对象</returns>
        public ObjectTypeKey MapSingletonWithKey<TBase>(Func<TBase> @delegate)
        {
            // A null key here builds the same ObjectTypeKey as an empty key elsewhere.
            return this.AddObjectItem<TBase>(new ObjectItem(@delegate, true, null), AddMapMode.Relpace);
        }


        /// <summary>
        /// 为指定接口的类型映射一个单例对象
        /// </summary>
        /// <param name="instance">单例对象</param>
        /// <param name="key">对象在映射关系中的 key</param>
        /// <returns>构造的键值对象</returns>
        public ObjectTypeKey MapSingletonWithKey<TBase>(TBase instance, string key)
        {
            // The instance is stored as is; a null instance gives an item that never produces a
            // value, so lookups return the fallback or throw.
            return this.AddObjectItem<TBase>(new ObjectItem(instance, key), AddMapMode.Relpace);
        }

        public ObjectTypeKey MapSingletonWithKey<TBase>(TBase instance)
        {
            return this.AddObjectItem<TBase>(new ObjectItem(instance, null), AddMapMode.Relpace);
        }


        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>  
        /// <param name="delegate">对象产生工厂</param>
        public void MapSingleton<TBase>(Func<TBase> @delegate)
        {
            this.MapSingletonWithKey<TBase>(@delegate, null);
        }

        /// <summary>
        /// 为指定接口的类型映射一个对象产生工厂
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">对象在映射关系中的 key 如果传入 null 或者没有传入 那么采用默认 String.Empty 作为 Key ,获取对象实例时 使用相同的 KEY 可以获的映射的实例 </param>
        /// <param name="delegate">对象产生工厂</param>
        public void MapSingleton<TBase>(Func<TBase> @delegate, string key)
        {
            this.MapSingletonWithKey<TBase>(@delegate, key);
        }


        /// <summary>
        /// 构造key->value的映射
        /// </summary>
        /// <param name="instance">单例对象</param>
        public void MapSingleton<TBase>(TBase instance)
        {
            this.MapSingletonWithKey<TBase>(instance, null);
        }

        /// <summary>
        /// 构造key->value的映射
        /// </summary>
        /// <param name="instance">单例对象</param>
        /// <param name="key">对象在映射关系中的 key</param>
        public void MapSingleton<TBase>(TBase instance, string key)
        {
            this.MapSingletonWithKey<TBase>(instance, key);
        }

        /// <summary>  
        /// 为容器为指定类型添加一个对象映射
        /// </summary>
        /// <typeparam name="TBase">映射的接口</typeparam>
        /// <param name="objectItem">对象映射</param>
        /// <param name="mapMode">映射模式 用于检查传入Key是否已存在的模式</param>
        private ObjectTypeKey AddObjectItem<TBase>(ObjectItem objectItem, AddMapMode mapMode = AddMapMode.Relpace)
        {
            // The item already turned a null key into an empty string, so for the default key the
            // text is the type name followed by "_". The key is returned even when IfNotExit left
            // an older item in place.
            ObjectTypeKey keyObj = new ObjectTypeKey(objectItem.Key, typeof(TBase).FullName);
            lock (asyncState)
            {
                if (mapMode == AddMapMode.IfNotExit)
                {
                    if (!objects.ContainsKey(keyObj)) objects[keyObj] = objectItem;
                }
                else
                {
                    objects[keyObj] = objectItem;
                }
            }
            return keyObj;
        }


        /// <summary>
        /// 按照指定key 交对象映射从映射中移除
        /// </summary>
        /// <typeparam name="TBase">对象容器映射</typeparam>
        public void RemoveMap<TBase>(string key)
        {
            lock (asyncState)
            {
                ObjectTypeKey typekey = new ObjectTypeKey(key, typeof(TBase).FullName);
                // Only the item entry is removed; redirects in key2keys that point to it stay, and
                // lookups through them then find nothing.
                objects.Remove(typekey);
            }
        }

        /// <summary>
        /// 获取指定接口的一个实例
        /// </summary>
        /// <typeparam name="TBase">接口类型</typeparam>
        /// <param name="key">当初注册时的Key</param>
        /// <returns>指定的一个实例</returns>
        public TBase GetInstance<TBase>(string key = null, bool useDefualt = false, TBase defualtValue = default(TBase))
        {
            // Built outside the lock because it touches no shared state.
            ObjectTypeKey keyObj = new ObjectTypeKey(key, typeof(TBase).FullName);
            ObjectItem map;
            lock (asyncState)
            {
                ObjectTypeKey fromKey;
                // Only one redirect is followed: if A maps to B and B maps to C, a request for A
                // reads B's entry.
                if (key2keys.TryGetValue(keyObj, out fromKey))
                {
                    keyObj = fromKey;//使用映射目的KEY
                }
                objects.TryGetValue(keyObj, out map);
            }
            // With useDefualt the caller's defualtValue is returned; otherwise
            // ArgumentOutOfRangeException is thrown.
            if (map == null)
            {
                if (useDefualt)
                    return defualtValue;
                else
                    throw new ArgumentOutOfRangeException("未找到指定的对象映射，并且传入类型为抽象类或者接口！");
            }
            // The lock has already been released, so factory delegates run without holding it and
            // may call back into this factory.
            var bValue = map.GetInstance<TBase>();
            // Null covers a delegate that is not a Func<TBase>, a cached instance that is not a
            // TBase, and a factory that returned null, all handled like a missing entry; for a
            // value-type TBase the result is never null, so this branch is skipped.
            if (bValue == null)
            {
                if (useDefualt)
                    return defualtValue;
                else
                    throw new ArgumentOutOfRangeException("类型映射错误，指定的目标类型非接收类型的实例！");
            }
            else
                return bValue;
        }



        public IEnumerable<TBase> GetInstances<TBase>()
        {
            List<TBase> mapList = new List<TBase>();
            // The key "FullKey" makes this probe a wildcard that matches every key whose type name
            // is TBase's full name.
            ObjectTypeKey keyObj = new ObjectTypeKey("FullKey", typeof(TBase).FullName);
            IEnumerable<ObjectItem> maps;
            lock (asyncState)
            {
                // A linear scan is used because the probe's hash differs from the entries' hashes;
                // the probe has to be the argument, since Equals looks at the argument's Key for
                // the wildcard. Matches are copied inside the lock, and redirects are not
                // consulted.
                maps = objects.Where(o => o.Key.Equals(keyObj)).Select(o => o.Value).ToList();
            }
            foreach (var map in maps)
            {
                // Items that yield null for TBase are skipped instead of throwing, so the result
                // may be empty.
                var obj = map.GetInstance<TBase>();
                if (obj == null) continue;
                mapList.Add(obj);
            }
            return mapList;
        }

        /// <summary>
        /// Static shortcut on Current; with useDefualt the fallback is default(TBase).
        /// </summary>
        public static TBase GetObject<TBase>(string key = null, bool useDefualt = false)
        {
            return Current.GetInstance<TBase>(key, useDefualt, default(TBase));
        }



        /// <summary>
        /// Holds either a ready instance or a factory delegate for one key. UseSingleton chooses
        /// between caching the first result and calling the factory every time; asyncState is a
        /// per-item lock, so creating one singleton does not hold the factory-wide lock.
        /// </summary>
        private sealed class ObjectItem
        {
            private readonly object asyncState = new object();

            /// <summary>
            /// Instance form: always a singleton, with no delegate to fall back on.
            /// </summary>
            internal ObjectItem(object instance, string key)
            {
                this.Instance = instance;
                this.UseSingleton = true;
                // A null key becomes empty so that the item and its ObjectTypeKey agree.
                this.Key = key ?? String.Empty;
            }

            internal ObjectItem(Delegate @delegate, bool useSingleton, string key)
            {
                this.UseSingleton = useSingleton;
                this.Delegate = @delegate;
                this.Key = key ?? String.Empty;
            }

            public string Key
            {
                get;
                private set;
            }

            internal Delegate Delegate
            {
                get;
                private set;
            }

            internal object Instance
            {
                get;
                private set;
            }

            internal bool UseSingleton
            {
                get;
                private set;
            }


            public TBase GetSingleton<TBase>()
            {
                // A non-singleton item returns default here; GetInstance calls this only for
                // singletons.
                if (!this.UseSingleton)
                    return default(TBase);
                if (this.Instance == null)
                {
                    // The is test also accepts a Func of a derived reference type through delegate
                    // covariance; for example a Func<string> answers when TBase is object.
                    if (this.Delegate == null || !(this.Delegate is Func<TBase>))
                        return default(TBase);
                    // Double-checked: Instance is read again under the item lock, so concurrent
                    // first calls run the factory once.
                    lock (this.asyncState)
                    {
                        if (this.Instance != null)
                            return (TBase)this.Instance;
                        var @delegate = (Func<TBase>)this.Delegate;
                        // If the factory returns null, Instance stays null and the next call runs
                        // the factory again.
                        this.Instance = @delegate();
                    }
                }
                // Guards the cast, for example when the item was registered for one type and
                // reached through a redirect from another.
                if (!(this.Instance is TBase))
                    return default(TBase);
                return (TBase)this.Instance;
            }
            public TBase GetInstance<TBase>()
            {
                if (this.UseSingleton)
                {
                    return this.GetSingleton<TBase>();
                }
                // Transient items run the delegate on every call, outside any lock, so each call
                // may return a new object.
                if (this.Delegate == null || !(this.Delegate is Func<TBase>))
                    return default(TBase);
              
                var @delegate = (Func<TBase>)this.Delegate;
                return @delegate();
            }



            public bool IsMatch<TBase>(string key)
            {
                key = key ?? String.Empty;
                if (this.UseSingleton && this.Instance != null)
                    return this.Instance is TBase && this.Key == key;
                if (this.Delegate == null)
                    return false;
                return this.Delegate is Func<TBase> && this.Key == key;
            }
        }




        /// <summary>
        /// Identity of a registration: type full name plus key, compared through their joined text,
        /// which is cached with its hash at construction. Equals also treats a key whose Key is
        /// FULLKEY as matching every key with the same type name, but the hash does not follow that
        /// rule, so the match shows up only in linear scans, not in dictionary lookups.
        /// </summary>
        public struct ObjectTypeKey
        {

            public const string FULLKEY = "FullKey";

            private int hashCode;

            private string fullKey;


            public ObjectTypeKey(string key, string typeFullName)
            {
                this.Key = key ?? String.Empty;
                this.TypeFullName = typeFullName;
                // Joins the raw key, and a null key reads as empty, so (null, "T") and ("", "T")
                // give the same text "T_" and the same hash.
                fullKey = typeFullName + "_" + key;
                hashCode = fullKey.GetHashCode();
            }

            /// <summary>
            /// Splits "Type-key" at the first dash. "T-" gives an empty Key and the text "T_",
            /// equal to a key built from (null, "T"); with no dash or a leading dash, both parts
            /// are empty and the text is "_". A null argument throws at IndexOf.
            /// </summary>
            public ObjectTypeKey(string fullKey)
            {
                int index = fullKey.IndexOf("-");
                if (index > 0)
                {
                    this.TypeFullName = fullKey.Substring(0, index);
                    if (index + 1 < fullKey.Length)
                    {
                        this.Key = fullKey.Substring(index + 1);
                    }
                    else
                    {
                        this.Key = String.Empty;
                    }
                }
                else
                {
                    this.TypeFullName = String.Empty;
                    this.Key = String.Empty;
                }
                // The text is rebuilt with "_", so a parsed "T-k" equals a key built from
                // ("k", "T"), whose text is "T_k".
                this.fullKey = index > 0 ? fullKey.Substring(0, index) + "_" + fullKey.Substring(index + 1) : "_";
                hashCode = this.fullKey.GetHashCode();
            }

            public string Key
            {
                get;
                private set;
            }

            public string TypeFullName
            {
                get;
                private set;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is ObjectTypeKey))
                {
                    return false;
                }
                ObjectTypeKey objKey = (ObjectTypeKey)obj;
                // Equal text means equal keys; this is the case dictionary lookups rely on, and it
                // agrees with GetHashCode.
                if (objKey.fullKey == fullKey)
                {
                    return true;
                }
                else if (objKey.Key == FULLKEY && objKey.TypeFullName == this.TypeFullName)
                {
                    // Wildcard match: only the argument's Key is tested, so a.Equals(b) and
                    // b.Equals(a) can give different answers.
                    return true;
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Set in the constructors; a default(ObjectTypeKey) has hash 0 and null text.
                return hashCode;
            }

            public override string ToString()
            {
                return fullKey;
            }

            /// <summary>
            /// 试图Key到Key的影射
            /// </summary>
            /// <param name="formFullKey">被用户映射的KEY</param>
            /// <param name="mapMode">映射模式 用于检查传入Key是否已存在的模式</param>
            /// <returns>当前键</returns>
            public ObjectTypeKey Map(string formFullKey, AddMapMode mapMode = AddMapMode.Relpace)
            {
                if (String.IsNullOrEmpty(formFullKey))
                {
                    throw new ArgumentNullException("formFullKey");
                }
                if (formFullKey.IndexOf("-") <= 0)
                {
                    throw new ArgumentException("formFullKey");
                }
                // Same dash rules as InstanceFactory.MapKeyToKey; the parsed key is the source and
                // this key the target, registered on Current.
                ObjectTypeKey formKey = new ObjectTypeKey(formFullKey);
                Map(formKey, mapMode);
                return this;
            }

            /// <summary>
            /// 试图Key到Key的影射
            /// </summary>
            /// <typeparam name="TFrom">被映射对象的数据类型</typeparam>
            /// <param name="formKey">被映射对象的Key</param>
            /// <returns>当前键</returns>
            public ObjectTypeKey Map<TFrom>(string formKey = null, AddMapMode mapMode = AddMapMode.Relpace)
            {
                // The source key uses TFrom's full name; a null formKey becomes the default empty
                // key.
                ObjectTypeKey formKeyValue = new ObjectTypeKey(formKey, typeof(TFrom).FullName);
                Map(formKeyValue, mapMode);
                return this;
            }

            /// <summary>
            /// 试图Key到Key的影射
            /// </summary>
            /// <param name="formKey">被映射对象的key</param>
            /// <returns>当前键</returns>
            public ObjectTypeKey Map(ObjectTypeKey formKey, AddMapMode mapMode = AddMapMode.Relpace)
            {
                // This key is the target: requests for formKey are answered by this key's entry.
                // Returning this lets calls chain after a MapXxxWithKey registration.
                InstanceFactory.Current.MapKeyToKey(formKey, this, mapMode);
                return this;
            }

        }


        /// <summary>
        /// Chooses what AddObjectItem and MapKeyToKey do when the key already exists.
        /// </summary>
        public enum AddMapMode
        {
            Relpace,
            IfNotExit,
        }
    }
}
