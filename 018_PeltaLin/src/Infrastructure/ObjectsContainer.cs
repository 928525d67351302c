/*
 * A minimal IoC facade: lookups are forwarded to InstanceFactory, and mappings are registered
 * through InstanceFactory.Current without replacing an existing one. Its own work is creating
 * instances through a parameterless constructor. It asks InstanceFactory.Current for a constructor
 * delegate and caches it in a static dictionary keyed by the concrete type's full name. Later
 * calls for the same concrete type reuse the cached delegate instead of building a new one.
 */
using PeltaLin.Core;
using System;
using System.Collections.Concurrent;

namespace PeltaLin.Infrastructure
{
    /// <summary>
    /// 简易的IOC容器
    /// </summary>
    public class ObjectsContainer
    {
        /// <summary>
        /// 对象构建的缓存
        /// </summary>
        private static ConcurrentDictionary<string, Delegate> createFuncs;

        /// <summary>
        /// 获取对象的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="useDefualt">是否当key对象未映射时可以尝试映射实例化</param>
        /// <returns>对象的实例</returns>
        public static T GetObject<T>(bool useDefualt = false)
        {
            // A null key means the lookup goes by type alone.
            return InstanceFactory.GetObject<T>(null, useDefualt);
        }

        /// <summary>
        /// 获取对象的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="key">映射键</param>
        /// <param name="useDefualt">是否当key对象未映射时可以尝试映射实例化</param>
        /// <returns>对象的实例</returns>
        public static T GetObject<T>(string key, bool useDefualt = false)
        {
            return InstanceFactory.GetObject<T>(key, useDefualt);
        }

        /// <summary>
        /// 通过Emit快速调用默认构造函数
        /// </summary>
        /// <typeparam name="T">基类类型</typeparam>
        /// <param name="type">实体类型</param>
        /// <returns>实体类型的实例</returns>
        public static T CreateInstanceByEmit<T>(Type type = null)
            where T : new()
        {
            // With no explicit type, T itself is built, so T must be concrete.
            if (type == null)
            {
                type = typeof(T);
            }
            var func = _CreateInstanceByEmit<T>(type);
            // The cache is keyed by type name only, so a delegate cached for one T can be fetched
            // under another. For example, Func<Base> is cached when T=Base and type=Derived. A
            // later call with T=Derived gets that Func<Base>, which is not a Func<Derived>, so it
            // falls through to the slower DynamicInvoke and cast.
            if (func is Func<T>)
            {
                return ((Func<T>)func)();
            }
            return (T)func.DynamicInvoke();
        }

        /// <summary>
        /// 通过Emit快速调用默认构造函数
        /// </summary>
        /// <typeparam name="T">基类类型</typeparam>
        /// <param name="type">实体类型</param>
        /// <returns>实体类型的实例</returns>
        private static Delegate _CreateInstanceByEmit<T>(Type type)
        {
            // The cache is created on first use rather than in a static initializer.
            if (createFuncs == null)
            {
                createFuncs = new ConcurrentDictionary<string, Delegate>();
            }

            // The type's FullName is the key, so two types with the same full name from different
            // assemblies would share one entry.
            if (createFuncs.TryGetValue(type.FullName, out Delegate result))
            {
                return result;
            }
            Func<T> createFunc = InstanceFactory.Current.GetCreateInstanceMethod<T>(type);
            // The indexer overwrites, so if two threads race, the last delegate built wins; both
            // are equivalent constructors.
            createFuncs[type.FullName] = createFunc;
            return createFunc;
        }

        /// <summary>
        /// 将对象映射到容器中
        /// </summary>
        /// <typeparam name="TBase">基类类型</typeparam>
        /// <typeparam name="TTarget">实体类型</typeparam>
        /// <param name="key">映射键</param>
        public static void Map<TBase, TTarget>(string key = null)
            where TTarget : TBase, new()
        {
            // The false argument asks InstanceFactory not to replace an existing mapping; key null
            // registers a keyless mapping.
            InstanceFactory.Current.Map<TBase, TTarget>(key, false);
        }
    }
}
