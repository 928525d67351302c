/*
 * Maps integer action type codes to delegates that create client action instances. The static
 * constructor registers each code through ConfigAction, which finds the type's parameterless
 * constructor and compiles it into a delegate with a dynamic method, so later lookups need no
 * reflection. Create finds the delegate for a code and calls it, returning a new instance each
 * time. Many codes share one action class, so the code, not the class, is what tells requests
 * apart.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using PeltaLin.HostExtension.Actions.ClientActions;

namespace PeltaLin.HostExtension
{
    class ClientActionFactory
    {
        /// <summary>
        /// Shared by all factory instances; it is filled only during static construction and only
        /// read by Create afterwards.
        /// </summary>
        private static readonly IDictionary<int, Func<IClientAction>> actions = new Dictionary<int, Func<IClientAction>>();
        /// <summary>
        /// Parameter list given to every emitted dynamic method.
        /// </summary>
        private static readonly Type[] constructorParameterTypes = new Type[] { typeof(object[]) };
        /// <summary>
        /// Runs once before the factory is first used. Each code may be registered only once:
        /// Dictionary.Add throws on a duplicate key, and an exception here makes the type fail to
        /// initialise, so every later Create call would fail too.
        /// </summary>
        static ClientActionFactory()
        {
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1001, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1002, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1003, actions);//小程序下单
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1004, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1005, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1006, actions);    //任意方式下单（方法二）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1007, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1008, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(1009, actions);//仅传桌台UID方式下单（方法一）

            ConfigAction<PendingOrderChangeClientAction>(2001, actions);//堂食订单加菜 
            ConfigAction<PendingOrderChangeClientAction>(2002, actions);//堂食订单减菜 

            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2003, actions);//快餐台开台
         
            // Codes 2004, 2005 and 7001 to 7004 resolve to the generic EmptyClientAction with an
            // object type argument rather than to a dedicated handler.
            ConfigAction<EmptyClientAction<object>>(2004, actions);
            ConfigAction<EmptyClientAction<object>>(2005, actions);
            ConfigAction<DeletePendingOrderClientAction>(2006, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2007, actions);//菜品状态调整

            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2008, actions);//结算
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2009, actions);//挂账
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2010, actions);//免单
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2011, actions);//退菜--断定单模式里面的实现
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2012, actions);//叫起餐上菜
            ConfigAction<PendingOrderChangeClientAction>(2015, actions);//订单转递,起餐发货
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2016, actions);//修改时间
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2017, actions);//调台
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2018, actions);//并台
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2020, actions);//退菜
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2021, actions);//订单改台
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2022, actions);//换菜


            //包厢餐饮功能
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2100, actions);//包厢开台
            // Listing order has no effect, for example 2104 before 2101, because lookups are by
            // key only.
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2104, actions);//包厢合台转台
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2101, actions);//包厢广播
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2102, actions);//包厢置顶
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2103, actions);//包厢桌边操作开台
            ConfigAction<LorroDorDeletePendingOrderClientAction>(2106, actions);//包厢删除订单功能


            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2200, actions);//方法形式包厢开台
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2201, actions);//方法形式包厢加菜
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2210, actions);//方法形式包厢修改菜品状态
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(2211, actions);//桌边转包厢开台

            // Fully qualified so that the type comes from the Actions.ClientActions namespace.
            ConfigAction<Actions.ClientActions.SyncHostDataAction>(3002, actions);

            ConfigAction<SyncHostTableDataAction>(6001, actions);
            ConfigAction<DeleteHostDataClientAction>(6002, actions);
            ConfigAction<PrintReceiptClientAction>(3501, actions);
            ConfigAction<QueryPrintLogClientAction>(3502, actions);
            ConfigAction<PrintReceiptClientAction>(3503, actions);

            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4001, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4002, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4003, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4004, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4005, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4010, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4011, actions);//同步桌台和订单（新传）
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4012, actions);//开台请求
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4013, actions);//移交请求
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(4014, actions);//查询订单请求
            ConfigAction<EmptyClientAction<Objects.ProductStockResponseModel>>(5002, actions);
            ConfigAction<ChangeTableStatusAndPendingOrderSimpleAction>(6004, actions);//同步订单和桌台信息
            ConfigAction<EmptyClientAction<object>>(7001, actions);
            ConfigAction<EmptyClientAction<object>>(7002, actions);
            ConfigAction<EmptyClientAction<object>>(7003, actions);
            ConfigAction<EmptyClientAction<object>>(7004, actions);
        }

        /// <summary>
        /// For a class type the new() constraint ensures GetConstructor(Type.EmptyTypes) finds a
        /// public parameterless constructor. A separate delegate is compiled on every call, so two
        /// codes for one class get two delegates.
        /// </summary>
        static void ConfigAction<TClientAction>(int actionTypeCode, IDictionary<int, Func<IClientAction>> actions)
            where TClientAction : IClientAction, new()
        {
            var actionType = typeof(TClientAction);
            var constructor = actionType.GetConstructor(Type.EmptyTypes);
            var ctorFunc = CreateInstanceByEmit<IClientAction>(actionType, constructor);
            actions.Add(actionTypeCode, ctorFunc);
        }

        /// <summary>
        /// Builds a dynamic method named by a fresh GUID whose body is newobj on the given
        /// constructor followed by ret, then wraps it as a Func&lt;T&gt;. The final true lets the
        /// emitted code skip visibility checks, which matters because the action classes here are
        /// internal.
        /// </summary>
        static Func<T> CreateInstanceByEmit<T>(Type type, ConstructorInfo constructor)
        {
            var dm = new DynamicMethod(Guid.NewGuid().ToString("N"), type, constructorParameterTypes, true);
            var il = dm.GetILGenerator();
            il.Emit(OpCodes.Newobj, constructor);
            // A box instruction is added only when the declared return type is System.Object and
            // the constructor belongs to a value type; for the classes registered above, type is
            // the class itself, so no boxing is emitted.
            if (type.FullName == "System.Object" && constructor.ReflectedType.IsValueType)
            {
                il.Emit(OpCodes.Box, constructor.ReflectedType);
            }
            il.Emit(OpCodes.Ret);
            var func = (Func<T>)dm.CreateDelegate(typeof(Func<T>));
            return func;
        }

        /// <summary>
        /// Returns null for a code that was never registered, so callers must check the result;
        /// otherwise each call yields a fresh instance, never a shared one.
        /// </summary>
        internal IClientAction Create(int actionTypeCode)
        {
            Func<IClientAction> ctorFunc;
            if (!actions.TryGetValue(actionTypeCode, out ctorFunc) || ctorFunc == null)
            {
                return null;
            }
            return ctorFunc();
        }
    }
}
