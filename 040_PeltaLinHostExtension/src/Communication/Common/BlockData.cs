/*
 * Holds one blocked request and its response as a record kept through BlockDataService. The
 * constructor compresses the request payload into RequestData. BeginRequest stores the new record.
 * EndRequest keeps the raw response in ReceiveData, stores the compressed form in ResponseData and
 * sets ResponseState to 1. SaveResponse raises the state to 2 when the response was sent, then
 * writes the update. The intended call order is constructor, BeginRequest, EndRequest,
 * SaveResponse. Create rebuilds an instance from a DataRow without decompressing anything, and it
 * leaves ToCommand, SendData and ReceiveData unset.
 */
using System;
using System.Data;
using System.Data.Common;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Services;

namespace PeltaLin.HostExtension.Communication.Common
{
    /// <summary>
    /// 阻塞的数据
    /// </summary>
    public class BlockData
    {
        /// <summary>
        /// 主键
        /// </summary>
        public long Uid { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 来源分机号
        /// </summary>
        public string FromDeviceId { get; set; }

        /// <summary>
        /// 目的分机号
        /// </summary>
        public string ToDeviceId { get; set; }

        /// <summary>
        /// 源头指令
        /// </summary>
        public int SrcCommand { get; set; }

        /// <summary>
        /// 源头操作类型
        /// </summary>
        public int SrcAction { get; set; }

        /// <summary>
        /// 源头序列号
        /// </summary>
        public int SrcSequence { get; set; }

        /// <summary>
        /// 请求数据
        /// </summary>
        public string RequestData { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestDateTime { get; set; }

        /// <summary>
        /// 请求状态 0未提交 1已提交
        /// </summary>
        public bool RequestState { get; set; }

        /// <summary>
        /// 响应数据
        /// </summary>
        public string ResponseData { get; set; }

        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime? ResponseDateTime { get; set; }

        /// <summary>
        /// 响应状态 0未提交 1已提交 2已确认
        /// </summary>
        public int ResponseState { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDateTime { get; set; }

        /// <summary>
        /// 目的指令
        /// </summary>
        public int ToCommand { get; set; }

        /// <summary>
        /// 发送数据
        /// </summary>
        public object SendData { get; set; }

        /// <summary>
        /// 接收数据
        /// </summary>
        public object ReceiveData { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        private BlockData()
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="uid">主键</param>
        /// <param name="userId">用户Id</param>
        /// <param name="fromDeviceId">来源分机号</param>
        /// <param name="toDeviceId">目的分机号</param>
        /// <param name="srcCommand">命令</param>
        /// <param name="srcAction">操作</param>
        /// <param name="srcSequence">序列</param>
        /// <param name="reqData">请求内容</param>
        /// <param name="reqDateTime">请求时间</param>
        public BlockData(long uid, int userId, string fromDeviceId, string toDeviceId, int srcCommand, int srcAction, int srcSequence, object reqData, DateTime reqDateTime)
        {
            // Only the identity and routing fields are copied. RequestState, ResponseState,
            // CreateDateTime and UpdateDateTime keep their type defaults (false, 0,
            // DateTime.MinValue). By the field docs, false and 0 mean "not submitted".
            Uid = uid;
            UserId = userId;
            FromDeviceId = fromDeviceId;
            ToDeviceId = toDeviceId;
            SrcCommand = srcCommand;
            SrcAction = srcAction;
            SrcSequence = srcSequence;

            // A null reqData leaves RequestData null instead of compressing anything. The
            // constructor never assigns SendData.
            if (reqData != null)
            {
                // The check uses the runtime type, so a string passed as object still takes the
                // string branch. Every other type goes through CompressObject.
                if (reqData is string)
                {
                    // 如果为字符串，则压缩字符串
                    RequestData = CompressionHelper.CompressString(reqData as string);
                }
                else
                {
                    // 如果为对象，则序列化对象
                    RequestData = CompressionHelper.CompressObject(reqData);
                }
            }

            // The request time comes from the caller. ResponseDateTime in EndRequest is taken from
            // DateTime.Now instead.
            RequestDateTime = reqDateTime;
        }

        /// <summary>
        /// 根据DataRow创建对应的实体对象
        /// </summary>
        /// <param name="row">数据行</param>
        public static BlockData Create(DataRow row)
        {
            // Uses the private parameterless constructor, so RequestData and ResponseData are
            // assigned in their stored, already compressed form and are not compressed again.
            // Column names are looked up exactly as written here, mixed casing included.
            // ResponseDateTime is read as DateTime? so it can hold no value.
            BlockData blockData = new BlockData
            {
                Uid = row.GetValue<long>("uid"),
                UserId = row.GetValue<int>("userId"),
                FromDeviceId = row.GetValue<string>("fromDeviceId"),
                ToDeviceId = row.GetValue<string>("toDeviceId"),
                SrcCommand = row.GetValue<int>("srcCommand"),
                SrcAction = row.GetValue<int>("srcAction"),
                SrcSequence = row.GetValue<int>("srcSequence"),
                RequestData = row.GetValue<string>("requestData"),
                RequestDateTime = row.GetValue<DateTime>("RequestDateTime"),
                RequestState = row.GetValue<bool>("RequestState"),
                ResponseData = row.GetValue<string>("responseData"),
                ResponseDateTime = row.GetValue<DateTime?>("ResponseDateTime"),
                ResponseState = row.GetValue<int>("ResponseState"),
                CreateDateTime = row.GetValue<DateTime>("createDateTime"),
                UpdateDateTime = row.GetValue<DateTime>("updateDateTime"),
            };
            // ToCommand, SendData and ReceiveData keep their defaults on the returned instance.
            return blockData;
        }

        /// <summary>
        /// 若请求完成，请求内容回填
        /// </summary>
        /// <param name="resData">响应内容</param>
        public virtual void EndRequest(object resData)
        {
            // ReceiveData is set even when resData is null, and keeps the uncompressed object
            // alongside the compressed ResponseData.
            ReceiveData = resData;
            // With a null response, ResponseData keeps whatever it already held.
            if (resData != null)
            {
                if (resData is string)
                {
                    // 如果为字符串，则压缩字符串
                    ResponseData = CompressionHelper.CompressString(resData as string);
                }
                else
                {
                    // 如果为对象，则序列化对象
                    ResponseData = CompressionHelper.CompressObject(resData);
                }
            }

            // Time and state are set whether or not resData was null, so a null response still
            // counts as submitted (1).
            ResponseDateTime = DateTime.Now;
            // 已提交
            ResponseState = 1;
        }

        /// <summary>
        /// 保存响应内容
        /// </summary>
        /// <param name="sendResponse">是否已发送响应</param>
        public virtual void SaveResponse(bool sendResponse)
        {
            // When sendResponse is false, ResponseState stays at its current value (1 after
            // EndRequest). The record is written in both cases.
            if (sendResponse)
            {
                // 若成功发送响应，则更新响应状态为已确认
                this.ResponseState = 2;
            }
            // The whole instance, with any state change above, is handed to the shared service to
            // update.
            BlockDataService.Instance.UpdateResponse(this);
        }

        /// <summary>
        /// 开始请求
        /// </summary>
        public virtual void BeginRequest()
        {
            // 先保存记录
            BlockDataService.Instance.AddBlockData(this);
        }
    }
}
