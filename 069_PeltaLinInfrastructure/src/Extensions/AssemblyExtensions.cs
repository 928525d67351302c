/*
 * Reflection helpers for assemblies and attribute providers. One scans an assembly's public types
 * and creates an instance of every concrete type that can be assigned to a given base type. The
 * other returns the first attribute of a requested type, or null if there is none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// 查找具体实现对象
        /// </summary>
        /// <typeparam name="TBase"></typeparam>
        /// <param name="assembly"></param>
        /// <param name="filter">过滤器</param>
        /// <returns></returns>
        public static IEnumerable<TBase> GetImplementedObjects<TBase>(this Assembly assembly, Func<Type, bool> filter = null) where TBase : class
        {
            var objectType = typeof(TBase);
            var types = assembly.GetExportedTypes();

            var rets = new List<TBase>();
            foreach (var type in types)
            {
                // Interfaces also report IsAbstract, so only concrete classes and structs go on to
                // the assignability check.
                if (type.IsAbstract)
                {
                    continue;
                }
                if (!objectType.IsAssignableFrom(type))
                {
                    continue;
                }
                // The filter excludes types: a type for which it returns true is skipped, so a
                // null filter keeps every candidate.
                if (filter != null && filter(type))
                {
                    continue;
                }
                // CreateInstance with no arguments needs a public parameterless constructor; a
                // type without one throws here and the exception ends the whole scan.
                rets.Add((TBase)Activator.CreateInstance(type));
            }
            return rets;
        }

        /// <summary>
        /// 获取指定类型的任意特性实现类，如果没有纪录则返回null；
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="assembly"></param>
        /// <returns></returns>
        public static T GetAttribute<T>(this ICustomAttributeProvider assembly, bool inherit = false) where T : Attribute
        {
            // When inherit is true, attributes declared on base members count too.
            return assembly.GetCustomAttributes(typeof(T), inherit).OfType<T>().FirstOrDefault();
        }
    }
}
