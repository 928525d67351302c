/*
 * Represents one received sync message and its processing state, rebuilt from a database row by
 * Create. The cmd, modeltype, barcode and url fields carry the message content. executeStatus,
 * executeDateTime and executeMsg track its handling after receipt.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 保存信息
    /// </summary>
    public class AIToolSyncMessageDetail
    {
        /// <summary>
        /// 本地唯一ID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 消息标识uid，用来标记收到的消息，与鲜食云端同步收到消息使用
        /// </summary>
        public long AIToolSyncMessageUid { get; set; }

        /// <summary>
        /// 固定 AiFreshDishSync
        /// </summary>
        public string cmd { get; set; }

        /// <summary>
        /// 开启绑定菜品 1 开启   0 关闭
        /// </summary>
        public int modeltype { get; set; }

        /// <summary>
        /// 商品条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 消息产生的创建时间
        /// </summary>
        public DateTime createDateTime { get; set; }

        /// <summary>
        /// 0 消息已收到  1 消息正在处理  2 处理结束
        /// </summary>
        public int executeStatus { get; set; }

        /// <summary>
        /// 消息处理时间
        /// </summary>
        public DateTime? executeDateTime { get; set; }

        /// <summary>
        /// 处理的结论，对解析出错的消息可以选择返回错误信息
        /// </summary>
        public string executeMsg { get; set; }

        /// <summary>
        /// 创建一个实例
        /// </summary>
        internal static AIToolSyncMessageDetail Create(DataRow row)
        {
            // Each property is read from the column of the same name through the GetValue
            // extension. executeDateTime is requested as DateTime? while createDateTime is a plain
            // DateTime, so only the former is typed to hold a missing value.
            return new AIToolSyncMessageDetail
            {
                uid = row.GetValue<long>("uid"),
                AIToolSyncMessageUid = row.GetValue<long>("AIToolSyncMessageUid"),
                cmd = row.GetValue<string>("cmd"),
                modeltype = row.GetValue<int>("modeltype"),
                barcode = row.GetValue<string>("barcode"),
                url = row.GetValue<string>("url"),
                createDateTime = row.GetValue<DateTime>("createDateTime"),
                executeStatus = row.GetValue<int>("executeStatus"),
                executeMsg = row.GetValue<string>("executeMsg"),
                executeDateTime = row.GetValue<DateTime?>("executeDateTime"),
            };
        }

    }
}
