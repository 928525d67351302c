/*
 * Declares the attributes that mark classes, enums and properties for the JSON serializer. The
 * type-level attribute carries the written name, property-selection and naming flags, and an
 * optional real type. The property-level attribute carries a name, a default value and a declared
 * type, and a separate marker excludes a property. SafeDefinedTypeList reads
 * JsonSerializableAttribute to build its name and proxy tables.
 */
using System;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 序列化和反序列化的某些类型定义特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    internal class JsonSerializableAttribute : Attribute
    {
        /// <summary>
        /// Written name of the type; SafeDefinedTypeList falls back to the type's own Name when
        /// this is null or empty.
        /// </summary>
        private string name;
        private bool allProperty = true;
        private Type realType;
        private bool firstSmallLetter;

        public JsonSerializableAttribute(string name)
            : this(name, null)
        {
        }

        /// <summary>
        /// Stores realType straight into the field, so the checks in the RealType setter run only
        /// when the property is assigned by name, not when the type is passed here.
        /// </summary>
        public JsonSerializableAttribute(string name, Type realType)
        {
            this.name = name;
            this.realType = realType;
        }

        public bool AllProperties
        {
            get { return allProperty; }
            set { allProperty = value; }
        }

        public bool FirstSmallLetter
        {
            get { return firstSmallLetter; }
            set { firstSmallLetter = value; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 可以通过这个指定一个真实类型，该类型不实现IJsonSerializableObjectProxy接口
        /// </summary>
        public Type RealType
        {
            get { return realType; }
            set
            {
                // Null clears the real type without any check.
                if (value != null)
                {
                    Type realTypeType = value.GetType();
                    if (realTypeType.IsArray || JsonInnerHelper.Extends(realTypeType, typeof(IJsonArray)))
                    {
                        throw new Exception("RealType不能为数组！");
                    }
                    if (JsonInnerHelper.Extends(realTypeType, typeof(IJsonObjectProxy)))
                    {
                        throw new Exception("RealType不能为IJsonSerializableObjectProxy！");
                    }
                }

                this.realType = value;
            }
        }
    }

    /// <summary>
    /// 序列化和反序列化的某些属性定义特性； 
    /// 属性默认被序列化，直接设置值；
    /// 如果使用的属性这里没有特殊需要定义，可以不标识
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class JsonFieldAttribute : Attribute
    {
        private string name;
        private object defaultValue;
        private bool ignore;
        private Type defaultType;

        /// <summary>
        /// 序列化和反序列化的某些属性定义特性
        /// </summary>
        public JsonFieldAttribute()
        {
            this.defaultValue = IgnoreDefault;
        }

        /// <summary>
        /// 序列化和反序列化的某些属性定义特性
        /// </summary>
        /// <param name="name">属性名， 如果为null，则使用实际属性名字</param>
        public JsonFieldAttribute(string name)
        {
            this.name = name;
            this.defaultValue = IgnoreDefault;
        }

        /// <summary>
        /// 序列化和反序列化的某些属性定义特性
        /// </summary>
        /// <param name="name">属性名， 如果为null，则使用实际属性名字</param>
        /// <param name="defaultValue">如果值和该默认值一样，那么将不被序列化</param>
        public JsonFieldAttribute(string name, object defaultValue)
        {
            // This is the one constructor that stores a caller value instead of IgnoreDefault; a
            // null passed here is kept as null, not turned into the sentinel.
            this.name = name;
            this.defaultValue = defaultValue;
        }

        /// <summary>
        /// Sentinel meaning no default value was given; as a fresh instance it is distinct from
        /// null, so null can still be used as a real default.
        /// </summary>
        internal static readonly object IgnoreDefault = new object();

        public string Name
        {
            get { return name; }
            internal set { this.name = value; }
        }

        public object DefaultValue
        {
            get { return defaultValue; }
            set { this.defaultValue = value; }
        }

        public Type DefinedType
        {
            get { return defaultType; }
            set { defaultType = value; }
        }

        public bool Ignore
        {
            get { return ignore; }
            set { ignore = value; }
        }

        /// <summary>
        /// Reflection handle of the decorated property; none of the constructors set it, so it
        /// stays null until code with internal access assigns it.
        /// </summary>
        internal System.Reflection.PropertyInfo ObjectProperty { get; set; }
    }

    /// <summary>
    /// 忽略不需要序列化和反序列化的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal class JsonIgnoreAttribute : Attribute
    {
        public JsonIgnoreAttribute()
        {
        }
    }
}
