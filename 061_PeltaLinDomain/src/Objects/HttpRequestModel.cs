using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Request body for creating a print history record; property names are mapped to camel-case
	/// JSON keys.
	/// </summary>
	public class PrintHistoryCreateRequestModel : BaseApiModel
	{
		/// <summary>
		/// 打印任务业务ID
		/// </summary>
		[JsonProperty("taskId")]
		public string TaskId { get; set; }
		/// <summary>
		/// 收银台挂单主键ID列表
		/// </summary>
		[JsonProperty("hangOrderUids")]
		public List<long> HangOrderUids { get; set; }
		/// <summary>
		/// 网上订单编号
		/// </summary>
		[JsonProperty("webOrderNo")]
		public string WebOrderNo { get; set; }
		/// <summary>
		/// 桌号
		/// </summary>
		[JsonProperty("sn")]
		public string Sn { get; set; }
		/// <summary>
		/// 桌台ID
		/// </summary>
		[JsonProperty("tableUid")]
		public long? TableUid { get; set; }
		/// <summary>
		/// 打印设备ID
		/// </summary>
		[JsonProperty("deviceId")]
		public string DeviceId { get; set; }
		/// <summary>
		/// 打印来源类型
		/// </summary>
		[JsonProperty("printSource")]
		public int PrintSource { get; set; }
		/// <summary>
		/// 打印机ID
		/// </summary>
		[JsonProperty("printerUid")]
		public long? PrinterUid { get; set; }
		/// <summary>
		/// 打印动作类型
		/// </summary>
		[JsonProperty("printAction")]
		public int PrintAction { get; set; }
		/// <summary>
		/// 打印机类型
		/// </summary>
		[JsonProperty("printerType")]
		public int PrinterType { get; set; }
		/// <summary>
		/// 打印机名称
		/// </summary>
		[JsonProperty("printerName")]
		public string PrinterName { get; set; }
		/// <summary>
		/// 打印内容
		/// </summary>
		[JsonProperty("printContent")]
		public string PrintContent { get; set; }
		/// <summary>
		/// 产品描述
		/// </summary>
		[JsonProperty("productDesc")]
		public string ProductDesc { get; set; }
		/// <summary>
		/// 产品ID列表
		/// </summary>
		[JsonProperty("productUids")]
		public List<long> ProductUids { get; set; }
		/// <summary>
		/// 错误信息
		/// </summary>
		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }
		/// <summary>
		/// 打印任务状态
		/// </summary>
		[JsonProperty("printState")]
		public int PrintState { get; set; }
		/// <summary>
		/// 重试次数
		/// </summary>
		[JsonProperty("retryTimes")]
		public int RetryTimes { get; set; }
		/// <summary>
		/// 打印结果信息
		/// </summary>
		[JsonProperty("printMessage")]
		public string PrintMessage { get; set; }
		/// <summary>
		/// 入队时间
		/// </summary>
		[JsonProperty("addQueueTime")]
		public DateTime AddQueueTime { get; set; }
		/// <summary>
		/// 最近打印时间
		/// </summary>
		[JsonProperty("lastPrintTime")]
		public DateTime? LastPrintTime { get; set; }
	}

	/// <summary>
	/// Status update for an existing print task, found by TaskId. LastPrintTime is not nullable
	/// here, unlike the create request, so a value is always sent.
	/// </summary>
	public class PrintHistoryStatusUpdateRequestModel : BaseApiModel
	{
		/// <summary>
		/// 打印任务业务ID
		/// </summary>
		[JsonProperty("taskId")]
		public string TaskId { get; set; }
		/// <summary>
		/// 打印任务状态
		/// </summary>
		[JsonProperty("printState")]
		public int PrintState { get; set; }
		/// <summary>
		/// 重试次数
		/// </summary>
		[JsonProperty("retryTimes")]
		public int RetryTimes { get; set; }
		/// <summary>
		/// 打印结果信息
		/// </summary>
		[JsonProperty("printMessage")]
		public string PrintMessage { get; set; }
		/// <summary>
		/// 错误信息
		/// </summary>
		[JsonProperty("errorMessage")]
		public string ErrorMessage { get; set; }
		/// <summary>
		/// 最近打印时间
		/// </summary>
		[JsonProperty("lastPrintTime")]
		public DateTime LastPrintTime { get; set; }
	}
}
