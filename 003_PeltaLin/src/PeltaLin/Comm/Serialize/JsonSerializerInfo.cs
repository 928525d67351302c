/*
 * MultiStateInfo holds one unnamed State plus named values kept in a case-insensitive dictionary
 * that is created only on first use. JsonSerializeOptions adds flags, extra types, a default
 * target type and an object creator, which CheckInitOptions unpacks for JsonSerializer. CopyTo
 * passes the state on to another instance, either sharing or duplicating the named values.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Comm.Serialize
{
    internal class MultiStateInfo
    {
        private object state;
        private Dictionary<string, object> stateDic;

        public object State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// A null name addresses State itself; names never set read as null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (name == null)
                {
                    return state;
                }
                object value;
                return stateDic != null && stateDic.TryGetValue(name, out value) ? value : null;
            }
            set
            {
                if (name == null)
                {
                    state = value;
                    return;
                }
                // Setting null removes the name, so stored values are never null and a removed
                // name reads the same as one never set.
                if (value == null)
                {
                    if (stateDic != null)
                    {
                        stateDic.Remove(name);
                    }
                }
                else
                {
                    if (stateDic == null)
                    {
                        stateDic = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    }
                    stateDic[name] = value;
                }
            }
        }

        /// <summary>
        /// State is always copied. With copyValue and existing entries, the named values go into a
        /// new dictionary, so later changes stay separate. Otherwise the target takes this
        /// dictionary reference, sharing it or ending up with none and dropping any entries it had.
        /// </summary>
        public void CopyTo(MultiStateInfo info, bool copyValue)
        {
            info.state = state;
            if (copyValue && stateDic != null)
            {
                info.stateDic = new Dictionary<string, object>(stateDic.Count, StringComparer.OrdinalIgnoreCase);
                foreach (KeyValuePair<string, object> pair in stateDic)
                {
                    info.stateDic[pair.Key] = pair.Value;
                }
            }
            else
            {
                info.stateDic = stateDic;
            }
        }
    }

    internal class JsonSerializeOptions : MultiStateInfo
    {
        internal const string CT_DefaultTypes = "DefaultTypes";

        /// <summary>
        /// 初始化需要的流选项
        /// </summary>
        /// <param name="options"></param>
        /// <param name="flag"></param>
        /// <param name="additionTypes"></param>
        /// <param name="defaultType"></param>
        /// <param name="creator"></param>
        /// <returns></returns>
        internal static void CheckInitOptions(JsonSerializeOptions options,
            out JsonSerializeFlag flag, out IDefinedTypeList additionTypes, out Type defaultType,
            out IJsonObjectCreator creator)
        {
            // Missing options mean the default flag and null for every other output.
            if (options == null)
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


        public IDefinedTypeList AdditionTypes
        {
            get { return additionTypes; }
            set { this.additionTypes = value; }
        }

        public JsonSerializeFlag Flags
        {
            get { return flag; }
            set { flag = value; }
        }

        public Type DefaultType
        {
            get { return defaultType; }
            set
            {
                defaultType = value;
            }
        }

        public IJsonObjectCreator ObjectCreator
        {

            get { return objectCreator; }
            set
            {
                objectCreator = value;
            }
        }

        #region private

        private IDefinedTypeList additionTypes;
        private JsonSerializeFlag flag;
        private Type defaultType;
        private IJsonObjectCreator objectCreator;

        #endregion
    }
}
