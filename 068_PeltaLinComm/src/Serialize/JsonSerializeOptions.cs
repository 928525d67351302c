/*
 * Holds the settings that steer JSON serialization: a flag set, a list of additional types, a
 * fallback type and an object creator. Each is a plain get/set property over a private field.
 * Internal code calls CheckInitOptions to unpack an options object into locals, so callers may
 * pass null to get all defaults.
 */
using System;

namespace PeltaLin.Comm.Serialize
{
    public class JsonSerializeOptions:MultiStateInfo
    {
        /// <summary>
        /// With null options the flag is JsonSerializeFlag.Default and the other three outputs are
        /// null. Otherwise each output is copied straight from its matching field without checks.
        /// </summary>
        internal static void CheckInitOptions(JsonSerializeOptions options,out JsonSerializeFlag flag,out IDefinedTypeList additionTypes,out Type defaultType,out IJsonObjectCreator creator)
        {
            if (options==null)
            {
                flag = JsonSerializeFlag.Default;
                additionTypes = null;
                defaultType = null;
                creator = null;
            }
            else
            {
                flag = options.Flags;
                additionTypes = options.AdditionTypes;
                defaultType = options.DefaultType;
                creator = options.objectCreator;
            }
        }

        internal const string CT_DefaultTypes = "DefaultTypes";

        public JsonSerializeOptions()
        {
        }

        public IDefinedTypeList AdditionTypes
        {
            get { return additionTypes; }
            set { additionTypes = value; }
        }

        public JsonSerializeFlag Flags
        {
            get { return flag; }
            set { flag = value; }
        }

        public Type DefaultType
        {
            get { return defaultType; }
            set { defaultType = value; }
        }

        public IJsonObjectCreator ObjectCreator
        {
            get { return objectCreator; }
            set { objectCreator = value; }
        }

        private IDefinedTypeList additionTypes;
        private JsonSerializeFlag flag;
        private Type defaultType;
        private IJsonObjectCreator objectCreator;
    }
}
