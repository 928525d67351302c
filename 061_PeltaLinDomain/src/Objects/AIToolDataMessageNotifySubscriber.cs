/*
 * Handles AI-tool sync commands carried as JSON in a notify message's content. Process turns the
 * content into an AIToolSyncMessage and records it under a static lock, dropping any uid the
 * repository already holds; only then does it dispatch on the lower-cased cmd. The commands cover
 * training-data upload, deletion, fresh-mapping removal, model download and data insertion.
 * Several branches act only when AIProductExpandServicesV4.IsAIV4 is set. Upload and download
 * outcomes become AIToolSyncMessageDetail rows linked by the message uid, and any exception during
 * dispatch is logged while the message stays recorded.
 */
using FenlaTra.Entity;
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// AI工具数据消息通知订阅者
    /// </summary>
    public class AIToolDataMessageNotifySubscriber : INotifySubscriber
    {
        /// <summary>
        /// 锁定对象
        /// 作用：
        /// 1、重复接收客户端的消息 导致数据重复 
        /// 2、防止收到的消息内容重复 产生数据错误
        /// </summary>
        private static readonly object syncLcokObj = new object();

        /// <summary>
        /// The notify message type number this subscriber answers to, read from the
        /// NotifyMessageType constant.
        /// </summary>
        public int type
        {
            get { return (int)Constants.NotifyMessageType.Notifyx4100AIToolDataMessage; }
        }

        /// <summary>
        /// 处理
        /// </summary>
        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            //执行AI工具下发指令
            //1.判断是否已经执行，如果没有执行则进行执行

            var syncMsg = JsonHelper.ToObject<AIToolSyncMessage>(message.MessageContent);

            // If the content deserializes to null, nothing is recorded or logged.
            if (syncMsg != null)
            {
                var syncService = ObjectsContainer.GetObject<IAIToolSyncMessageService>();
                var syncRepo = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();

                // The lookup and the insert share one static lock, so two deliveries of the same
                // uid on different threads or subscriber instances cannot both pass the check; the
                // second finds the first's row and returns.
                lock (syncLcokObj)
                {
                    //指令消息上传执行
                    syncMsg.createDateTime = DateTime.Now;

                    var syncMsg_Db = syncRepo.GetAIToolSyncMessage(syncMsg.uid);
                    // A uid seen before ends processing here, so a repeated message never re-runs
                    // its command.
                    if (syncMsg_Db != null) return;

                    // The message is stored before its command runs, so a command that later
                    // throws still leaves the uid recorded and a resend is skipped.
                    syncRepo.Add(syncMsg);
                }

                try
                {
                    // A null cmd throws here and is handled by the catch below; unmatched commands
                    // reach the default and do nothing.
                    switch (syncMsg.cmd.ToLower())
                    {
                        /***训练部分***/
                        case "get_train_data":
                            {
                                //POS获取训练数据后上传

                                if (AIProductExpandServicesV4.IsAIV4)
                                {
                                    // Under V4 this command is served by the same dataset upload
                                    // as get_study_list, and the direct-mode upload below is
                                    // skipped.
                                    UploadStudyDataAIV4(syncMsg);
                                    break;
                                }

                                var upyunService = ObjectsContainer.GetObject<IAIProductServices>("DirectMode");
                                var errMsg = "";
                                // The non-V4 path resolves the "DirectMode" product service and
                                // only logs the error text on failure; no detail row is written.
                                if (!upyunService.UploadAiModelToAiTool(syncMsg.uid, message.DeviceUid, out errMsg))
                                    LoggerFactory.GetLogger().Info(string.Format("AI工具拉取列表失败: {0}", errMsg));
                            }
                            break;
                        case "del_train_data":
                            {
                                // Outside V4 this command does nothing.
                                if (AIProductExpandServicesV4.IsAIV4)
                                {
                                    //POS删除自己的训练数据，不更新模型
                                    syncService.DeleteDataV4(syncMsg);
                                    break;
                                }
                            }
                            break;

                        case "del_fresh_mapping":
                            {
                                // A null list makes the null-conditional comparison false, so a
                                // null or empty mapping list skips the delete.
                                if (syncMsg.aiFreshMapping?.Count > 0)
                                {
                                    try
                                    {
                                        // Builds an IN filter from the click results and doubles
                                        // single quotes inside each value; results A and B'C give
                                        // clickResult in ('A','B''C'), and a null result adds ''.
                                        // The Count check above guarantees a trailing comma exists
                                        // to trim.
                                        var whr = new StringBuilder();
                                        whr.Append("clickResult in (");
                                        foreach (var item in syncMsg.aiFreshMapping)
                                        {
                                            whr.Append("'").Append(item.ClickResult?.Replace("'", "''")).Append("',");
                                        }
                                        //去掉最后一个逗号
                                        whr.Length -= 1;
                                        whr.Append(")");

                                        var repository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                                        repository.DeleteAIProductMapping(whr.ToString());
                                    }
                                    catch (Exception es)
                                    {
                                        // Failures while building or running the delete are logged
                                        // here and never reach the outer catch.
                                        LoggerFactory.GetLogger().Error("AI管理工具执行生鲜删除本地映射失败", es);
                                    }
                                }
                            }
                            break;

                        /***菜品动作触发***/

                        case "get_study_list"://动作触发 获取数据集信息
                            // Same upload-and-record path that get_train_data takes under V4.
                            UploadStudyDataAIV4(syncMsg);
                            break;

                        case "update_study_list"://动作触发 更新本地模型 v4
                            {
                                //POS下载最新模型和配置
                                if (AIProductExpandServicesV4.IsAIV4)
                                {
                                    // The detail is created before the download, so createDateTime
                                    // marks the start and executeDateTime, set afterwards, marks
                                    // the end.
                                    var executeDetail = new AIToolSyncMessageDetail()
                                    {
                                        cmd = syncMsg.cmd,
                                        AIToolSyncMessageUid = syncMsg.uid,
                                        createDateTime = DateTime.Now,
                                        uid = UIdGenerator.CreateNew()
                                    };

                                    var downloadResult = syncService.DownloadModeAIV4(syncMsg);

                                    // 1 means the download succeeded, -1 that it failed.
                                    executeDetail.executeStatus = downloadResult ? 1 : -1;

                                    executeDetail.executeDateTime = DateTime.Now;
                                    syncRepo.AddAIToolSyncMessageDetail(executeDetail);
                                }
                            }
                            break;

                        case "add_train_data"://动作触发 插入数据

                            if (AIProductExpandServicesV4.IsAIV4)
                            {
                                // Under V4 the data is added, but no detail row is written for
                                // this command.
                                syncService.AddDataV4(syncMsg);
                            }

                            break;

                        default:
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // Logs the whole message as JSON with the exception; the sync message stored
                    // under the lock above stays in the repository.
                    LoggerFactory.GetLogger().ErrorAsync($"接收NotifyClientHelp出错参数：{message.ToJson()}", ex);

                    //异常则不处理消息
                    return;
                }
            }
        }

        /// <summary>
        /// 执行动作1 上传数据集信息v4算法
        /// </summary>
        /// <param name="syncMsg"></param>
        private void UploadStudyDataAIV4(AIToolSyncMessage syncMsg)
        {
            // A separate static lock serializes every V4 dataset upload, from either command and
            // across all subscriber instances.
            lock (uploadLcokObj)
            {
                //POS上传数据集情况
                var executeDetail = new AIToolSyncMessageDetail()
                {
                    cmd = syncMsg.cmd,
                    AIToolSyncMessageUid = syncMsg.uid,
                    createDateTime = DateTime.Now,
                    uid = UIdGenerator.CreateNew()
                };

                var syncService = ObjectsContainer.GetObject<IAIToolSyncMessageService>();

                var uploadResult = syncService.UploadStudyDataAIV4(syncMsg);

                // 1 for a successful upload, -1 for a failed one; createDateTime and
                // executeDateTime bracket the service call.
                executeDetail.executeStatus = uploadResult ? 1 : -1;

                executeDetail.executeDateTime = DateTime.Now;

                var syncRepo = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();
                syncRepo.AddAIToolSyncMessageDetail(executeDetail);

            }
        }
        /// <summary>
        /// Static, so it is shared by all instances; it guards only uploads and is independent of
        /// the duplicate-check lock.
        /// </summary>
        private static readonly object uploadLcokObj = new object();
    }
}
