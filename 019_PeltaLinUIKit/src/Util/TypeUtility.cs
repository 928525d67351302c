/*
 * Resolves a type from the end of its full name by scanning the public types of loaded assemblies.
 * Each hit is remembered in a static map that both overloads share under one lock. Misses are not
 * stored, so a name that fails is rescanned on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PeltaLin.UIKit.Util
{
    /// <summary>
    /// 类型操作辅助类
    /// </summary>
    internal class TypeUtility
    {
        private static readonly Dictionary<string, Type> _typeMap = new Dictionary<string, Type>();
        private static readonly object ayncState = new object();
        /// <summary>
        /// 查找所有已加载程序集的内容中结尾为指定名称的类型
        /// </summary>
        public static Type GetTypeInCache(string endWithName)
        {
            lock (ayncState)
            {
                if (_typeMap.ContainsKey(endWithName))
                {
                    return _typeMap[endWithName];
                }
                var assemblys = AppDomain.CurrentDomain.GetAssemblies();
                // Dynamic assemblies are skipped because GetExportedTypes does not support them.
                foreach (var assemblyTemp in assemblys.Where(a => !a.IsDynamic))
                {
                    var types = assemblyTemp.GetExportedTypes();
                    // Matching is a plain suffix test, so "Button" also matches a type named
                    // "ToggleButton"; the first match in assembly order wins.
                    var typeTemp = types.FirstOrDefault(o => o.FullName.EndsWith(endWithName));
                    if (typeTemp != null)
                    {
                        _typeMap[endWithName] = typeTemp;
                        return typeTemp;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 查找指定程序集的内容中结尾为指定名称的类型
        /// </summary>
        public static Type GetTypeInCache(Assembly assembly, string endWithName)
        {
            lock (ayncState)
            {
                // The map is keyed only by the suffix, so a hit here is returned whatever assembly
                // is passed, including one found by the other overload.
                if (_typeMap.ContainsKey(endWithName))
                {
                    return _typeMap[endWithName];
                }
                var types = assembly.GetExportedTypes();
                var typeTemp = types.FirstOrDefault(o => o.FullName.EndsWith(endWithName));
                if (typeTemp != null)
                {
                    _typeMap[endWithName] = typeTemp;
                    return typeTemp;
                }
                return null;
            }
        }
    }
}
