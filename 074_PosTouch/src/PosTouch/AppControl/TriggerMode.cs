#region


#endregion

namespace PosTouch.AppControl
{
	#region 类型定义

	/// <summary>
	/// None is the first member, value 0, so an unset TriggerMode reads as None rather than Click.
	/// </summary>
	public enum TriggerMode
	{
		None,

		/// <summary>
		/// 单击时触发
		/// </summary>
		Click,

		/// <summary>
		/// 鼠标悬浮时触发
		/// </summary>
		Hover,
	}

	#endregion
}
