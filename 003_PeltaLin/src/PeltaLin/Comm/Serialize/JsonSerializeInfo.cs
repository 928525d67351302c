/*
 * Converts objects to and from JSON text. When reading, it also accepts single-quoted strings,
 * bare keys, comments, numbers with a type-letter suffix or a T date suffix, and TypeName.Member
 * enum tokens. Writing recurses through WriteValue; reading recurses through ReadValue, which
 * dispatches on the first significant character read from a DeserializeHelper cursor. Objects and
 * arrays pass their contents through this instance, in the valueDic dictionary and the arrayValues
 * slot, rather than by return value, so each nested call saves those fields and restores them
 * afterwards. Type names and proxies come from the per-call additions first, then from the
 * constructor's list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Globalization;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 用于对象序列化与反序列化的工具类
    /// </summary>
    internal sealed class JsonSerializeInfo : MultiStateInfo, IJsonObjectInfo, IJsonArrayInfo
    {
        /// <summary>
        /// Space, CR, LF and tab. The reader treats these four as whitespace between tokens, and
        /// WriteString escapes the last three as \r, \n and \t.
        /// </summary>
        const char CT_CH_SPACE = ' ';
        const char CT_CH_SPACE1 = '\r';
        const char CT_CH_SPACE2 = '\n';
        const char CT_CH_SPACE3 = '\t';

        /// <summary>
        /// Property lookup covers non-public as well as public instance properties, so
        /// GetJsonProperties can map private read-write properties too.
        /// </summary>
        private const BindingFlags propFlags = BindingFlags.GetProperty | BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Lets CreateInstance use a non-public parameterless constructor as well as a public one.
        /// </summary>
        private const BindingFlags instFlags = BindingFlags.CreateInstance | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// ReadNumber uses these thresholds to pick int, long or decimal for a whole number read
        /// without a target type. The comparison is strict, so a magnitude equal to int.MaxValue
        /// already becomes a long.
        /// </summary>
        static decimal MAX_INT = (decimal)int.MaxValue;
        static decimal MAX_LONG = (decimal)long.MaxValue;
        /// <summary>
        /// Reflected property map per type, filled once by GetPropertyInfos and shared by every
        /// instance. typeLock guards all access to it.
        /// </summary>
        static Dictionary<Type, StringDictionary<JsonFieldAttribute>> typeDic = new Dictionary<Type, StringDictionary<JsonFieldAttribute>>();
        static ReaderWriterLock typeLock = new ReaderWriterLock();

        /// <summary>
        /// Option bits checked while writing: WriteValueType, UseIndent, WriteClassType,
        /// IgnoreQuoteName and EscapeSpecialChar.
        /// </summary>
        JsonSerializeFlag serializeFlag;
        /// <summary>
        /// Fallback type registry, consulted after the additions list passed to each call.
        /// </summary>
        IDefinedTypeList definedTypes;
        /// <summary>
        /// Name-to-value dictionary of the object currently being written or read. It is null until
        /// AddValue first runs, and it is swapped out and restored around each nested object.
        /// </summary>
        Dictionary<string, object> valueDic;
        /// <summary>
        /// Element exchange slot for the array currently being written, read or converted, exposed
        /// through IJsonArrayInfo.Values.
        /// </summary>
        object[] arrayValues;
        /// <summary>
        /// Object or array whose member is being read, exposed as IJsonSerailizeInfo.Parent. Only
        /// ReadObject and ReadArray set it, and they restore it afterwards.
        /// </summary>
        object parent;
        /// <summary>
        /// Current nesting depth for pretty printing. It only moves when the UseIndent flag is set,
        /// so otherwise it stays 0 and WriteIndent writes nothing.
        /// </summary>
        int indent;

        public JsonSerializeInfo(JsonSerializeFlag flag, IDefinedTypeList definedTypes)
        {
            serializeFlag = flag;
            this.definedTypes = definedTypes;
        }
        /// <summary>
        /// Writes the value as text into the stream through a StreamWriter. The writer is flushed
        /// in finally, even when writing fails part way, but it is not disposed, so the stream
        /// stays open.
        /// </summary>
        public void Serialize(Stream destStream, object value, IDefinedTypeList additionTypes)
        {
            StreamWriter writer = new StreamWriter(destStream);
            try
            {
                this.WriteValue(writer, value, additionTypes);
            }
            finally
            {
                writer.Flush();
            }
        }
        /// <summary>
        /// Builds the text in the private StringWriter below and returns it.
        /// </summary>
        public string Serialize(object value, IDefinedTypeList additionTypes)
        {
            StringWriter writer = new StringWriter();
            this.WriteValue(writer, value, additionTypes);
            return writer.ToString();
        }
        /// <summary>
        /// Reads one value from a UTF-8 stream without byte-order-mark detection. defaultType is
        /// the type expected for the top-level value and may be null for untyped results.
        /// </summary>
        public object Deserialize(Stream srcStream, Type defaultType, IJsonObjectCreator creator, IDefinedTypeList additionTypes)
        {
            StreamDeserializeHelper helper = new StreamDeserializeHelper(new StreamReader(srcStream, Encoding.UTF8, false, 1024));
            return this.ReadValue(helper, defaultType, creator, additionTypes);
        }
        /// <summary>
        /// Parses one value from the string; text after the first complete value is not examined.
        /// </summary>
        public object Deserialize(string src, Type defaultType, IJsonObjectCreator creator, IDefinedTypeList additionTypes)
        {
            StringDeserializeHelper helper = new StringDeserializeHelper(src);
            return this.ReadValue(helper, defaultType, creator, additionTypes);
        }
        public T ConvertValue<T>(object value)
        {
            return (T)ConvertValue(value, typeof(T));
        }
        /// <summary>
        /// Returns the value unchanged when JsonInnerHelper.Extends says it already fits toType.
        /// Object targets are built from a property dictionary, from JSON text, or from any array
        /// or list form. Every other type code goes to JsonInnerHelper.ConvertNonObjectValue.
        /// Returns null when none of the object forms applies.
        /// </summary>
        public object ConvertValue(object value, Type toType)
        {
            if (value != null && JsonInnerHelper.Extends(value.GetType(), toType))
            {
                return value;
            }
            TypeCode code = Type.GetTypeCode(toType);
            switch (code)
            {
            case TypeCode.Object:
                {
                    // A dictionary is treated as an object's properties. It becomes valueDic for
                    // the duration so that SetPropValues on the new instance reads from it, and
                    // the caller's dictionary is put back in finally even if construction or a
                    // setter throws.
                    if (value is Dictionary<string, object>)
                    {
                        Dictionary<string, object> tmpValues = this.valueDic;
                        this.valueDic = (Dictionary<string, object>)value;
                        try
                        {
                            object objValue = CreateInstance(toType);
                            IJsonObject proxy = objValue as IJsonObject;
                            if (proxy == null)
                            {
                                proxy = new JsonObjectProxy(objValue);
                            }
                            proxy.SetPropValues(this);
                            // When a JsonObjectProxy wrapped a plain object, the caller gets the
                            // wrapped instance, not the proxy.
                            return (proxy is IJsonObjectProxy) ? ((IJsonObjectProxy)proxy).Instance : proxy;
                        }
                        finally
                        {
                            this.valueDic = tmpValues;
                        }
                    }

                    // A string is parsed as JSON text with toType as the expected type.
                    if (value is string)
                    {
                        return this.Deserialize((string)value, toType, null, null);
                    }

                    // Array-like inputs are first reduced to an object[]. An IJsonArray writes its
                    // elements into arrayValues, which is taken and then restored; an IList is
                    // copied element by element.
                    if (value is IJsonArray)
                    {
                        IJsonArray array = (IJsonArray)value;
                        object[] oldValueList = this.arrayValues;
                        array.GetElementValues(this);
                        value = this.arrayValues;
                        this.arrayValues = oldValueList;
                    }
                    else if (value is System.Collections.IList)
                    {
                        System.Collections.IList list = (System.Collections.IList)value;
                        object[] tmpValues = new object[list.Count];
                        list.CopyTo(tmpValues, 0);
                        value = tmpValues;
                    }

                    // Each element is converted in place to the type the target array reports for
                    // its index, then all are handed over in one SetElementValues call. An
                    // object[] passed in directly is therefore changed by this.
                    if (value is object[])
                    {
                        object[] oldValueList = this.arrayValues;
                        try
                        {
                            this.arrayValues = (object[])value;
                            IJsonArray array = CreateArrayInstance(toType);
                            if (array != null)
                            {
                                int length = this.arrayValues.Length;
                                for (int i = 0; i < length; i++)
                                {
                                    Type elementType = array.GetElementType(this, i);
                                    this.arrayValues[i] = ConvertValue(this.arrayValues[i], elementType);
                                }
                                array.SetElementValues(this);

                                return (array is IJsonArrayProxy) ? ((IJsonArrayProxy)array).Instance : array;
                            }
                        }
                        finally
                        {
                            this.arrayValues = oldValueList;
                        }
                    }
                    return null;
                }
            default:
                return JsonInnerHelper.ConvertNonObjectValue(value, toType);
            }
        }

        /// <summary>
        /// Minimal TextWriter over a StringBuilder. Only the single-char, char-range and string
        /// writes are overridden; the other TextWriter overloads used here, such as WriteLine,
        /// reach the builder through them.
        /// </summary>
        private class StringWriter : TextWriter
        {
            StringBuilder builder;
            public StringWriter()
            {
                builder = new StringBuilder(256);
            }

            public override void Write(char value)
            {
                builder.Append(value);
            }

            public override void Write(char[] buffer, int index, int count)
            {
                builder.Append(buffer, index, count);
            }

            public override void Write(string value)
            {
                builder.Append(value);
            }

            public override Encoding Encoding
            {
                get
                {
                    // Reported only because TextWriter requires an encoding. The text stays a .NET
                    // string and is never encoded.
                    return Encoding.Unicode;
                }
            }

            public override string ToString()
            {
                return builder.ToString();
            }
        }

        /// <summary>
        /// Writes an IJsonArray as a bracketed list. arrayValues is cleared first so
        /// GetElementValues fills a fresh slot, and the result is read through Values. The outer
        /// slot is restored before any element is written, because an element may itself be an
        /// array.
        /// </summary>
        private void WriteArray(TextWriter writer, IJsonArray jsonArray,IDefinedTypeList additions)
        {
            object values = SaveArrayValues(null);
            jsonArray.GetElementValues(this);
            object[] objValues = ((IJsonArrayInfo)this).Values;
            RestoreArrayValues(values);
            writer.Write('[');
            // With UseIndent, each element goes on its own line one tab deeper. At top level,
            // [1,2] is written as "[", newline, tab, "1,", newline, tab, "2]". The depth drops
            // back to 0 before the closing WriteIndent, so the bracket stays on the last element's
            // line, while a nested array puts it on its own line.
            UseIndent(true);
            int count = 0;

            if (objValues != null)
            {
                IJsonFieldsWriter fieldsWriter = jsonArray as IJsonFieldsWriter;
                count = objValues.Length;
                // The before and after hooks run only when the array supplied element values.
                if (fieldsWriter != null)
                    fieldsWriter.BeforeWriteFields(this);

                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                        writer.Write(',');

                    WriteIndent(writer);
                    WriteValue(writer, objValues[i], additions);
                }

                if (fieldsWriter != null)
                    fieldsWriter.AfterWriteFields(this);
            }
            UseIndent(false);
            if (count > 0)
                WriteIndent(writer);
            writer.Write(']');
        }

        /// <summary>
        /// Picks the output form from the runtime type. Null and DBNull become null, arrays and
        /// lists become brackets, enums become tokens or numbers, and strings are quoted. Objects
        /// become braces, booleans true or false, and dates go through WriteDateTime. Every
        /// remaining type code is written as a number.
        /// </summary>
        private void WriteValue(TextWriter writer, object value, IDefinedTypeList additions)
        {
            if (value == null || value is DBNull)
            {
                writer.Write("null");
                return;
            }
            Type type = value.GetType();
            TypeCode typeCode = Type.GetTypeCode(type);

            // Any CLR array is wrapped in a JsonArrayProxy before the type-code switch, which
            // would otherwise report Object for it.
            if (type.IsArray)
            {
                WriteArray(writer, new JsonArrayProxy(value as Array), additions);
                return;
            }

            // An enum with a registered type name and a named value is written as a bare
            // TypeName.Member token.
            // Otherwise it falls through to WriteNumber and is written as its number.
            if (type.IsEnum && this.CheckWriteEnum(writer, value, additions))
                return;

            switch (typeCode)
            {
            case TypeCode.String:
                WriteString(writer, value as string);
                break;
            case TypeCode.Object:
                {
                    // A proxy type registered for the runtime type takes over: it is created with
                    // its parameterless constructor and given the value. The proxy's array or
                    // object interface then decides the output form.
                    Type proxyType = GetProxyType(value.GetType(), additions);
                    if (proxyType != null)
                    {
                        if (JsonInnerHelper.Extends(proxyType, typeof(IJsonArrayProxy)))
                        {
                            IJsonArrayProxy proxy = CreateInstance(proxyType) as IJsonArrayProxy;
                            proxy.Instance = value;
                            value = proxy;
                        }
                        else
                        {
                            IJsonObjectProxy proxy = CreateInstance(proxyType) as IJsonObjectProxy;
                            proxy.Instance = value;
                            value = proxy;
                        }
                    }
                    // The order of checks matters. A value that is both IJsonArray and IJsonObject
                    // is written as an array, and IList is only used for values that are neither.
                    // Everything else falls back to reflection in WriteObject.
                    if (value is IJsonArray)
                    {
                        WriteArray(writer, value as IJsonArray, additions);
                    }
                    else if (value is IJsonObject)
                    {
                        WriteObject(writer, value, additions);
                    }
                    else if (value is System.Collections.IList)
                    {
                        WriteArray(writer, new JsonListProxy((System.Collections.IList)value), additions);
                    }
                    else
                    {
                        WriteObject(writer, value, additions);
                    }
                }
                break;
            case TypeCode.Boolean:
                writer.Write(((bool)value) ? "true" : "false");
                break;
            case TypeCode.DateTime:
                WriteDateTime(writer, (DateTime)value);
                break;
            default:
                WriteNumber(writer, value);
                break;
            }
        }

        /// <summary>
        /// Returns true only when a type name is registered and the value is exactly one named
        /// member. checkExist is false, so an unregistered enum yields null here instead of
        /// throwing. A combination of flags has no single name, so it returns false and the caller
        /// writes the number.
        /// </summary>
        private bool CheckWriteEnum(TextWriter writer, object value, IDefinedTypeList additions)
        {
            Type type = value.GetType();
            string typeString = GetTypeString(type, additions, false);
            string enumName = Enum.GetName(type, value);
            if (!string.IsNullOrEmpty(typeString) && enumName != null)
            {
                writer.Write(string.Format("{0}.{1}", typeString, enumName));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers are written in invariant culture, so the decimal point is always '.'. Enums are
        /// written as their underlying integer, and a char as its code point, so 'A' becomes 65.
        /// </summary>
        private void WriteNumber(TextWriter writer, object value)
        {
            Type type = value.GetType();
            if (type.IsEnum)
                writer.Write(((Enum)value).ToString("d"));
            else if (value is char)
                writer.Write(((int)(char)value).ToString(CultureInfo.InvariantCulture));
            else
                writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
            // With WriteValueType, a letter marks the CLR type so ReadNumber can restore it; for
            // example (short)5 becomes 5S and 2.5m becomes 2.5M. An enum gets its underlying
            // type's letter, since Type.GetTypeCode reports that. Signed and unsigned types of the
            // same width share a letter, so the letter alone does not tell the reader which one it
            // was.
            if ((serializeFlag & JsonSerializeFlag.WriteValueType) == JsonSerializeFlag.WriteValueType)
            {
                TypeCode tc = Type.GetTypeCode(value.GetType());
                switch (tc)
                {
                case TypeCode.SByte:
                case TypeCode.Byte:
                    writer.Write('B');
                    break;
                case TypeCode.Char:
                    writer.Write('C');
                    break;
                case TypeCode.Int16:
                case TypeCode.UInt16:
                    writer.Write('S');
                    break;
                case TypeCode.Int32:
                case TypeCode.UInt32:
                    writer.Write('I');
                    break;
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    writer.Write('L');
                    break;
                case TypeCode.Single:
                    writer.Write('F');
                    break;
                case TypeCode.Double:
                    writer.Write('D');
                    break;
                case TypeCode.Decimal:
                    writer.Write('M');
                    break;
                }
            }
        }

        /// <summary>
        /// Written as a quoted "yyyy-MM-dd HH:mm:ss" string, to whole seconds. With WriteValueType
        /// it is written as the yyyyMMdd or yyyyMMddHHmmss number followed by a T.
        /// </summary>
        private void WriteDateTime(TextWriter writer, DateTime value)
        {
            // The T suffix tells ReadNumber to rebuild a DateTime from the digits through
            // GetDateTime(long).
            if ((serializeFlag & JsonSerializeFlag.WriteValueType) == JsonSerializeFlag.WriteValueType)
            {
                writer.Write(GetDateTime(value).ToString(CultureInfo.InvariantCulture));
                writer.Write('T');
            }
            else
                WriteString(writer, value.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        /// <summary>
        /// Escapes lazily. Nothing is written while no character needs escaping, and if none does,
        /// the whole string is written in one call at the end. At the first escape, the skipped
        /// prefix is copied out and every later character is written as it is read. For example,
        /// a"b writes a, then \", then b.
        /// </summary>
        private void WriteString(TextWriter writer, string value)
        {
            writer.Write('"');
            try
            {
                bool lastFound = false;
                int length = value.Length;
                for (int i = 0; i < length; i++)
                {
                    char tempChar = value[i];
                    int jsonChar;
                    switch (tempChar)
                    {
                    // Class 1 (quote and backslash) is always prefixed with a backslash; classes 2
                    // to 4 become \r, \n and \t. Single quotes and other control characters get no
                    // escape.
                    case '\"':
                    case '\\':
                        jsonChar = 1;
                        break;
                    case CT_CH_SPACE1:
                        jsonChar = 2;
                        break;
                    case CT_CH_SPACE2:
                        jsonChar = 3;
                        break;
                    case CT_CH_SPACE3:
                        jsonChar = 4;
                        break;
                    default:
                        jsonChar = 0;
                        break;
                    }

                    // When EscapeSpecialChar is set, CR, LF and tab drop to class 0 and are
                    // written as raw characters.
                    if (jsonChar > 1 && (serializeFlag & JsonSerializeFlag.EscapeSpecialChar) != 0)
                        jsonChar = 0;

                    switch (jsonChar)
                    {
                    case 0:
                        if (lastFound)
                            writer.Write(tempChar);
                        break;
                    default:
                        {
                            if (!lastFound)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    writer.Write(value[j]);
                                }
                            }
                            switch (jsonChar)
                            {
                            case 1:
                                writer.Write('\\');
                                writer.Write(tempChar);
                                break;
                            case 2:
                                writer.Write(@"\r");
                                break;
                            case 3:
                                writer.Write(@"\n");
                                break;
                            case 4:
                                writer.Write(@"\t");
                                break;
                            }
                            lastFound = true;
                        }
                        break;
                    }
                }
                if (!lastFound)
                    writer.Write(value);
            }
            finally
            {
                // The closing quote is written in finally, so it appears even if writing throws
                // part way.
                writer.Write('"');
            }
        }
        private void UseIndent(bool use)
        {
            if ((this.serializeFlag & JsonSerializeFlag.UseIndent) == JsonSerializeFlag.UseIndent)
            {
                if (use)
                    indent++;
                else
                    indent--;
            }
        }

        /// <summary>
        /// Starts a new line and writes one tab per nesting level; at depth 0 it writes nothing.
        /// </summary>
        private void WriteIndent(TextWriter writer)
        {
            if (indent > 0)
            {
                writer.WriteLine();
                for (int i = 0; i < indent; i++)
                {
                    writer.Write('\t');
                }
            }
        }

        /// <summary>
        /// Writes an object as braces. The optional class member comes first, then the object's
        /// values. These are collected into a fresh valueDic, either by IJsonObject.GetPropValues
        /// or, for other objects, by reflection through GetProperties. The caller's valueDic and
        /// the depth are restored in finally.
        /// </summary>
        private void WriteObject(TextWriter writer, object value, IDefinedTypeList additions)
        {
            Dictionary<string, object> tmpValues = this.valueDic;
            writer.Write('{');
            UseIndent(true);
            int count = 0;
            try
            {
                // The class member carries the type name registered for the runtime type;
                // checkExist is true, so an unregistered type throws here. JsonObject instances
                // never get one.
                if (!(value is JsonObject)
                    && (this.serializeFlag & JsonSerializeFlag.WriteClassType) == JsonSerializeFlag.WriteClassType)
                {
                    this.WriteIndent(writer);
                    this.WriteAttrName(writer, "class");
                    writer.Write(':');
                    this.WriteString(writer, this.GetTypeString(value.GetType(), additions, true));
                    count++;
                }

                // Cleared so the object's AddValue calls start a new dictionary. If the object
                // adds nothing, valueDic stays null and only the optional class member is written.
                this.valueDic = null;
                if (value is IJsonObject)
                {
                    ((IJsonObject)value).GetPropValues(this);
                }
                else
                {
                    ((IJsonObjectInfo)this).GetProperties(value, new string[0]);
                }

                if (valueDic != null)
                {
                    IJsonFieldsWriter fieldsWriter = value as IJsonFieldsWriter;
                    if (fieldsWriter != null)
                        fieldsWriter.BeforeWriteFields(this);

                    // Members come out in the dictionary's enumeration order.
                    foreach (KeyValuePair<string, object> pair in this.valueDic)
                    {
                        if (count > 0)
                            writer.Write(',');

                        this.WriteIndent(writer);
                        this.WriteAttrName(writer, pair.Key);
                        writer.Write(':');
                        this.WriteValue(writer, pair.Value, additions);
                        count++;
                    }

                    if (fieldsWriter != null)
                        fieldsWriter.AfterWriteFields(this);
                }
            }
            finally
            {
                UseIndent(false);
                // Unlike WriteArray, the closing brace moves to its own line only for two or more
                // members, so a single member stays on the brace's line. count includes the class
                // member.
                if (count > 1)
                    WriteIndent(writer);
                writer.Write('}');
                this.valueDic = tmpValues;
            }
        }

        private void WriteAttrName(TextWriter writer, string attrName)
        {
            // Names are quoted unless IgnoreQuoteName is set; the name text itself gets no
            // escaping.
            bool quotated = (this.serializeFlag & JsonSerializeFlag.IgnoreQuoteName) == 0;
            if (quotated)
                writer.Write('\"');
            writer.Write(attrName);
            if (quotated)
                writer.Write('\"');
        }

        /// <summary>
        /// Swaps in a new arrayValues and returns the old one for RestoreArrayValues, so nested
        /// arrays do not overwrite each other's slot.
        /// </summary>
        private object SaveArrayValues(object[] newValues)
        {
            object oldValue = this.arrayValues;
            this.arrayValues = newValues;
            return oldValue;
        }

        private void RestoreArrayValues(object oldValues)
        {
            this.arrayValues = (object[])oldValues;
        }

        /// <summary>
        /// Reads a bracketed list into the array object chosen for type. A creator passed in wins;
        /// otherwise one is looked up for the type in additions. When no creator yields an array,
        /// CreateArrayInstance picks one. Elements are gathered into a local object[] first.
        /// </summary>
        private object ReadArray(DeserializeHelper helper, Type type, IJsonObjectCreator creator, IDefinedTypeList additions)
        {
            IJsonArray jsonArray = null;
            if (type != null && creator == null && additions != null)
                creator = additions.GetObjectCreator(type);
            if (creator != null)
            {
                jsonArray = creator.CreateArray(type);
            }
            if (jsonArray == null)
            {
                jsonArray = CreateArrayInstance(type);
            }

            object[] values = null;
            int size = 0;
            char ch;

            bool isBegin = true;
            while (helper.NextChar(out ch))
            {
                // Characters before the opening bracket are skipped. ReadValue calls this with the
                // bracket as the next character, so normally only that one is consumed here.
                if (values == null)
                {
                    // Starts with 32 slots and grows by 16 each time it fills; the array is
                    // trimmed to the element count at the end.
                    if (ch == '[')
                        values = new object[32];
                    continue;
                }
                switch (ch)
                {
                case CT_CH_SPACE:
                case CT_CH_SPACE1:
                case CT_CH_SPACE2:
                case CT_CH_SPACE3:
                    break;
                // isBegin is true right after '[' and after each comma, so a comma directly after
                // '[' or after another comma throws.
                case ',':
                    if (isBegin)
                        throw new JsonSerializeException(false, "读取到错误的字符：,");
                    isBegin = true;
                    break;
                case ']':
                    // Marks the position after ']' as accepted so the caller continues from there.
                    helper.AcceptOffset();
                    goto L2;
                default:
                    {
                        // Steps back one so ReadValue sees the element's first character itself.
                        helper.AcceptOffset(-1);

                        if (values.Length == size)
                            Array.Resize<object>(ref values, size + 16);
                        IJsonObjectCreator subCreator = null;
                        Type elementType = null;
                        // The element type and creator come from the creator first, then from the
                        // array for this index. parent is the array while the element is read, so
                        // code reading it can reach the array through Parent.
                        if (creator != null)
                            creator.GetElementCreator(size, ref subCreator, ref elementType);
                        if (elementType == null)
                            elementType = jsonArray.GetElementType(this, size);
                        if (subCreator == null && jsonArray is IJsonElementCreatorSupport)
                            subCreator = ((IJsonElementCreatorSupport)jsonArray).GetElementCreator(size);
                        object oldValue = SaveParent(jsonArray);
                        values[size] = ReadValue(helper, elementType, subCreator, additions);
                        RestoreParent(oldValue);
                        size++;

                        isBegin = false;
                        break;
                    }
                }
            }
L2:
            if (values != null && values.Length != size)
                Array.Resize<object>(ref values, size);
            // The trimmed elements go to the array in one SetElementValues call through
            // arrayValues. If no '[' was found, values is null and the array receives null.
            object oldValues = SaveArrayValues(values);
            jsonArray.SetElementValues(this);
            RestoreArrayValues(oldValues);
            // A proxy returns the collection it wraps, so the caller gets the CLR array or list
            // rather than the proxy.
            return (jsonArray is IJsonArrayProxy) ? (jsonArray as IJsonArrayProxy).Instance : jsonArray;
        }

        /// <summary>
        /// Skips whitespace and comments. On reaching any other character it steps back one, so
        /// that character is re-read and marked as the start of the next token. At end of input
        /// nothing is stepped back.
        /// </summary>
        void SkipSpace(DeserializeHelper helper)
        {
            char ch;
            bool hasNext = false;
            while (hasNext = helper.NextChar(out ch))
            {
                switch (ch)
                {
                case CT_CH_SPACE:
                case CT_CH_SPACE1:
                case CT_CH_SPACE2:
                case CT_CH_SPACE3:
                    break;
                case '/':
                    this.CheckSkinComment(helper, ch);
                    break;
                default:
                    goto L2;
                }
            }
L2:
            if (hasNext)
                helper.AcceptOffset(-1);
        }

        /// <summary>
        /// Reads a quoted string whose opening quote is at the token start; CancelOffset rewinds
        /// there so the quote is read again here. Whichever quote opens the string closes it, and
        /// the other kind inside is taken literally, so 'say "hi"' reads as say "hi".
        /// </summary>
        private string ReadString(DeserializeHelper helper)
        {
            helper.CancelOffset();
            StateFlag state = StateFlag.None;
            StringBuilder tempBuilder = null;
            char ch;
            while (helper.NextChar(out ch))
            {
                switch (ch)
                {
                case '\"':
                    if (state == StateFlag.DoubleQuote)
                        goto L2;
                    if (state == StateFlag.SingleQuote)
                        break;
                    state = StateFlag.DoubleQuote;
                    continue;
                case '\'':
                    if (state == StateFlag.DoubleQuote)
                        break;
                    if (state == StateFlag.SingleQuote)
                        goto L2;
                    state = StateFlag.SingleQuote;
                    continue;
                case '\\':
                    // Without escapes, the result is sliced straight from the input between the
                    // quotes. At the first backslash, a builder is seeded with the characters read
                    // so far, minus the opening quote and the backslash, and from then on every
                    // character is appended to it.
                    if (tempBuilder == null)
                        tempBuilder = new StringBuilder(helper.ReadCurrentString(1, -1));
                    if (helper.NextChar(out ch))
                    {
                        // \r, \n and \t become CR, LF and tab. Any other escaped character is
                        // appended as itself, so \" gives a quote and \\ a backslash.
                        switch (ch)
                        {
                        case 'r':
                            tempBuilder.Append(CT_CH_SPACE1);
                            break;
                        case 'n':
                            tempBuilder.Append(CT_CH_SPACE2);
                            break;
                        case 't':
                            tempBuilder.Append(CT_CH_SPACE3);
                            break;
                        default:
                            tempBuilder.Append(ch);
                            break;
                        }
                    }
                    continue;
                }
                if (tempBuilder != null)
                    tempBuilder.Append(ch);
            }
L2:
            if (tempBuilder != null)
                return tempBuilder.ToString();
            // (1, -1) drops both quotes. For "ab", the token starts at the opening quote and the
            // read position is just past the closing one, so the two characters between them are
            // returned.
            string retValue = helper.ReadCurrentString(1, -1);
            helper.AcceptOffset();
            return retValue;
        }

        /// <summary>
        /// Parses digit by digit into a decimal, keeping the sign apart in negative. It returns a
        /// CLR value picked by a suffix letter, by the target type, or by magnitude. Reading stops
        /// at the first character that is not a digit, '-', '.' or a suffix letter, and that
        /// character is stepped back for the caller.
        /// </summary>
        private object ReadNumber(DeserializeHelper helper, Type type)
        {
            decimal value = decimal.Zero;
            int decimalCount = 0;
            bool negative = false;
            char ch;

            bool hasNext = false;
            while (hasNext = helper.NextChar(out ch))
            {
                switch (ch)
                {
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    {
                        int tmp = (ch - '0');
                        // After a '.', decimalCount holds the power of ten for the next digit. For
                        // "12.34", '.' sets it to 1; '3' adds 0.3 and raises it to 2; '4' adds
                        // 0.04, giving 12.34.
                        if (decimalCount == 0)
                            value = value * 10 + tmp;
                        else
                        {
                            decimal newTmp = tmp;
                            for (int i = 0; i < decimalCount; i++)
                            {
                                newTmp /= 10;
                            }
                            value += newTmp;
                            decimalCount++;
                        }
                        break;
                    }
                case '-':
                    // A minus sign is accepted only while the value read so far is zero, normally
                    // as the first character. A second '.' throws.
                    if (value != decimal.Zero)
                        throw new JsonSerializeException(false, "读取到错误的字符：-");
                    negative = true;
                    break;
                case '.':
                    if (decimalCount > 0)
                        throw new JsonSerializeException(false, "读取到错误的字符：.");
                    decimalCount++;
                    break;
                // Without a target type, a suffix returns its CLR type at once; B gives sbyte when
                // negative and byte otherwise. With a target type, the suffix is consumed and
                // ignored, and the conversion below uses the target type instead.
                case 'B':
                case 'b':
                    if (type == null)
                    {
                        if (negative)
                            return (sbyte)(-value);
                        return (byte)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'C':
                case 'c':
                    if (type == null)
                        return (char)value;
                    hasNext = false;
                    goto L4;
                case 'S':
                case 's':
                    if (type == null)
                    {
                        return negative?(short)(-value):(short)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'L':
                case 'l':
                    if (type == null)
                    {
                        return negative ? (long)(-value) : (long)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'I':
                case 'i':
                    if (type == null)
                    {
                        return negative ? (int)(-value) : (int)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'F':
                case 'f':
                    if (type == null)
                    {
                        return negative ? (float)(-value) : (float)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'D':
                case 'd':
                    if (type == null)
                    {
                        return negative ? (double)(-value) : (double)value;
                    }
                    hasNext = false;
                    goto L4;
                case 'M':
                case 'm':
                    if (type == null)
                        return negative ? (-value) : value;
                    hasNext = false;
                    goto L4;
                // A T suffix turns the digits into a DateTime through GetDateTime(long). It is
                // rejected with a plain Exception when a fraction was read or the target type is
                // anything other than DateTime.
                case 'T':
                case 't':
                    if (type != null && type != typeof(DateTime) || decimalCount > 0)
                        throw new Exception();
                    helper.AcceptOffset();
                    return GetDateTime((long)value);
                default:
                    goto L4;
                }
            }
L4:
            if (hasNext)
                helper.AcceptOffset(-1);
            else
                helper.AcceptOffset();

            // Untyped numbers: a fraction gives decimal, a magnitude below int.MaxValue gives int,
            // and below long.MaxValue gives long; anything larger stays decimal. So "42" gives int
            // 42 and "3000000000" gives long.
            if (type == null || type == typeof(object))
            {
                if (decimalCount > 0)
                    return negative ? (-value) : value;

                if (value < MAX_INT)
                    return negative ? (int)(-value) : (int)value;
                else if (value < MAX_LONG)
                    return negative ? (long)(-value) : (long)value;
                return negative ? (-value) : value;
            }
            else
            {
                // Casts the decimal by the target's type code. For an enum target, the code is its
                // underlying type's, and Enum.ToObject then boxes the result as the enum. A
                // decimal outside an integer type's range throws OverflowException on the cast,
                // and unlisted type codes such as Boolean throw.
                TypeCode typeCode = Type.GetTypeCode(type);
                object returnValue;
                switch (typeCode)
                {
                case TypeCode.Byte:
                    returnValue = (byte)value;
                    break;
                case TypeCode.SByte:
                    returnValue = negative?(sbyte)(-value):(sbyte)value;
                    break;
                case TypeCode.Char:
                    returnValue = (char)value;
                    break;
                case TypeCode.Int16:
                    returnValue = negative ? (short)(-value) : (short)value;
                    break;
                case TypeCode.UInt16:
                    returnValue = (ushort)value;
                    break;
                case TypeCode.Int32:
                    returnValue = negative ? (int)(-value) : (int)value;
                    break;
                case TypeCode.UInt32:
                    returnValue = (uint)value;
                    break;
                case TypeCode.Int64:
                    returnValue = negative ? (long)(-value) : (long)value;
                    break;
                case TypeCode.UInt64:
                    returnValue = (ulong)value;
                    break;
                case TypeCode.Single:
                    returnValue = negative ? (float)(-value) : (float)value;
                    break;
                case TypeCode.Double:
                    returnValue = negative ? (double)(-value) : (double)value;
                    break;
                case TypeCode.Decimal:
                    returnValue = negative ? (- value) : value;
                    break;
                case TypeCode.DateTime:
                    returnValue = GetDateTime((long)value);
                    break;
                case TypeCode.String:
                    returnValue = value.ToString();
                    break;
                default:
                    throw new JsonSerializeException(false, "值“{0}”无法转化为类型：{1}", value, type.FullName);
                }

                if (type.IsEnum)
                    return Enum.ToObject(type, returnValue);
                return returnValue;
            }
        }

        /// <summary>
        /// Decodes the numeric date form written by GetDateTime(DateTime). Up to 8 digits are
        /// yyyyMMdd; up to 14 digits add HHmmss. Each part takes two digits from the right, and the
        /// year takes the rest. Larger values throw, and out-of-range parts make the DateTime
        /// constructor throw.
        /// </summary>
        private DateTime GetDateTime(long value)
        {
            if (value <= 99999999L)
            {
                int year = (int)value / 10000;
                int month = (int)value % 10000 / 100;
                int day = (int)value % 100;
                return new DateTime(year, month, day);
            }
            else if (value <= 99999999999999L)
            {
                int second = (int)(value % 100);
                value /= 100;
                int minute = (int)(value % 100);
                value /= 100;
                int hour = (int)(value % 100);
                value /= 100;
                int day = (int)(value % 100);
                value /= 100;
                int month = (int)(value % 100);
                value /= 100;
                int year = (int)(value % 10000);
                return new DateTime(year, month, day, hour, minute, second);
            }
            throw new JsonSerializeException(false, "错误的时间值：{0}", value);
        }

        /// <summary>
        /// Inverse of the decoder: yyyyMMdd as a number, widened to yyyyMMddHHmmss only when hour,
        /// minute or second is non-zero. Milliseconds are dropped, so a value at midnight gives 8
        /// digits and any other whole-second time gives 14.
        /// </summary>
        private long GetDateTime(DateTime time)
        {
            long returnValue = time.Year * 10000 + time.Month * 100 + time.Day;
            if (time.Hour != 0 || time.Minute != 0 || time.Second != 0)
                returnValue = returnValue * 1000000 + time.Hour * 10000 + time.Minute * 100 + time.Second;
            return returnValue;
        }

        /// <summary>
        /// Characters that may directly follow a true, false or null literal; CheckFlag rejects the
        /// literal if anything else follows.
        /// </summary>
        bool CheckCharEnd(char ch)
        {
            switch (ch)
            {
            case ',':
            case ']':
            case '}':
            case CT_CH_SPACE:
            case CT_CH_SPACE1:
            case CT_CH_SPACE2:
            case CT_CH_SPACE3:
                return true;
            }
            return false;
        }
        /// <summary>
        /// Save and restore pairs for parent and valueDic. Callers keep the returned value and pass
        /// it back after the nested read, so each nesting level sees its own state.
        /// SaveObjectValues also clears valueDic so the next AddValue starts a new dictionary.
        /// </summary>
        object SaveParent(object newParent)
        {
            object oldValue = this.parent;
            this.parent = newParent;
            return oldValue;
        }

        void RestoreParent(object oldParent)
        {
            this.parent = oldParent;
        }

        object SaveObjectValues()
        {
            object oldValue = this.valueDic;
            this.valueDic = null;
            return oldValue;
        }

        void RestoreObjectValues(object oldValues)
        {
            this.valueDic = oldValues as Dictionary<string, object>;
        }

        /// <summary>
        /// Reads a braced object. The instance is created only when the first member is reached,
        /// because a first member named class may name a more specific type. Member values are
        /// collected into a fresh valueDic with AddValue, then pushed into the instance in one
        /// SetPropValues call before the caller's dictionary is restored.
        /// </summary>
        private object ReadObject(DeserializeHelper helper, Type type, IJsonObjectCreator creator, IDefinedTypeList additions)
        {
            this.SkipSpace(helper);
            char ch;
            if (!helper.NextChar(out ch) || ch != '{')
                throw new JsonSerializeException(false, "读取不到“{{”");

            this.SkipSpace(helper);

            object instance = null;
            object oldObjValues = this.SaveObjectValues();
            IJsonObject proxy = null;
            if (type != null && creator == null && additions != null)
                creator = additions.GetObjectCreator(type);

            while (helper.NextChar(out ch))
            {
                if (ch == '}')
                    goto L2;
                // SkipSpace left the token start on this character, so rewinding lets ReadAttrName
                // see the key from its first character.
                helper.CancelOffset();

                string propName = this.ReadAttrName(helper, true);

                this.SkipSpace(helper);
                if (!helper.NextChar(out ch) || ch != ':')
                    throw new JsonSerializeException(false, "读取不到“:”");

                object value;
                if (proxy == null)//说明还没有创建实例，第一个元素未必是类型
                {
                    bool typeChecked;
                    // Only a first member called exactly class (case-sensitive) is a type tag, and
                    // its value must be a string naming a resolvable type. When an expected type
                    // is given, the named type must be that type, derive from it, or be its
                    // registered proxy; otherwise this throws. The tag is not added to the values.
                    if (propName == "class")
                    {
                        value = this.ReadValue(helper, typeof(string), null, additions);
                        if (!(value is string))
                            throw new JsonSerializeException(false, "attrValue的值（“{0}”）不是字符串", value);

                        Type reType = GetTypeFromString(type, value as string, additions);
                        if (type != null && reType != type && !JsonInnerHelper.Extends(reType, type)
                            && !(JsonInnerHelper.Extends(reType, typeof(IJsonObjectProxy))
                                && reType == GetProxyType(type, additions)))
                            throw new JsonSerializeException(false, "类型（{0}）不支持反序列化！", type);
                        type = reType;
                        typeChecked = true;
                    }
                    else
                    {
                        {
                            // Without a tag, the proxy registered for the expected type, if any,
                            // is created instead of the type itself.
                            if (type != null)
                            {
                                Type reType = this.GetProxyType(type, additions);
                                if (reType != null)
                                    type = reType;
                            }
                            typeChecked = false;
                        }
                    }

                    // A creator may supply the instance. An untyped or object target becomes a
                    // JsonObject unless the creator supplied something. An instance that is not an
                    // IJsonObject is wrapped in a JsonObjectProxy so values can be set uniformly.
                    if (creator != null)
                        instance = creator.CreateObject(type);

                    if (type == null || type == typeof(object))
                        type = instance == null ? typeof(JsonObject) : instance.GetType();

                    if (instance == null)
                        instance = this.CreateInstance(type);

                    proxy = instance as IJsonObject;
                    if (proxy == null)
                    {
                        proxy = new JsonObjectProxy(instance);
                    }
                    if (typeChecked)
                        goto L1;
                }

                // The member's expected type and creator come from the creator first, then from
                // the object. parent is the instance while the value is read. A repeated key
                // replaces the earlier value, with keys compared case-insensitively.
                IJsonObjectCreator subCreator = null;
                Type elementType = null;
                if (creator != null)
                    creator.GetPropertyCreator(propName, ref subCreator, ref elementType);
                if (elementType == null)
                    elementType = proxy == null ? ((IJsonObjectInfo)this).GetPropType(type, propName) : proxy.GetPropType(this, propName);
                if (subCreator == null && instance is IJsonPropCreatorSupport)
                    subCreator = ((IJsonPropCreatorSupport)instance).GetPropCreator(propName);
                object oldValue = SaveParent(instance);
                value = this.ReadValue(helper, elementType, subCreator, additions);
                RestoreParent(oldValue);
                ((IJsonObjectInfo)this).AddValue(propName, value);

L1:
                if (this.CheckReadComma(helper))
                {
                    this.SkipSpace(helper);
                    continue;
                }

                // Without a comma, the closing brace must follow; anything else throws.
                if (helper.NextChar(out ch) && ch == '}')
                    break;

                throw new JsonSerializeException(false, "读取不到“}}”");
            }
// With no instance yet, the object had no members, so the instance is created without setting any
// property and returned as is.
L2:
            if (proxy == null)
            {
                if (creator != null)
                    instance = creator.CreateObject(type);

                if (instance == null)
                    instance = CreateInstance(type == null ? typeof(JsonObject) : type);
                this.RestoreObjectValues(oldObjValues);
                return instance;
            }
            proxy.SetPropValues(this);
            this.RestoreObjectValues(oldObjValues);
            return (proxy is IJsonObjectProxy) ? (proxy as IJsonObjectProxy).Instance : proxy;
        }

        /// <summary>
        /// Consumes a comma when it is the next significant character and returns true. Otherwise
        /// it steps back so the character is read again, and returns false.
        /// </summary>
        private bool CheckReadComma(DeserializeHelper helper)
        {
            this.SkipSpace(helper);
            char ch;
            bool hasNext = false;
            if ((hasNext = helper.NextChar(out ch)) && ch == ',')
            {
                helper.AcceptOffset();
                return true;
            }
            if (hasNext)
                helper.AcceptOffset(-1);
            return false;
        }

        /// <summary>
        /// Reads an object key or enum name. A double quote hands over to ReadString. Otherwise
        /// leading whitespace is discarded by moving the token start past it, and the name runs
        /// until whitespace, ':' or '.', which is stepped back for the caller.
        /// </summary>
        private string ReadAttrName(DeserializeHelper helper, bool checkEndChar)
        {
            bool beginRead = false;
            bool hasNext = false;
            char ch;
            while (hasNext = helper.NextChar(out ch))
            {
                switch (ch)
                {
                case CT_CH_SPACE:
                case CT_CH_SPACE1:
                case CT_CH_SPACE2:
                case CT_CH_SPACE3:
                    if (beginRead) goto L2;
                    helper.AcceptOffset();
                    break;
                case ':':
                case '.':
                    // A ':' or '.' before any name character means the key is empty, which throws.
                    if (!beginRead)
                        throw new JsonSerializeException(false, "在读取Json对象Key的时候，意外的读取到错误的字符：{0}", ch);
                    goto L2;
                case '"':
                    if (beginRead)
                        throw new JsonSerializeException(false, "在读取Json对象Key的时候，意外的读取到错误的字符：{0}", ch);
                    helper.AcceptOffset(-1);
                    return this.ReadString(helper);
                default:
                    // Bare names consist of ASCII letters, digits, '_' and '-'. With checkEndChar
                    // true, as for object keys and enum type names, any other character throws.
                    // ReadEnum passes false for the member name, so it may end at ',', ']' or '}'.
                    if ((ch >= '0' && ch <= '9')
                        || (ch >= 'a' && ch <= 'z')
                        || (ch >= 'A' && ch <= 'Z')
                        || ch == '_'
                        || ch == '-')
                    {
                        beginRead = true;
                        continue;
                    }
                    else if (checkEndChar || !beginRead)
                    {
                        throw new JsonSerializeException(false, "在读取Json对象Key的时候，意外的读取到错误的字符：{0}", ch);
                    }
                    goto L2;
                }
            }
L2:
            string retValue = helper.ReadCurrentString(0, -1);
            if (hasNext)
                helper.AcceptOffset(-1);
            return retValue;
        }

        /// <summary>
        /// Matches the rest of a literal whose first letter the caller already read, such as "rue"
        /// after 't'. The literal must be followed by end of input or a CheckCharEnd character,
        /// which is stepped back; "trueX" fails.
        /// </summary>
        private bool CheckFlag(DeserializeHelper helper, string flag)
        {
            char ch;
            for (int i = 0; i < flag.Length; i++)
            {
                if (!helper.NextChar(out ch) || ch != flag[i])
                    return false;
            }
            if (!helper.NextChar(out ch))
                return true;
            if (CheckCharEnd(ch))
            {
                helper.AcceptOffset(-1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads one value of any kind by its first significant character. Brackets, quotes and
        /// digits are stepped back so the specific reader sees them. Returns null at end of input.
        /// </summary>
        private object ReadValue(DeserializeHelper helper, Type type, IJsonObjectCreator creator, IDefinedTypeList additions)
        {
            this.SkipSpace(helper);
            char ch;
            while (helper.NextChar(out ch))
            {
                switch (ch)
                {
                case '{':
                    helper.AcceptOffset(-1);
                    return this.ReadObject(helper, type, creator, additions);
                case '[':
                    helper.AcceptOffset(-1);
                    if (type != null)
                    {
                        Type proxyType = GetProxyType(type, additions);
                        if (proxyType != null)
                            type = proxyType;
                    }
                    return this.ReadArray(helper, type, creator, additions);
                case 't':
                    // When a literal does not match, the break leaves the switch; since t, f, n
                    // and u are letters, the value is then read as an enum token.
                    if (this.CheckFlag(helper, "rue") == false)
                        break;
                    return true;
                case 'f':
                    if (this.CheckFlag(helper, "alse") == false)
                        break;
                    return false;
                case 'n':
                    if (this.CheckFlag(helper, "ull") == false)
                        break;
                    return null;
                case 'u':
                    if (this.CheckFlag(helper, "ndefined") == false)
                        break;
                    return null;
                // A number must start with '-' or a digit; '+' and a leading '.' reach the
                // invalid-character error.
                case '-':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    helper.AcceptOffset(-1);
                    return this.ReadNumber(helper, type);
                case '\"':
                case '\'':
                    helper.AcceptOffset(-1);
                    string retValue = this.ReadString(helper);
                    // A quoted string read for a DateTime target is parsed with DateTime.TryParse;
                    // a string it cannot parse throws.
                    if (type == typeof(DateTime))
                    {
                        DateTime temp;
                        if (DateTime.TryParse(retValue, out temp))
                            return temp;
                        throw new JsonSerializeException(false, "无效的时间字符串：{0}", retValue);
                    }
                    return retValue;
                case '/':
                    this.CheckSkinComment(helper, ch);
                    continue;
                }
                // Any other ASCII letter starts a TypeName.Member enum token.
                if (ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z')
                {
                    return ReadEnum(helper, additions);
                }
                throw new JsonSerializeException(false, "读取到无效的字符：{0}", ch);
            }
            return null;
        }

        /// <summary>
        /// Reads a TypeName.Member token. ReadValue consumed the first letter, but the token start
        /// still points at it, so ReadAttrName's result includes it. The type must resolve through
        /// the registries and be an enum. Enum.Parse matches the member case-insensitively, so
        /// Color.red gives Color.Red.
        /// </summary>
        private object ReadEnum(DeserializeHelper helper, IDefinedTypeList additions)
        {
            string typeName = ReadAttrName(helper, true);
            Type type = GetTypeFromString(null, typeName, additions);
            if (!type.IsEnum)
                throw new JsonSerializeException(false, "类型“{0}”不是枚举。", type.ToString());

            SkipSpace(helper);
            char ch;
            if (!helper.NextChar(out ch) || ch != '.')
                throw new JsonSerializeException(false, "读取不到“.”");
            helper.AcceptOffset();

            string enumName = ReadAttrName(helper, false);
            return Enum.Parse(type, enumName, true);
        }

        /// <summary>
        /// Called after a '/' was read. The next character must be '*' for a block comment or '/'
        /// for a line comment; anything else throws.
        /// </summary>
        private void CheckSkinComment(DeserializeHelper helper, char ch)
        {
            if (ch == '/')
            {
                int flag = 0;

                if (helper.NextChar(out ch))
                {
                    if (ch == '*')
                        flag = 1;
                    else if (ch == '/')
                        flag = 2;
                }
                if (flag > 0)
                {
                    helper.AcceptOffset();
                    this.SkinComment(helper, flag == 2);
                }
                else
                    throw new JsonSerializeException(false, "读取到无效的字符：/");
            }
        }

        private void SkinComment(DeserializeHelper helper, bool enter)
        {
            char ch;
            if (enter)
            {
                while (helper.NextChar(out ch))
                {
                    if (ch == '\n')
                        break;
                }
            }
            else
            {
                while (helper.NextChar(out ch))
                {
                    if (ch == '*' && helper.NextChar(out ch))
                    {
                        if (ch == '/')
                        {
                            break;
                        }
                        else
                        {
                            helper.AcceptOffset(-1);
                        }
                    }
                }
            }
            helper.AcceptOffset();
        }

        /// <summary>
        /// Looks in the per-call additions, then definedTypes, then the Name of a JsonSerializable
        /// attribute declared directly on the type; inherited attributes are not consulted. With
        /// checkExist a miss throws; otherwise it returns null.
        /// </summary>
        string GetTypeString(Type type, IDefinedTypeList additions, bool checkExist)
        {
            string rtnString;
            if (additions != null && (rtnString = additions.GetTypeString(type)) != null)
                return rtnString;
            rtnString = this.definedTypes == null ? null : definedTypes.GetTypeString(type);
            if (rtnString == null)
            {
                JsonSerializableAttribute[] attributes = type.GetCustomAttributes(typeof(JsonSerializableAttribute), false) as JsonSerializableAttribute[];
                if (attributes != null && attributes.Length > 0)
                    rtnString = attributes[0].Name;
            }
            if (checkExist && rtnString == null)
                throw new JsonSerializeException(true, "类型“{0}”不是预设类型！", type.FullName);
            return rtnString;
        }

        /// <summary>
        /// Per-call additions take precedence over the constructor's list; returns null when
        /// neither has a proxy.
        /// </summary>
        Type GetProxyType(Type srcType, IDefinedTypeList additions)
        {
            Type rtnType;
            if (additions != null && (rtnType = additions.GetProxyType(srcType)) != null)
                return rtnType;
            return this.definedTypes == null ? null : definedTypes.GetProxyType(srcType);
        }
        /// <summary>
        /// Same lookup order as GetProxyType, but a name neither list resolves throws instead of
        /// returning null.
        /// </summary>
        Type GetTypeFromString(Type defaultType, string typeString, IDefinedTypeList additions)
        {
            Type type;
            if (additions != null && (type = additions.GetTypeFromString(defaultType, typeString)) != null)
                return type;
            if ((type = this.definedTypes == null ? null : definedTypes.GetTypeFromString(defaultType, typeString)) == null)
                throw new JsonSerializeException(false, "找不到“{0}”对应的类型！", typeString);
            return type;
        }

        /// <summary>
        /// Uses the parameterless constructor, public or not; Activator throws when the type has
        /// none.
        /// </summary>
        object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type, instFlags, null, null, null);
        }

        /// <summary>
        /// Picks the array object that will receive read or converted elements. IJsonArray types
        /// are created directly. One-dimensional CLR arrays get a JsonArrayProxy over a one-element
        /// array of the element type. IList types are created and wrapped in a JsonListProxy. A
        /// null or object type gets a JsonArrayProxy with no array, and any other type, including
        /// multi-dimensional arrays, throws.
        /// </summary>
        IJsonArray CreateArrayInstance(Type type)
        {
            IJsonArray array;
            if (type != null && type != typeof(object))
            {
                if (JsonInnerHelper.Extends(type, typeof(IJsonArray)))
                {
                    array = this.CreateInstance(type) as IJsonArray;
                }
                else if (type.IsArray && type.GetArrayRank() == 1)
                {
                    array = new JsonArrayProxy(Array.CreateInstance(type.GetElementType(), 1));
                }
                else if (JsonInnerHelper.Extends(type, typeof(System.Collections.IList)))
                {
                    array = new JsonListProxy((System.Collections.IList)this.CreateInstance(type));
                }
                else
                {
                    throw new JsonSerializeException(false, "类型“{0}”不是支持JSON反序列化的数组类型！", type.FullName);
                }
            }
            else
                array = new JsonArrayProxy(null);
            return array;
        }

        /// <summary>
        /// Reading cursor with two positions: bufferFirst marks the start of the current token and
        /// bufferOffset the next character to read. Characters from bufferFirst onward must stay
        /// available, so a reader can rewind with CancelOffset or slice the token with
        /// ReadCurrentString.
        /// </summary>
        private abstract class DeserializeHelper
        {
            protected int bufferFirst;
            protected int bufferOffset;

            public abstract bool NextChar(out char ch);

            /// <summary>
            /// Returns the characters from bufferFirst + beginOffset up to bufferOffset +
            /// endOffset, exclusive. Callers pass a negative endOffset to drop a terminator they
            /// already read.
            /// </summary>
            public abstract string ReadCurrentString(int beginOffset, int endOffset);

            /// <summary>
            /// Commits what has been read: the token start moves up to the read position.
            /// </summary>
            public void AcceptOffset()
            {
                bufferFirst = bufferOffset;
            }
            /// <summary>
            /// Moves the read position first, usually by -1 to give back the character just
            /// examined, then commits there, so that character begins the next token.
            /// </summary>
            public void AcceptOffset(int increment)
            {
                bufferOffset += increment;
                bufferFirst = bufferOffset;
            }

            /// <summary>
            /// Rewinds the read position to the token start so the token is read again.
            /// </summary>
            public void CancelOffset()
            {
                bufferOffset = bufferFirst;
            }
        }

        /// <summary>
        /// Cursor over an in-memory string; both positions are plain indexes into it.
        /// </summary>
        private class StringDeserializeHelper : DeserializeHelper
        {
            string value;
            public StringDeserializeHelper(string value)
            {
                this.value = value;
            }
            /// <summary>
            /// At the end it returns false with '\0' and leaves the position unchanged, so repeated
            /// calls keep returning false.
            /// </summary>
            public override bool NextChar(out char ch)
            {
                if (bufferOffset >= value.Length)
                {
                    ch = '\0';
                    return false;
                }
                ch = value[bufferOffset++];
                return true;
            }

            public override string ReadCurrentString(int beginOffset, int endOffset)
            {
                int offset = bufferFirst + beginOffset;
                return value.Substring(offset, bufferOffset + endOffset - offset);
            }
        }

        /// <summary>
        /// Stream cursor that reads in 1024-char blocks. Normally one buffer holds the data and is
        /// compacted before each refill by moving the current token to its front. When a token
        /// fills the whole buffer, it switches to a list of 1024-char segments addressed by
        /// absolute position. It returns to one buffer once the token is consumed, or is short and
        /// lies in the last segment.
        /// </summary>
        private class StreamDeserializeHelper : DeserializeHelper
        {
            StreamReader reader;

            /// <summary>
            /// Only one of buffer and bufferList is non-null at a time: buffer in single-buffer
            /// mode, bufferList in segmented mode.
            /// </summary>
            char[][] bufferList;
            char[] buffer;
            const int BUFSIZE = 1024;

            /// <summary>
            /// Index of the last character read into storage; -1 when storage is empty.
            /// </summary>
            int bufferLast = -1;

            public StreamDeserializeHelper(StreamReader reader)
            {
                this.reader = reader;
                buffer = new char[BUFSIZE];
            }

            public override bool NextChar(out char ch)
            {
                while (true)
                {
                    if (buffer != null)
                    {
                        // More input is read only when the read position has passed the last
                        // stored character.
                        if (bufferOffset > bufferLast)
                        {
                            if (bufferFirst == 0)
                            {
                                // The token starts at 0 and fills all 1024 slots, so compaction
                                // cannot make room. The buffer becomes segment 0 and the segmented
                                // path below takes over.
                                if (bufferLast == buffer.Length - 1)
                                {
                                    bufferList = new char[64][];
                                    bufferList[0] = buffer;
                                    buffer = null;
                                    continue;
                                }
                            }
                            else if (bufferLast >= bufferFirst)
                            {
                                // Moves the unfinished token to the front and shifts all three
                                // positions by the same amount. With bufferFirst 1000 and
                                // bufferLast 1023, 24 characters move to 0..23, bufferLast becomes
                                // 23 and the read position 24.
                                Array.Copy(buffer, bufferFirst, buffer, 0, bufferLast - bufferFirst + 1);
                                bufferLast -= bufferFirst;
                                bufferOffset -= bufferFirst;
                                bufferFirst = 0;
                            }
                            else
                            {
                                // Everything read was already accepted, so the buffer is simply
                                // emptied.
                                bufferOffset = bufferFirst = 0;
                                bufferLast = -1;
                            }
                            // Fills from just after the last stored character to the end of the
                            // buffer; a zero count means end of input.
                            int readCount = reader.Read(buffer, bufferLast+1 , buffer.Length - 1 - bufferLast);
                            if (readCount == 0)
                            {
                                ch = '\0';
                                return false;
                            }
                            bufferLast += readCount;
                        }
                        ch = buffer[bufferOffset++];
                        return true;
                    }

                    // Segmented mode: a stored character is returned from its segment below;
                    // otherwise storage is reorganised or extended first.
                    if (bufferOffset <= bufferLast)
                    {
                        break;
                    }
                    int bufferIndex = bufferLast / BUFSIZE;
                    // The token is fully consumed, so the segment holding the last character is
                    // reused, emptied, as the single buffer.
                    if (bufferFirst > bufferLast)
                    {
                        buffer = bufferList[bufferIndex];
                        bufferList = null;
                        bufferOffset = bufferFirst = 0;
                        bufferLast = -1;
                        continue;
                    }
                    else if (bufferLast - bufferFirst + 16 < BUFSIZE
                        && bufferFirst / BUFSIZE == bufferIndex)
                    {
                        // A pending token of at most 1008 characters that lies in the last segment
                        // lets that segment become the single buffer again, with positions rebased
                        // to its start. A token from 2050 to 2060 lies in segment 2, which starts
                        // at 2048, so the positions become 2 to 12.
                        buffer = bufferList[bufferIndex];
                        bufferList = null;

                        int start = bufferIndex * BUFSIZE;
                        bufferFirst -= start;
                        bufferOffset -= start;
                        bufferLast -= start;
                        continue;
                    }

                    // Otherwise it stays segmented. lastAdd is true when the last segment is full,
                    // so the next read needs a new segment.
                    int lastIndex = bufferIndex + 1;
                    bool lastAdd = (bufferLast + 1) % BUFSIZE == 0;
                    // When the token starts past position 1024, whole segments before it are
                    // dropped. The list is shifted down and all positions are rebased by that many
                    // blocks. The array that was segment 0 is recycled into the slot after the
                    // last kept segment.
                    if (bufferFirst > BUFSIZE)
                    {
                        int move = bufferFirst / BUFSIZE;
                        char[] tmpbuffer = bufferList[0];
                        lastIndex -= move;
                        Array.Copy(bufferList, move, bufferList, 0, lastIndex);
                        move *= BUFSIZE;
                        bufferFirst -= move;
                        bufferOffset -= move;
                        bufferLast -= move;
                        bufferList[lastIndex] = tmpbuffer;
                    }
                    else if (lastAdd)
                    {
                        // 满了，则需要增加新的buffer
                        if (bufferList != null && lastIndex >= bufferList.Length)
                        {
                            // The segment list grows by 32 slots, by 128 once past 1024 segments,
                            // and by 1024 once past 10240 segments.
                            int add = 32;
                            if (lastIndex > BUFSIZE)
                            {
                                if (lastIndex < 10 * BUFSIZE)
                                    add = 128;
                                else
                                    add = BUFSIZE;
                            }
                            Array.Resize<char[]>(ref bufferList, lastIndex + add);
                        }
                        bufferList[lastIndex] = new char[BUFSIZE];
                    }
                    char[] readBuffer;
                    int readOffset, readLength;
                    // Reads either into the start of the fresh segment or into the free tail of
                    // the last partial one.
                    if (lastAdd)
                    {
                        readBuffer = bufferList[lastIndex];
                        readOffset = 0;
                        readLength = BUFSIZE;
                    }
                    else
                    {
                        readBuffer = bufferList[lastIndex - 1];
                        readOffset = bufferLast % BUFSIZE + 1;
                        readLength = BUFSIZE - readOffset;
                    }
                    int readLen = reader.Read(readBuffer, readOffset, readLength);
                    if (readLen == 0)
                    {
                        ch = '\0';
                        return false;
                    }
                    bufferLast += readLen;
                }

                // Splits the absolute position into segment and slot; position 2050 is slot 2 of
                // segment 2.
                int index1 = bufferOffset / BUFSIZE;
                int index2 = bufferOffset % BUFSIZE;
                ch = bufferList[index1][index2];
                bufferOffset++;
                return true;
            }

            /// <summary>
            /// In single-buffer mode it slices directly. In segmented mode it copies the range
            /// piece by piece across segment boundaries: 10 characters from position 1020 take the
            /// last 4 of segment 0 and the first 6 of segment 1.
            /// </summary>
            public override string ReadCurrentString(int beginOffset, int endOffset)
            {
                int offset = bufferFirst + beginOffset;
                int len = bufferOffset + endOffset - offset;
                if (buffer != null)
                {
                    return new string(buffer, offset, len);
                }

                char[] chars = new char[len];
                int retPos = 0;
                int bufferIndex = offset / BUFSIZE;
                int charIndex = offset % BUFSIZE;
                int copyLen = BUFSIZE - charIndex;

                while (len > 0)
                {
                    if (copyLen > len)
                        copyLen = len;
                    Array.Copy(bufferList[bufferIndex], charIndex, chars, retPos, copyLen);
                    retPos += copyLen;
                    len -= copyLen;
                    bufferIndex++;
                    charIndex = 0;
                    copyLen = BUFSIZE;
                }
                return new string(chars);
            }
        }

        /// <summary>
        /// ReadString uses None, SingleQuote and DoubleQuote to track which quote opened the
        /// string.
        /// </summary>
        enum StateFlag : byte
        {
            None,
            Object,
            Array,
            SingleQuote,
            DoubleQuote,
            AttrName,
            AttrValue
        }

        #region IJsonObjectInfo Members

        /// <summary>
        /// With no dictionary yet, every lookup misses.
        /// </summary>
        bool IJsonObjectInfo.TryGetValue(string name, out object value)
        {
            if (valueDic != null)
                return valueDic.TryGetValue(name, out value);
            value = null;
            return false;
        }

        object IJsonObjectInfo.GetValue(string name)
        {
            object value;
            if (this.valueDic != null && valueDic.TryGetValue(name, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Converts the stored value to T through ConvertValue. defaultValue is returned only when
        /// the name is absent, not when the stored value is null.
        /// </summary>
        T IJsonObjectInfo.GetValue<T>(string name, T defaultValue)
        {
            object value;
            if (this.valueDic != null && this.valueDic.TryGetValue(name, out value))
                return ConvertValue<T>(value);
            return defaultValue;
        }

        /// <summary>
        /// The dictionary is created on the first add with a case-insensitive ordinal comparer.
        /// "Name" and "name" are therefore the same key, and a later add replaces the earlier
        /// value.
        /// </summary>
        void IJsonObjectInfo.AddValue(string name, object value)
        {
            if (this.valueDic == null)
            {
                this.valueDic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            }
            valueDic[name] = value;
        }

        bool IJsonObjectInfo.RemoveValue(string name)
        {
            return this.valueDic != null && valueDic.Remove(name);
        }

        /// <summary>
        /// Builds a type's name-to-property map by reflection. A JsonSerializable attribute,
        /// inherited ones included, decides whether properties without a JsonField attribute are
        /// included; with no such attribute all are included. It also decides whether generated
        /// names start lowercase. Only properties with both a getter and a setter count, and
        /// JsonIgnore removes one.
        /// </summary>
        private static StringDictionary<JsonFieldAttribute> GetJsonProperties(Type type)
        {
            bool allProps = true;

            JsonSerializableAttribute[] attributes = type.GetCustomAttributes(typeof(JsonSerializableAttribute), true)
                as JsonSerializableAttribute[];
            JsonSerializableAttribute serializableAttr = attributes != null && attributes.Length > 0 ? attributes[0] : null;
            if (serializableAttr != null)
                allProps = attributes[0].AllProperties;

            PropertyInfo[] props = type.GetProperties(propFlags);
            int propLength = props.Length;
            StringDictionary<JsonFieldAttribute> retDic = new StringDictionary<JsonFieldAttribute>(true, propLength);
            for (int i = 0; i < propLength; i++)
            {
                PropertyInfo tempProp = props[i];
                if (!tempProp.CanWrite || !tempProp.CanRead)
                    continue;

                JsonIgnoreAttribute[] ignoreAttrs = tempProp.GetCustomAttributes(typeof(JsonIgnoreAttribute), true)
                    as JsonIgnoreAttribute[];
                if (ignoreAttrs != null && ignoreAttrs.Length > 0)
                    continue;

                JsonFieldAttribute[] fieldAttrs = tempProp.GetCustomAttributes(typeof(JsonFieldAttribute), true)
                    as JsonFieldAttribute[];
                JsonFieldAttribute attr = fieldAttrs != null && fieldAttrs.Length > 0 ? fieldAttrs[0] : null;

                if (fieldAttrs != null && fieldAttrs.Length > 0)
                {
                    attr = fieldAttrs[0];
                    // A JsonField attribute without a name takes the property's name, lowercased
                    // first if the type asks for that.
                    if (string.IsNullOrEmpty(attr.Name))
                        attr.Name = GetName(serializableAttr != null && serializableAttr.FirstSmallLetter, tempProp.Name);
                }
                else if (allProps)
                {
                    attr = new JsonFieldAttribute(GetName(serializableAttr != null && serializableAttr.FirstSmallLetter, tempProp.Name));
                }

                if (attr != null)
                {
                    attr.ObjectProperty = tempProp;
                    // JsonInnerHelper.CheckDefaultValue may replace the default for the property
                    // type. The result is what GetProperties compares against and what
                    // SetProperties falls back to.
                    object defValue = attr.DefaultValue;
                    if (JsonInnerHelper.CheckDefaultValue(ref defValue, tempProp.PropertyType))
                        attr.DefaultValue = defValue;
                    retDic.Add(attr.Name, attr);
                }
            }
            return retDic;
        }

        /// <summary>
        /// Lowercases only an ASCII uppercase first letter, so "UserName" gives "userName"; other
        /// names are returned unchanged.
        /// </summary>
        private static string GetName(bool isSmallLeterFirst, string name)
        {
            if (isSmallLeterFirst && name != null && name.Length > 0)
            {
                char ch = name[0];
                if (ch >= 'A' && ch <= 'Z')
                    name = ((char)(ch - 'A' + 'a')).ToString() + name.Substring(1);
            }
            return name;

        }

        /// <summary>
        /// Cached GetJsonProperties behind a reader-writer lock. A read lock serves hits. On a
        /// miss, the map is built with no lock held, and the writer lock stores it only if no other
        /// thread stored one meanwhile, so all callers end up with the same cached map.
        /// </summary>
        private StringDictionary<JsonFieldAttribute> GetPropertyInfos(Type type)
        {
            bool releaseLock = false;
            StringDictionary<JsonFieldAttribute> dic;
            try
            {
                typeLock.AcquireReaderLock(-1);
                releaseLock = true;//真正获得锁的标识，用于退出时释放锁
                if (!typeDic.TryGetValue(type, out dic))
                {
                    typeLock.ReleaseReaderLock();//lock升级要求，用于获取为空时释放读锁
                    releaseLock = false;//无锁

                    StringDictionary<JsonFieldAttribute> newDic = GetJsonProperties(type);
                    typeLock.AcquireWriterLock(-1);
                    try
                    {
                        if (!typeDic.TryGetValue(type, out dic))
                        {
                            typeDic.Add(type, newDic);
                            dic = newDic;
                        }
                    }
                    finally
                    {
                        typeLock.ReleaseWriterLock();
                    }
                }
            }
            finally
            {
                if (releaseLock)
                {
                    typeLock.ReleaseReaderLock();
                }
            }
            return dic;
        }

        /// <summary>
        /// Name matching is delegated to JsonInnerHelper.EqualsString; a null or empty list matches
        /// nothing.
        /// </summary>
        private bool InStringList(string name, string[] strList)
        {
            if (strList != null && strList.Length > 0)
            {
                foreach (string tempStr in strList)
                {
                    if (JsonInnerHelper.EqualsString(name, tempStr))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The JsonField attribute's DefinedType overrides the property's declared type. A null
        /// owner type or an unknown name gives null.
        /// </summary>
        Type IJsonObjectInfo.GetPropType(Type ownerType, string name)
        {
            if (ownerType != null)
            {
                StringDictionary<JsonFieldAttribute> dic = this.GetPropertyInfos(ownerType);
                JsonFieldAttribute attr;
                if (dic.TryGetValue(name, out attr))
                {
                    Type type = attr.DefinedType;
                    if (type == null)
                        type = attr.ObjectProperty.PropertyType;

                    return type;
                }
            }

            return null;
        }
        /// <summary>
        /// Pushes valueDic into the object's mapped properties by reflection. A missing name falls
        /// back to the property's default value. The exception is the
        /// JsonFieldAttribute.IgnoreDefault marker, compared by reference, which leaves the
        /// property untouched. Each value is converted to the property type through ConvertValue
        /// before being set.
        /// </summary>
        void IJsonObjectInfo.SetProperties(object value, params string[] ignorePropNames)
        {
            if (value == null)
                return;

            Type type = value.GetType();
            StringDictionary<JsonFieldAttribute> dic = this.GetPropertyInfos(type);
            if (dic != null && dic.Count > 0)
            {
                foreach (KeyValuePair<string, JsonFieldAttribute> pair in dic)
                {
                    if (InStringList(pair.Key, ignorePropNames))
                    {
                        continue;
                    }

                    object tempValue;
                    if (this.valueDic == null || !this.valueDic.TryGetValue(pair.Key, out tempValue))
                    {
                        tempValue = pair.Value.DefaultValue;
                        if (tempValue == JsonFieldAttribute.IgnoreDefault)
                            continue;
                    }
                    tempValue = this.ConvertValue(tempValue, pair.Value.ObjectProperty.PropertyType);
                    pair.Value.ObjectProperty.SetValue(value, tempValue, null);
                }
            }
        }

        /// <summary>
        /// Collects the object's mapped properties into valueDic, leaving out any value that
        /// object.Equals finds equal to its default, so a property still at its default is not
        /// written.
        /// </summary>
        void IJsonObjectInfo.GetProperties(object value, params string[] ignorePropNames)
        {
            if (value == null)
                return;

            Type type = value.GetType();
            StringDictionary<JsonFieldAttribute> dic = this.GetPropertyInfos(type);
            if (dic != null && dic.Count > 0)
            {
                foreach (KeyValuePair<string, JsonFieldAttribute> pair in dic)
                {
                    if (InStringList(pair.Key, ignorePropNames))
                    {
                        continue;
                    }

                    object tempValue = pair.Value.ObjectProperty.GetValue(value, null);
                    if (!object.Equals(tempValue, pair.Value.DefaultValue))
                            ((IJsonObjectInfo)this).AddValue(pair.Key, tempValue);
                }
            }
        }


        #endregion

        #region IJsonSerailizeInfo Members

        /// <summary>
        /// Null except while ReadObject or ReadArray is reading a member.
        /// </summary>
        object IJsonSerailizeInfo.Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Forwarded to the MultiStateInfo base class.
        /// </summary>
        object IJsonSerailizeInfo.State
        {
            get { return this.State; }
            set { this.State = value; }
        }

        object IJsonSerailizeInfo.this[string stateName]
        {
            get
            {
                return this[stateName];
            }
            set
            {
                this[stateName] = value;
            }
        }

        #endregion

        #region IJsonArrayInfo Members

        /// <summary>
        /// The slot through which IJsonArray implementations hand elements over in GetElementValues
        /// and take them in SetElementValues.
        /// </summary>
        object[] IJsonArrayInfo.Values
        {
            get { return this.arrayValues; }
            set { this.arrayValues = value; }
        }

        #endregion

        /// <summary>
        /// Enumerates a dictionary's pairs, treating a null dictionary as empty. Dispose clears the
        /// reference, so MoveNext returns false afterwards.
        /// </summary>
        class JsonObjectInfoEnumerator : System.Collections.IEnumerator,
            System.Collections.Generic.IEnumerator<KeyValuePair<string, object>>
        {
            Dictionary<string, object> dic;
            Dictionary<string, object>.Enumerator en;
            public JsonObjectInfoEnumerator(Dictionary<string, object> dic)
            {
                this.dic = dic;
                if (dic != null)
                    en = dic.GetEnumerator();
            }
            #region IEnumerator<KeyValuePair<string,object>> Members

            KeyValuePair<string, object> System.Collections.Generic.IEnumerator<KeyValuePair<string, object>>.Current
            {
                get { return en.Current; }
            }

            #endregion
            #region IDisposable Members

            void IDisposable.Dispose()
            {
                en.Dispose();
                dic = null;
            }

            #endregion

            #region IEnumerator Members

            object System.Collections.IEnumerator.Current
            {
                get { return dic == null ? null : (object)en.Current; }
            }

            bool System.Collections.IEnumerator.MoveNext()
            {
                return dic != null && en.MoveNext();
            }

            /// <summary>
            /// Re-creates the dictionary enumerator to start over.
            /// </summary>
            void System.Collections.IEnumerator.Reset()
            {
                en.Dispose();
                en = dic.GetEnumerator();
            }

            #endregion
        }

        /// <summary>
        /// Both enumerators walk the current valueDic, which holds the values of the object being
        /// written or read at that moment.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new JsonObjectInfoEnumerator(valueDic);
        }

        System.Collections.Generic.IEnumerator<KeyValuePair<string, object>> System.Collections.Generic.IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return new JsonObjectInfoEnumerator(valueDic);
        }
    }
}
