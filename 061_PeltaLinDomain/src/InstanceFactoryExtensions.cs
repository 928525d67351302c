/*
 * Scopes InstanceFactory registrations to one account by using the account ID's string form as the
 * mapping key, and resolves them by falling back from the current account to its parent account
 * and then to the unkeyed registration. Each Map and Remove wrapper only calls ToString on the
 * CustomUserID and forwards to the matching factory method. A registration and a lookup therefore
 * meet only when both produce the same key string.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System;

namespace PeltaLin.Domain
{
    /// <summary>
    /// InstanceFactory 的扩展方法，主要用于账户隔离
    /// </summary>
    public static class InstanceFactoryExtensions
    {
        public static void MapWithUser<TBase, TObject>(this InstanceFactory factory, CustomUserID userId, Boolean useSingleton = false)
                where TObject : TBase
        {
            factory.Map<TBase, TObject>(userId.ToString(), useSingleton);
        }


        public static void MapDelegateWithUser<TBase>(this InstanceFactory factory, Func<TBase> @delegate, CustomUserID userId, Boolean useSingleton = false)
        {
            factory.MapDelegate<TBase>(@delegate, userId.ToString(),  useSingleton);      

        }

        public static void MapDelegateIfExitReplaceWithUser<TBase>(this InstanceFactory factory, Func<TBase> @delegate, CustomUserID userId, Boolean useSingleton = false)
        {
            factory.MapDelegateIfExitReplace<TBase>(@delegate, userId.ToString(), useSingleton);

        }

        public static void MapDelegateIfNotExitWithUser<TBase>(this InstanceFactory factory, Func<TBase> @delegate, CustomUserID userId, Boolean useSingleton = false)
        {
            factory.MapDelegateIfNotExit<TBase>(@delegate, userId.ToString(), useSingleton);

        }

        public static void MapSingletonWithUser<TBase>(this InstanceFactory factory, TBase instance, CustomUserID userId)
        {
            factory.MapSingleton<TBase>(instance, userId.ToString());
        }
        /// <summary>
        /// 移除账户对应对象
        /// </summary>
        public static void RemoveMapWithUser<TBase>(this InstanceFactory factory, CustomUserID userId)
        {
            factory.RemoveMap<TBase>(userId.ToString());
        }

        /// <summary>
        ///  获取映射的实例（优先级按账户ID-》子账户父ID-》全局ID-》默认值）
        /// </summary>
        /// <param name="useDefualt">未查询到时是否使用默认值</param>
        public static TBase GetInstanceWithUser<TBase>(this InstanceFactory factory, bool useDefualt = false,TBase defualtValue=default(TBase))
        {
            // The int IDs are turned into strings below, so they find a mapping only if they
            // format the same way CustomUserID.ToString() did when it was registered.
            int userid = SecurityContext.Account.UserIdInt;
            int parentUserid = SecurityContext.Account.ParentUserIdInt;

            var instance = factory.GetInstance<TBase>(userid.ToString(),true,defualtValue);
            // A result equal to defualtValue counts as not found, so a mapping whose real value
            // equals the default falls through to the next level.
            if (object.Equals(instance, defualtValue))
            {
                instance = factory.GetInstance<TBase>(parentUserid.ToString(), true, defualtValue);
            }
            if (object.Equals(instance, defualtValue))
            {
                // Passing null as the key reaches the registration made without any account key,
                // which is the last level tried.
                instance = factory.GetInstance<TBase>(null, true, defualtValue);
            }

            // With useDefualt false, still holding defualtValue after all three lookups throws;
            // e.g. a reference type with default null and no mapping at any level throws instead
            // of returning null.
            if (!useDefualt && object.Equals(instance, defualtValue))
            {
                throw new ArgumentOutOfRangeException( "类型映射错误，指定的目标类型非接收类型的实例！");
            }

            return instance;
        }
    }
}
