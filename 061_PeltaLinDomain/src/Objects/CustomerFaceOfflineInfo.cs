/*
 * Holds one customer face record with its feature string and state flags. It serves as the element
 * type of QueryFaceDataResponse.result and is also rebuilt from a local database row by Create.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
	public class CustomerFaceOfflineInfo
	{
		/// <summary>
		/// 本地主键
		/// </summary>
		public long uid { get; set; }

		/// <summary>
		/// 会员注册平台返回的人脸ID
		/// </summary>
		public int customerUserId { get; set; }

		/// <summary>
		/// 会员客户端uid
		/// </summary>
		public long customerUid { get; set; }

		/// <summary>
		/// 会员客户端所属商户的ID
		/// </summary>
		public int userId { get; set; }

		/// <summary>
		/// 会员状态
		/// </summary>
		public short enable { get; set; }

		/// <summary>
		/// 删除标识
		/// </summary>
		public short deleted { get; set; }

		/// <summary>
		/// 会员修改时间
		/// </summary>
		public DateTime updateDateTime { get; set; }

		/// <summary>
		/// 人脸图片网址
		/// </summary>
		public string faceImageUrl { get; set; }

		/// <summary>
		/// 特征值
		/// </summary>
		public string feature { get; set; }

		/// <summary>
		/// Reads each property from the column of the same name through the GetValue extension.
		/// </summary>
		public static CustomerFaceOfflineInfo Create(DataRow row)
		{
			// enable and deleted are requested as short, and customerUserId and userId as int, so
			// the column values have to convert to those types.
			return new CustomerFaceOfflineInfo
			{
				uid = row.GetValue<long>("uid"),
				customerUserId = row.GetValue<int>("customerUserId"),
				customerUid = row.GetValue<long>("customerUid"),
				userId = row.GetValue<int>("userId"),
				enable = row.GetValue<short>("enable"),
				deleted = row.GetValue<short>("deleted"),
				updateDateTime = row.GetValue<DateTime>("updateDateTime"),
				faceImageUrl = row.GetValue<string>("faceImageUrl"),
				feature = row.GetValue<string>("feature"),

			};
		}
	}
}
