/*
 * Client description sent with a first connect. ToString serializes it to JSON, with DeviceId
 * under the key "DId". Load parses JSON into the given type, defaulting to NetClientInfo, so a
 * server can accept subclasses that carry extra fields.
 */
using System;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using JsonPropertyAttribute = Newtonsoft.Json.JsonPropertyAttribute;

namespace FenlaTra.Net
{
	/// <summary>
	/// 创建客户端连线时提交的客户端描述信息。
	/// </summary>
	public class NetClientInfo
	{
		/// <summary>
		/// 客户端设备的编号
		/// </summary>
		[JsonProperty("DId")]
		public string DeviceId { get; set; }

		/// <summary>
		/// 返回当前客户端信息的JSON文本。
		/// </summary>
		public override string ToString()
		{
			return JsonConvert.SerializeObject(this);
		}

		/// <summary>
		/// 从指定的内容中加载客户端信息
		/// </summary>
		/// <param name="value">JSON文本内容</param>
		/// <param name="infoType">信息的类型</param>
		public static NetClientInfo Load(string value, Type infoType)
		{
			if (infoType == null)
				infoType = typeof(NetClientInfo);
			return (NetClientInfo)JsonConvert.DeserializeObject(value, infoType);
		}
	}
}
