/*
 * Supplies the creator and type for each element when an array is deserialized. JsonArrayCreator
 * maps each element index to the matching entry of two parallel arrays. JsonSingleArrayCreator
 * hands the same creator to every index. Both return null from CreateObject and CreateArray and
 * leave property lookups untouched, so they only answer element queries.
 */
using System;

namespace PeltaLin.Comm.Serialize
{
    public class JsonArrayCreator : IJsonObjectCreator
    {
        private Type[] elemTypes;
        private IJsonObjectCreator[] elemCreators;

        public JsonArrayCreator(Type[] elemTypes, IJsonObjectCreator[] elemCreators)
        {
            this.elemTypes = elemTypes;
            this.elemCreators = elemCreators;
        }

        public object CreateObject(Type objectType)
        {
            return null;
        }


        public void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType)
        {
        }

        public IJsonArray CreateArray(Type arrayType)
        {
            return null;
        }

        public void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType)
        {
            // Each array is range-checked on its own, so the two may differ in length. An index
            // outside either one, or a null array, leaves the caller's ref value as it was.
            // Example: with 3 types and 2 creators, index 2 sets only elemType.
            if (this.elemCreators != null && index >= 0 && index < this.elemCreators.Length)
                elemCreator = this.elemCreators[index];
            if (this.elemTypes != null && index >= 0 && index < this.elemTypes.Length)
                elemType = this.elemTypes[index];
        }
    }

    /// <summary>
    /// 所有元素使用同一个创建接口的数组创建接口
    /// </summary>
    public class JsonSingleArrayCreator : IJsonObjectCreator
    {
        private IJsonObjectCreator elemCreator;

        public JsonSingleArrayCreator(IJsonObjectCreator elemCreator)
        {
            this.elemCreator = elemCreator;
        }

        public object CreateObject(Type objectType)
        {
            return null;
        }

        public void GetPropertyCreator(string propName, ref IJsonObjectCreator propCreator, ref Type propType)
        {
        }

        public IJsonArray CreateArray(Type arrayType)
        {
            return null;
        }

        public void GetElementCreator(int index, ref IJsonObjectCreator elemCreator, ref Type elemType)
        {
            // elemType is never touched, so the caller's own type stays in force for every
            // element.
            elemCreator = this.elemCreator;
        }
    }
}
