/*
 * Wire form of a remote call: service name, method name, a short argument count, then each
 * argument as an object. A null argument array is written as count -1 and read back as null. An
 * empty array is written as 0 and read back as an empty array.
 */
using System;
using FenlaTra.Sys;

namespace FenlaTra.Net
{
	/// <summary>
	/// 指令的发起者、事件名称和参数
	/// </summary>
	class NetCommand : INetSerializable
	{
		/// <summary>
		/// 指令所属的服务。
		/// </summary>
		public string Service { get; set; }
		/// <summary>
		/// 指令的执行方法的名称。
		/// </summary>
		public string Method { get; set; }
		/// <summary>
		/// 执行指令的方法所需要的参数。
		/// </summary>
		public object[] Argument { get; set; }

		/// <summary>
		/// 从指定的流中实例化当前对象。
		/// </summary>
		/// <param name="stream">输入的流对象。</param>
		public void Deserialize(System.IO.Stream stream)
		{
			Service = NetUtils.ReadString(stream);
			Method = NetUtils.ReadString(stream);
			short argus = NetUtils.ReadShort(stream);
			// Any negative count other than -1 is rejected as corrupt.
			if (argus >= 0)
			{
				Argument = new object[argus];
				for (int loop = 0; loop < argus; loop++)
					Argument[loop] = NetUtils.ReadObject(stream);
			}
			else if (argus != -1)
				throw new Exception("解析指令的参数出现异常，参数数量：" + argus);
		}
		/// <summary>
		/// 向指定的流序列化当前对象。
		/// </summary>
		/// <param name="stream">输出的流对象。</param>
		public void Serialize(CacheStream stream)
		{
			NetUtils.WriteString(stream, Service);
			NetUtils.WriteString(stream, Method);
			if (Argument == null)
				NetUtils.WriteShort(stream, -1);
			else
			{
				int count = Argument.Length;
				NetUtils.WriteShort(stream, (short)count);
				for (int index = 0; index < count; index++)
				{
					NetUtils.WriteObject(stream, Argument[index]);
				}
			}
		}
	}
}
