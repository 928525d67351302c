/*
 * Operator text for the equality and inequality comparisons used in query expressions.
 */
namespace cn.dalrerio.peltalin.sync.query
{
	public class ComparisonOperator
	{
		public const string eq = "=";

		public const string neq = "!=";
	}
}
