/*
 * Lazily holds one reference-type value built by the given delegate. Reads return the held value
 * and call the delegate only when nothing is held or a reload is forced. Clear drops the value, so
 * the next read builds it again.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 缓存初始化委托
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public delegate T CacheInitAction<T>() where T : class;

    public class CacheHelper<T> where T : class
    {
        private CacheInitAction<T> initAction;

        private T value;

        public CacheHelper(CacheInitAction<T> initAction)
        {
            this.initAction = initAction;
        }

        /// <summary>
        /// 获取存储的数据
        /// </summary>
        public T Value
        {
            get
            {
                return GetValue(false);
            }
        }

        /// <summary>
        /// 获取存储的数据
        /// </summary>
        /// <param name="forceReload">是否强制重新获取</param>
        /// <returns></returns>
        public T GetValue(Boolean forceReload)
        {
            var result = value;

            // If the delegate returns null, null is stored, so every later read calls the delegate
            // again until it returns a non-null value.
            if (forceReload || result == null)
                value = result = initAction();

            return result;
        }

        public void Clear()
        {
            value = null;
        }
    }
}
