using System;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 代理已开放序列化的对象的类
    /// </summary>
    interface IJsonObjectProxy
    {
        /// <summary>
        /// 原始对象
        /// </summary>
        object Instance { get; set; }

    }

    /// <summary>
    /// 已开放序列化的类的接口
    /// </summary>
    interface IJsonObject
    {
        /// <summary>
        /// 检索要序列化的属性
        /// </summary>
        /// <param name="info"></param>
        void GetPropValues(IJsonObjectInfo info);

        /// <summary>
        /// 获取属性类型
        /// </summary>
        /// <param name="info"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        Type GetPropType(IJsonObjectInfo info, string name);

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="info"></param>
        void SetPropValues(IJsonObjectInfo info);
    }

    /// <summary>
    /// 反系序列化对象的创建器
    /// </summary>
    interface IJsonObjectCreator
    {
        /// <summary>
        /// 构造对象
        /// </summary>
        /// <param name="typeString"></param>
        /// <returns></returns>
        object CreateObject(string typeString);

    }



    /// <summary>
    /// 定义类型的列表。
    /// <para>1). 包含构造函数，反序列化时创建实例；</para>
    /// <para>2). 包含类型与字符串的对应关系，序列化、反系列化时，分别将字符串转换为类型，类型转换为字符串；</para>
    /// </summary>
    interface IDefinedTypeList
    {
        /// <summary>
        /// 获取与srcType关联的代理类型。
        /// 如果存在，则返回一个类型；
        /// 如果没有，则返回null。
        /// </summary>
        /// <param name="srcType"></param>
        /// <returns></returns>
        Type GetProxyType(Type srcType);

        /// <summary>
        /// When serializing, convert the corresponding string of type.
        /// If not found, then return null.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        string GetTypeString(Type type);

        /// <summary>
        /// When deserializing, convert the type of string. If not found, then return null.
        /// </summary>
        /// <param name="defaultType"></param>
        /// <param name="typeString"></param>
        /// <returns></returns>
        Type GetTypeFromString(Type defaultType, string typeString);

        /// <summary>
        /// 构造对象的创建器。如果不存在，则返回null。
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        IJsonObjectCreator GetObjectCreator(Type type);

    }

}
