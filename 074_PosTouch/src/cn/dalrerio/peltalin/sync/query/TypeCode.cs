/*
 * Serializable string names for the String and Long value types.
 */
using System;

namespace cn.dalrerio.peltalin.sync.query
{
	[Serializable]
	public class TypeCode
	{
		public const string STRINGTYPE = "String";

		public const string LONGTYPE = "Long";
	}
}
