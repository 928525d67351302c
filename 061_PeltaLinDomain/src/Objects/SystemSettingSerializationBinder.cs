/*
 * Maps the type names found in a serialized stream onto the current SystemSetting, UserPrinter and
 * PrintModeEnum types. This also covers names from the PosTouch namespace. Generic names are
 * matched with Contains because they embed assembly-qualified arguments, while plain names must
 * match exactly.
 */
using System;
using System.Runtime.Serialization;

namespace PeltaLin.Domain.Objects
{
    public class SystemSettingSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName.Contains("System.Collections.Generic.Dictionary`2[[System.String, mscorlib")
                && (typeName.Contains("PeltaLin.Domain.Objects.SystemSetting") || typeName.Contains("PosTouch.SystemSetting")))
            {
                return typeof(System.Collections.Generic.Dictionary<string, PeltaLin.Domain.Objects.SystemSetting>);
            }
            else if (typeName.Contains("System.Collections.Generic.KeyValuePair`2[[System.String, mscorlib"))
            {
                return typeof(System.Collections.Generic.KeyValuePair<string, PeltaLin.Domain.Objects.SystemSetting>);
            }
            else if (typeName == "PeltaLin.Domain.Objects.SystemSetting" || typeName == "PosTouch.SystemSetting")
            {
                return typeof(PeltaLin.Domain.Objects.SystemSetting);
            }
            else if (typeName.Contains("System.Collections.Generic.List`1")
                && (typeName.Contains("PeltaLin.Domain.Objects.UserPrinter") || typeName.Contains("PosTouch.UserPrinter")))
            {
                return typeof(System.Collections.Generic.List<PeltaLin.Domain.Objects.UserPrinter>);
            }
            else if (typeName == "PeltaLin.Domain.Objects.UserPrinter" || typeName == "PosTouch.UserPrinter")
            {
                return typeof(PeltaLin.Domain.Objects.UserPrinter);
            }
            else if (typeName == "PeltaLin.Domain.Objects.PrintModeEnum")
            {
                return typeof(PeltaLin.Domain.Objects.PrintModeEnum);
            }
            // Other names fall back to Type.GetType, which returns null when the type cannot be
            // found.
            return Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
        }
    }
}
