namespace PeltaLin.Domain.Events
{
	/// <summary>
	/// 编辑条目事件
	/// </summary>
	public class RequestEditDomainEvent : BaseEvent<RequestEditDomainEventArgs>
	{

	}

	/// <summary>
	/// 编辑条目事件参数
	/// </summary>
	public class RequestEditDomainEventArgs
	{
		/// <summary>
		/// 标题
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// 文本框掩码
		/// </summary>
		public string TextMask { get; set; }

		/// <summary>
		/// 不允许为空？
		/// </summary>
		public bool NotAllowEmpty { get; set; }

		/// <summary>
		/// 是否允许关闭
		/// </summary>
		public bool IsAllowClose { get; set; }

		/// <summary>
		/// 是否动态生成码，默认false
		/// </summary>
		public bool IsDynamicCode { get; set; }

		/// <summary>
		/// 是否选中后隐藏，默认false
		/// </summary>
		public bool IsSelectedHide { get; set; }

		/// <summary>
		/// 文本最大长度
		/// </summary>
		public int MaxLength { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessed { get; set; }
    }
}
