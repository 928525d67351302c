/*
 * Attributes that mark classes and enums for JSON serialization and tune how their properties are
 * handled. JsonSerializableAttribute supplies the type's name string; a non-null RealType makes
 * the class a proxy for that real type, which is how SafeDefinedTypeList builds its maps.
 * JsonFieldAttribute carries a property's output name, default value, declared type and ignore
 * flag. JsonIgnoreAttribute is a marker with no data.
 */
using System;
using System.Reflection;
using System.Windows;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 序列化对象
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public class JsonSerializableAttribute : Attribute
    {
        private string name;
        private Type realType;
        public JsonSerializableAttribute(string name)
            :this(name,null)
        { 
        }

        /// <summary>
        /// Defaults: all properties are handled and the first letter is not lowered.
        /// </summary>
        private bool allProperty = true;
        private bool firstSmallLetter = false;

        /// <summary>
        /// Assigns the field directly, so the array and proxy checks in the RealType setter do not
        /// run for a type passed here.
        /// </summary>
        public JsonSerializableAttribute(string name, Type realType)
        {
            this.name = name;
            this.realType = realType;
        }

        /// <summary>
        /// 是否处理所有属性，主要标于枚举上
        /// </summary>
        public bool AllProperties
        {
            get { return allProperty; }
            set { allProperty = value; }
        }

        /// <summary>
        /// 首字母是否小写
        /// </summary>
        public bool FirstSmallLetter
        {
            get { return firstSmallLetter; }
            set { firstSmallLetter = value; }
        }

        /// <summary>
        /// 对象类型名称
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// 真实类型，当该属性不为null时，表示该类作为代理，真实类型由该属性表示。代理类必须实现IJsonSerializableObjectProxy接口。
        /// </summary>
        public Type RealType
        {
            get { return realType; }
            set
            {
                if (value != null)
                {
                    Type type = value;
                    // Rejects array types and IJsonArray types. A null value skips both checks and
                    // clears the real type.
                    if(type.IsArray || JsonInnerHelper.Extends(type,typeof(IJsonArray)))
                        throw new Exception("RealType不能为数组！");
                    // A real type cannot itself be a proxy.
                    if (JsonInnerHelper.Extends(type, typeof(IJsonObjectProxy)))
                        throw new Exception("RealType不能为IJsonSerializableObjectProxy！");
                }
                realType = value;
            }
        }
    }


    /// <summary>
    /// 成员属性定义。
    /// 如果成员属性的返回类型直接是IJsonSerializable的实现类，
    /// 则无需标识该属性。如果不是，则必须被标识为JsonFieldAttribute，
    /// 且指定DefinedType属性。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class JsonFieldAttribute : Attribute
    {
        /// <summary>
        /// Sentinel for "no default given". It is a distinct object so that null can still be used
        /// as a real default.
        /// </summary>
        internal static readonly object IgnoreDefault = new object();

        private string name;
        private object defaultValue;
        private bool ignore;
        private Type defaultType;

        public JsonFieldAttribute()
        {
            // Without a default, the sentinel is stored so that null is not mistaken for one.
            this.defaultValue = IgnoreDefault;
        }

        public JsonFieldAttribute(string name)
        {
            this.name = name;
            this.defaultValue = IgnoreDefault;
        }

        public JsonFieldAttribute(string name, object defaultValue)
        {
            this.name = name;
            // The default is stored as given, including null.
            this.defaultValue = defaultValue;
        }

        /// <summary>
        /// 成员名称。如果不指定则为成员属性名称。
        /// </summary>
        public string Name
        {
            get { return name; }
            // Only code in the same assembly can change the name after construction.
            internal set { name = value; }
        }

        /// <summary>
        /// 成员默认值。如果该成员输出结果为默认值则不输出。
        /// </summary>
        public object DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        /// <summary>
        /// 成员属性类型，对应于具体的类型定义。属性类型必须是已定义的或者已经指定的。
        /// </summary>
        public Type DefinedType
        {
            get { return defaultType; }
            set { defaultType = value; }
        }

        /// <summary>
        /// 是否忽略
        /// </summary>
        public bool Ignore
        {
            get { return ignore; }
            set { ignore = value; }
        }

        /// <summary>
        /// Set internally alongside the attribute and excluded from the public surface.
        /// </summary>
        internal PropertyInfo ObjectProperty { get; set; }

    }

    /// <summary>
    /// 表示忽略指定属性的序列化
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class JsonIgnoreAttribute :Attribute
    {
        public JsonIgnoreAttribute() { }
    }

}
