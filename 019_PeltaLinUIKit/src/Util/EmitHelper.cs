/*
 * Builds delegates from IL at run time so objects can be created and properties read or written
 * without reflection on each call. The creation helpers emit a bare newobj and box the result when
 * a value type is returned as object. The getter and setter helpers take and return object, cast
 * or unbox the instance and value to the property's real types, and pick call or callvirt
 * depending on whether virtual dispatch applies. Each property method is owned by the property's
 * declaring type with visibility checks skipped, so non-public accessors work.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;

namespace PeltaLin.UIKit.Util
{
    internal class EmitHelper
    {
        private static readonly Type[] ConstructorParameterTypes = new[] { typeof(object[]) };

        /// <summary>创建获取指定构造函数实例的方法</summary>
        /// <param name="type">创建实例的类型</param>
        /// <param name="constructor">构造函数</param>
        /// <param name="constructorParameterTypes">构造函数参数</param>
        public static Func<T> GetCreateInstanceMethod<T>(Type type, ConstructorInfo constructor, Type[] constructorParameterTypes)
        {
            // No arguments are loaded before newobj, so the constructor must take none, matching
            // the argument-free Func<T>. The method name is a fresh GUID string.
            var method = new DynamicMethod(Guid.NewGuid().ToString("N"), type, constructorParameterTypes, true);
            var generator = method.GetILGenerator();

            generator.Emit(OpCodes.Newobj, constructor);
            // Boxing is needed only when the declared return type is object and the constructed
            // type is a struct; otherwise newobj already leaves a reference.
            if (type.FullName == "System.Object" && constructor.ReflectedType.IsValueType)
                generator.Emit(OpCodes.Box, constructor.ReflectedType);
            generator.Emit(OpCodes.Ret);
            var temp = (Func<T>)method.CreateDelegate(typeof(Func<T>));
            return temp;
        }

        /// <summary>创建获取指定类型实例的方法</summary>
        /// <param name="type">指定的类型</param>
        public static Func<T> GetCreateInstanceMethod<T>(Type type)
        {
            // GetConstructor with EmptyTypes finds only a public parameterless constructor, so the
            // type must have one.
            var constructor = type.GetConstructor(Type.EmptyTypes);
            return GetCreateInstanceMethod<T>(type, constructor, Type.EmptyTypes);
        }

        public static Func<object, object> GetGetter(PropertyInfo property)
        {
            return CreatePropertyGetter(property);
        }

        public static Action<object, object> GetSetter(PropertyInfo property)
        {
            return CreatePropertySetter(property);
        }

        private static Action<object, object> CreatePropertySetter(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            // A read-only property yields null rather than an exception, so callers must check the
            // result.
            if (!property.CanWrite)
            {
                return null;
            }
            var setter = property.GetSetMethod(true);
            var method = new DynamicMethod("PropertySetter", null, new Type[] { typeof(object), typeof(object) }, property.DeclaringType, true);
            var generator = method.GetILGenerator();

            // Static setters take no instance, so argument 0 is ignored and only the value is
            // pushed.
            if (!setter.IsStatic)
            { generator.Emit(OpCodes.Ldarg_0); }
            generator.Emit(OpCodes.Ldarg_1);
            EmitCastToReference(generator, property.PropertyType);
            if (!setter.IsStatic && !property.DeclaringType.IsValueType)
            { generator.EmitCall(OpCodes.Callvirt, setter, null); }
            else
            { generator.EmitCall(OpCodes.Call, setter, null); }
            generator.Emit(OpCodes.Ret);

            return (Action<object, object>)method.CreateDelegate(typeof(Action<object, object>));
        }

        private static Func<object, object> CreatePropertyGetter(PropertyInfo property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }
            if (!property.CanRead)
            {
                return null;
            }
            var getter = property.GetGetMethod(true);
            var method = new DynamicMethod("PropertyGetter", typeof(object), new Type[] { typeof(object) }, property.DeclaringType, true);
            var propertyType = getter.ReturnType;
            var generator = method.GetILGenerator();

            generator.Emit(OpCodes.Ldarg_0);
            // A struct instance is unboxed to an address so the getter can be called on it
            // directly; a reference is cast to the declaring type.
            if (getter.DeclaringType.IsValueType)
            { generator.Emit(OpCodes.Unbox, getter.DeclaringType); }
            else
            { EmitCastToReference(generator, getter.DeclaringType); }
            if (getter.IsFinal || getter.DeclaringType.IsValueType)
            { generator.Emit(OpCodes.Call, getter); }
            else
            { generator.Emit(OpCodes.Callvirt, getter); }
            // A value-typed result is boxed to fit the object return; for example, an int property
            // holding 5 comes back as a boxed 5.
            if (propertyType.IsValueType)
            { generator.Emit(OpCodes.Box, propertyType); }
            generator.Emit(OpCodes.Ret);

            return (Func<object, object>)method.CreateDelegate(typeof(Func<object, object>));
        }

        private static void EmitCastToReference(ILGenerator il, Type type)
        {
            if (type.IsValueType)
            {
                il.Emit(OpCodes.Unbox_Any, type);
            }
            else
            {
                il.Emit(OpCodes.Castclass, type);
            }
        }
    }
}
