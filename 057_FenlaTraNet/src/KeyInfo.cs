/*
 * Describes the public key a server offers a connecting client. The key is either a temporary key
 * sent inline, or a flag telling the client to use the key it has configured locally. Create picks
 * the type from whether a key string is given. Serialize writes a short type, then the key string
 * only for the temporary type. The byte-array Deserialize overload exists because the client has
 * already received the two type bytes before it reads the rest of the stream.
 */
using FenlaTra.Sys;
using System;
using System.IO;

namespace FenlaTra.Net
{
	/// <summary>
	/// 建立连线时使用的密钥信息
	/// </summary>
	internal class KeyInfo : INetSerializable
	{
		/// <summary>
		/// 临时密钥，密钥内容随信息一起传递
		/// </summary>
		public const short TYPE_TempKey = 1;
		/// <summary>
		/// 本地密钥，使用本地设置的密钥
		/// </summary>
		public const short TYPE_LocalKey = 2;

		/// <summary>
		/// 密钥的类型
		/// </summary>
		public short Type { get; private set; }
		/// <summary>
		/// 密钥的公钥内容
		/// </summary>
		public string PublicKey { get; private set; }

		/// <summary>
		/// 根据公钥创建密钥信息；公钥为空时使用本地密钥。
		/// </summary>
		/// <param name="publicKey">公钥内容</param>
		public static KeyInfo Create(string publicKey)
		{
			// An empty or null key selects the local type, and then PublicKey stays null.
			var key = new KeyInfo();
			if (string.IsNullOrEmpty(publicKey))
				key.Type = TYPE_LocalKey;
			else
			{
				key.Type = TYPE_TempKey;
				key.PublicKey = publicKey;
			}
			return key;
		}

		/// <summary>
		/// 使用已读取的类型数据及后续的流实例化当前对象。
		/// </summary>
		/// <param name="typeData">表示密钥类型的数据</param>
		/// <param name="stream">输入的流对象。</param>
		public void Deserialize(byte[] typeData, Stream stream)
		{
			// typeData must hold the two bytes of the type short at offset 0, exactly as Serialize
			// writes them.
			Type = NetUtils.ReadShort(typeData, 0);
			if (Type == TYPE_TempKey)
				PublicKey = NetUtils.ReadString(stream);
		}
		/// <summary>
		/// 从指定的流中实例化当前对象。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		public void Deserialize(Stream stream)
		{
			Type = NetUtils.ReadShort(stream);
			if (Type == TYPE_TempKey)
				PublicKey = NetUtils.ReadString(stream);
		}
		/// <summary>
		/// 向指定的流序列化当前对象。
		/// </summary>
		/// <param name="stream">输出的流对象。</param>
		public void Serialize(CacheStream stream)
		{
			NetUtils.WriteShort(stream, Type);
			if (Type == TYPE_TempKey)
				NetUtils.WriteString(stream, PublicKey);
		}
	}
}
