/*
 * Binds a template name to one reflected property, field or method and reads that member's value
 * from the current instance while a template is built. SetMember must run before GetValue: it
 * stores the member and, for a method, turns each parameter type into a code. GetValue then reads
 * a property or field directly, or builds the method's argument array from those codes. It passes
 * the build args, their parser, the element, or field args found on the element or on single-child
 * placeholder parents above it. Static helpers test values for Nullable types, null and empty
 * strings.
 */
using System;
using System.Reflection;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer
{
    public abstract class BaseTemplateFieldAttribute : Attribute
    {
        /// <summary>
        /// A null name is stored as an empty string, so Name never returns null.
        /// </summary>
        public BaseTemplateFieldAttribute(string name)
        {
            if (name == null)
                name = string.Empty;
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }
        public MemberInfo Member
        {
            get { return member; }
        }

        /// <summary>
        /// SetMember stores one of these codes per method parameter, and GetValue switches on them
        /// to choose each argument.
        /// </summary>
        private const int CT_BuildArgs = 1;
        private const int CT_Parser = 2;
        private const int CT_Element = 3;
        private const int CT_FieldArgs = 4;
        #region 公共静态成员
        /// <summary>
        /// The open generic Nullable&lt;&gt; definition, taken from Nullable&lt;int&gt; so it can
        /// be compared with any type's generic definition.
        /// </summary>
        private static readonly Type NullableType = typeof(Nullable<int>).GetGenericTypeDefinition();
        /// <summary>
        /// 是否为Nullable类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>是否为Nullable类型</returns>
        public static bool IsNullable(Type type)
        {
            // For example, int? gives true, while int and List<int> give false because they are
            // not generic or have another definition.
            return type.IsGenericType && type.GetGenericTypeDefinition() == BaseTemplateFieldAttribute.NullableType;
        }

        public static bool IsEmptyValue(object value)
        {
            // An empty string counts as empty; a non-empty string is not, and every non-string
            // goes on to IsNullValue.
            if (value is string)
                return ((string)value).Length == 0;
            return IsNullValue(value);
        }

        public static bool IsNullValue(object value)
        {
            if (value == null)
                return true;
            Type type = value.GetType();
            if (IsNullable(type))
            {
                PropertyInfo p = type.GetProperty("HasValue");
                return (bool)p.GetValue(value, null);
            }
            return false;
        }

        protected object ToRealValue(object nullableValue)
        {
            PropertyInfo p = nullableValue.GetType().GetProperty("Value");
            if (p != null)
                return p.GetValue(null, null);
            return nullableValue;
        }
        #endregion

        internal void SetMember(MemberInfo member)
        {
            // Only properties, fields and methods are accepted; any other member throws before
            // anything is stored.
            if (!(member is PropertyInfo || member is FieldInfo || member is MethodInfo))
                throw new ArgumentOutOfRangeException("member",
                    string.Format("参数“member”（{0}）必须是PropertyInfo、FieldInfo、或MethodInfo", member.GetType()));
            this.member = member;
            Type returnType;
            if (member is PropertyInfo)
                returnType = ((PropertyInfo)member).PropertyType;
            else if (member is FieldInfo)
                returnType = ((FieldInfo)member).FieldType;
            else
                returnType = ((MethodInfo)member).ReturnType;
            if (member is MethodInfo)
            {
                // Each parameter is matched by exact type, except ElementBase, which also accepts
                // subclasses. For example, a method (TemplateBuildArgs a, ElementBase e) gets
                // methodParams {1, 3}. Any other parameter type throws.
                ParameterInfo[] args = ((MethodInfo)member).GetParameters();
                int count = args.Length;
                this.methodParams = new int[count];
                for (int i = 0; i < count; i++)
                {
                    int pt;
                    Type argType = args[i].ParameterType;
                    if (argType == typeof(TemplateBuildArgs))
                        pt = CT_BuildArgs;
                    else if (argType == typeof(TemplateTagParser))
                        pt = CT_Parser;
                    else if (typeof(ElementBase).IsAssignableFrom(argType))
                        pt = CT_Element;
                    else if (argType == typeof(TemplateFieldArgs))
                        pt = CT_FieldArgs;
                    else
                        throw new ArgumentOutOfRangeException("member",
                            string.Format("方法“{0}”的参数“{1}”不合法，必须是TemplateBuildArgs、TemplateTagParser、ElementBase中的一种。",
                            ((MethodInfo)member).Name, args[i].Name));
                    this.methodParams[i] = pt;
                }
            }
        }

        public object GetValue(TemplateBuildArgs args, ElementBase elem)
        {
            object instance = args.CurrentInstance;
            // Properties and fields are read from args.CurrentInstance without using elem or
            // methodParams.
            PropertyInfo p = this.member as PropertyInfo;
            if (p != null)
                return p.GetValue(instance, null);
            FieldInfo f = this.member as FieldInfo;
            if (f != null)
                return f.GetValue(instance);
            MethodInfo m = this.member as MethodInfo;
            if (m != null)
            {
                // methodParams was sized from the method's parameters in SetMember, so the
                // argument array matches the method's signature.
                int count = this.methodParams.Length;
                object[] methodArgs = new object[count];
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        switch (this.methodParams[i])
                        {
                            case CT_BuildArgs:
                                methodArgs[i] = args;
                                break;
                            case CT_Parser:
                                methodArgs[i] = args.Parser;
                                break;
                            case CT_Element:
                                methodArgs[i] = elem;
                                break;
                            case CT_FieldArgs:
                                // Takes field args from the element's attribute list. If there are
                                // none and the parent is a PlaceholderElement with exactly one
                                // child, it moves up and tries again; otherwise it stops. If
                                // nothing is found it uses TemplateFieldArgs.Empty, so this
                                // argument is never null.
                                TemplateFieldArgs fieldArgs = null;
                                ElementBase current = elem;
                                while(true)
                                {
                                    IAllowAttributeElement aae = current as IAllowAttributeElement;
                                    if(aae != null && aae.AttributeList != null)
                                        fieldArgs = aae.AttributeList.FieldArgs;
                                    if (fieldArgs == null && current.Parent != null && current.Parent is PlaceholderElement && ((PlaceholderElement)current.Parent).Children.Count == 1)
                                        current = current.Parent;
                                    else
                                        break;
                                }
                                if (fieldArgs == null)
                                    fieldArgs = TemplateFieldArgs.Empty;
                                methodArgs[i] = fieldArgs;
                                break;
                        }
                    }
                }
                // Exceptions thrown inside the target method reach the caller wrapped in a
                // TargetInvocationException by reflection.
                return m.Invoke(instance, methodArgs);
            }
            // Reached only when no member has been stored, meaning SetMember was never called.
            throw new ArgumentNullException("member", "TemplateFieldAttribute未初始化，所以，无法获取属性的值。");
        }

        /// <summary>
        /// The member is set by SetMember; methodParams is filled only when that member is a
        /// method.
        /// </summary>
        private System.Reflection.MemberInfo member;
        private int[] methodParams;
        private string name;
    }
}
