/*
 * String constants naming the four kinds of statement a sync query can perform.
 */
namespace cn.dalrerio.peltalin.sync.query
{
	public class ActionName
	{
		public const string UPDATE_ACTION_NAME = "update";

		public const string INSERT_ACTION_NAME = "insert";

		public const string DELETE_ACTION_NAME = "delete";

		public const string SELECT_ACTION_NAME = "select";
	}
}
