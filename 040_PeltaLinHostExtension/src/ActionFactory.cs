/*
 * Maps numeric action type codes to delegates that build action objects, so a caller holding a
 * request code can get a fresh IAction to run. The static constructor registers every code once
 * through ConfigAction. ConfigAction turns each action class's parameterless constructor into a
 * dynamically emitted delegate and stores it in the shared static dictionary. Create then looks a
 * code up and invokes its delegate, giving a new instance on each call. Several codes share one
 * action class, so that class must read the code itself where behaviour differs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// 简单工厂模式
    /// </summary>
    internal partial class ActionFactory
    {
        /// <summary>
        /// 待创建的操作集
        /// </summary>
        private static readonly IDictionary<int, Func<IAction>> actions = new Dictionary<int, Func<IAction>>();

        /// <summary>
        /// 构造函数参数集（不包含基类参数）
        /// </summary>
        private static readonly Type[] constructorParameterTypes = new Type[] { typeof(object[]) };

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static ActionFactory()
        {
            #region 桌台挂单操作

            // 开台                               
            ConfigAction<KaiTaiAction>(1001, actions);

            // 撤台
            ConfigAction<CheTaiAction>(1002, actions);

            // 换台
            ConfigAction<HuanTaiAction>(1003, actions);

            // 并台
            ConfigAction<LorroDorAction>(1004, actions);

            // 修改状态
            ConfigAction<ModifyTableStatusAction>(1005, actions);

            #endregion

            #region 点菜操作

            // 添加挂单
            ConfigAction<Add_ModifyPendingOrderAction>(2001, actions);

            // 编辑挂单
            ConfigAction<Add_ModifyPendingOrderAction>(2002, actions);

            // 退菜
            ConfigAction<ModifyDishesStatusAction>(2003, actions);

            // 退款
            ConfigAction<LockPendingOrderStateAction>(2004, actions);

            // 完成
            ConfigAction<LockPendingOrderStateAction>(2005, actions);

            // 删除挂单
            ConfigAction<DeletePendingOrderAction>(2006, actions);

            // 挂单确认
            ConfigAction<ConfirmPendingOrderAction>(2007, actions);

            // 转菜
            ConfigAction<ZhuanCaiAction>(2008, actions);

            // 开台并添加挂单
            ConfigAction<KaiTaiAndAddPendingOrderAction>(2009, actions);

            // 换台并编辑挂单
            ConfigAction<HuanTaiAndModifyPendingOrderAction>(2010, actions);

            // 开预订单
            ConfigAction<AddPendingOrderByAppointmentAction>(2011, actions);

            #endregion

            #region 有人下单

            // 刷新
            ConfigAction<RefreshAction>(3001, actions);

            #endregion
        }

        /// <summary>
        /// 静态配置方法
        /// </summary>
        /// <typeparam name="TAction">实现</typeparam>
        /// <param name="actionTypeCode">操作类型</param>
        /// <param name="actions">待创建的操作集</param>
        private static void ConfigAction<TAction>(int actionTypeCode, IDictionary<int, Func<IAction>> actions) where TAction : IAction, new()
        {
            // 初始化构造函数
            Type type = typeof(TAction);
            // The new() constraint on TAction guarantees a public parameterless constructor, so
            // this lookup finds one. actions.Add below throws on a repeated code, and inside the
            // static constructor that would make the whole type fail to initialise.
            ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);

            // 构造参数创建实例的委托
            Func<IAction> fn = CreateInstanceByEmit<IAction>(type, constructor);

            // 加入待创建的“工厂中”
            actions.Add(actionTypeCode, fn);
        }

        /// <summary>
        /// 使用Emit黑魔法创建构造函数初始化的表达式
        /// </summary>
        /// <typeparam name="T">初始化类型，通常是最基类类型</typeparam>
        /// <param name="type">构造函数的类型</param>
        /// <param name="constructor">构造函数元数据</param>
        /// <returns>Func委托</returns>
        private static Func<T> CreateInstanceByEmit<T>(Type type, ConstructorInfo constructor)
        {
            // Each dynamic method gets a unique name from a fresh GUID and returns the concrete
            // action type. The final true skips visibility checks, so internal action classes can
            // be constructed. The emitted body never reads its declared argument.
            DynamicMethod dynamicMethod = new DynamicMethod(Guid.NewGuid().ToString("N"), type, constructorParameterTypes, true);
            ILGenerator ilgen = dynamicMethod.GetILGenerator();
            ilgen.Emit(OpCodes.Newobj, constructor);
            // Boxing is needed only when the return type is object and the constructed type is a
            // struct. For these reference-type actions the branch is not taken.
            if (type.FullName == "System.Object" && constructor.ReflectedType.IsValueType)
            {
                ilgen.Emit(OpCodes.Box, constructor.ReflectedType);
            }
            ilgen.Emit(OpCodes.Ret);
            // The delegate is built once per code at registration, so each later creation costs
            // one delegate call instead of a reflection lookup.
            Func<T> fn = (Func<T>)dynamicMethod.CreateDelegate(typeof(Func<T>));
            return fn;
        }

        /// <summary>
        /// 传入“操作类型”，创建操作的实例
        /// </summary>
        /// <param name="actionTypeCode">操作类型</param>
        /// <returns>操作的实例</returns>
        internal IAction Create(int actionTypeCode)
        {
            Func<IAction> create;
            // An unregistered code such as 9999 yields null rather than an exception, so callers
            // must check the result. A registered code such as 2002 yields a new
            // Add_ModifyPendingOrderAction each time.
            if (!actions.TryGetValue(actionTypeCode, out create) || create == null)
            {
                return null;
            }
            return create();
        }
    }
}
