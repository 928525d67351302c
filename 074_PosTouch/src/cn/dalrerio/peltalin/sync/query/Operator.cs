/*
 * Operator text for joining conditions with or/and, and for assignment, addition and subtraction.
 */
namespace cn.dalrerio.peltalin.sync.query
{
	public class Operator
	{
		public const string @or = "or";

		public const string @and = "and";

		public const string assign = "=";

		public const string @add = "+";

		public const string subtract = "-";
	}
}
