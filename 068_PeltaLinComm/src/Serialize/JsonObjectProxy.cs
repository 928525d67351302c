using System;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 对象的序列化代理
    /// </summary>
    public class JsonObjectProxy : IJsonObjectProxy, IJsonObject
    {
        public JsonObjectProxy() { }
        public JsonObjectProxy(object instance) { this.Instance = instance; }

        /// <summary>
        /// 要序列化的对象
        /// </summary>
        public object Instance { get; set; }

        /// <summary>
        /// 获取属性的类型
        /// </summary>
        /// <param name="info"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public Type GetPropType(IJsonObjectInfo info, string name)
        {
            return info.GetPropType(this.Instance.GetType(), name);
        }

        /// <summary>
        /// 获取所有属性的名及值
        /// </summary>
        /// <param name="info"></param>
        public void GetPropValues(IJsonObjectInfo info)
        {
            info.GetProperties(this.Instance);
        }

        /// <summary>
        /// 设置属性的名及值
        /// </summary>
        /// <param name="info"></param>
        public void SetPropValues(IJsonObjectInfo info)
        {
            info.SetProperties(this.Instance);
        }
    }
}
