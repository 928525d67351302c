/*
 * Receives remote "record upload" notifications. When one targets this kind of client, it collects
 * local log files and/or database content, zips them and pushes the zip to a server URL in
 * fixed-size blocks. Process deserializes the notification, filters it by client-type bit, and
 * queues an upload action. Up to four background tasks drain that shared queue, while a separate
 * lock lets only one upload run at a time. Each upload follows a fixed order of requests: init,
 * start, one upload request per block, then end, with an error request sent on failure.
 * RecordDatabaseCreator either copies the raw database files or builds a fresh SQLite file from
 * listed tables or SQL queries, paging large tables and recording each entry's outcome in an info
 * table.
 */
using cn.dalrerio.peltalin.sync.entity;
using Newtonsoft.Json;
using PosCheckout;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Net.Http;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 记录收集上传（客户端日志或DB）通知订阅者
    /// </summary>
    public class RecordUploadNotificationSubscriber : ISystemNotificationSubscriber
    {
        /// <summary>
        /// 最大同时执行任务项为4个。
        /// </summary>
        private const int CT_MaxRunningTask = 4;

        /// <summary>
        /// 是否为远程服务
        /// </summary>
        private bool isHostService;

        /// <summary>
        /// Gate that lets only one upload run at a time. Actions try it with a zero timeout; if it
        /// is held, they do not wait but report a rejection to the server instead.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Pending upload actions in arrival order. This queue object is also the lock that guards
        /// runningTasks, so the slot checks in Process and the slot release in OnActionExecute
        /// never interleave.
        /// </summary>
        private Queue<Action> actionList = new Queue<Action>();

        /// <summary>
        /// 可以多线程执行
        /// </summary>
        private Task[] runningTasks = new Task[CT_MaxRunningTask];

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isHostService">是否为远程服务</param>
        public RecordUploadNotificationSubscriber(bool isHostService)
        {
            // Decides both the bit tested against a notification's clientType in Process (2 when
            // true, 1 when false) and the clientType value reported to the server in RequestInit.
            this.isHostService = isHostService;
        }

        /// <summary>
        /// 请求头-会话ID
        /// </summary>
        private const string HEADER_Session = "uploadsession";

        /// <summary>
        /// 请求头-操作标识
        /// </summary>
        private const string HEADER_Action = "uploadaction";

        /// <summary>
        /// 请求头-版本号（便于以后升级）
        /// </summary>
        private const string HEADER_Version = "uploadversion";

        /// <summary>
        /// 请求头-上传块的索引
        /// </summary>
        private const string HEADER_Block = "uploadblock";

        /// <summary>
        /// 执行初始化操作
        /// </summary>
        private const string ACT_Init = "init";

        /// <summary>
        /// 执行开始操作
        /// </summary>
        private const string ACT_Start = "start";

        /// <summary>
        /// 执行上传操作
        /// </summary>
        private const string ACT_Upload = "upload";

        /// <summary>
        /// 执行结束操作
        /// </summary>
        private const string ACT_End = "end";

        /// <summary>
        /// 执行错误操作
        /// </summary>
        private const string ACT_Error = "error";

        /// <summary>
        /// 通知的类型
        /// </summary>
        public int TypeNumber
        {
            get { return 700; }
        }

        /// <summary>
        /// Handles one notification. Empty content, undeserializable JSON or a clientType without
        /// this client's bit only produces a log line. Otherwise an upload action is queued, and if
        /// one of the four task slots is free a new worker task is started to drain the queue.
        /// </summary>
        public void Process(SyncSystemNotification notification)
        {
            var content = notification.content;
            if (!string.IsNullOrEmpty(content))
            {
                RecordUploadSync syncItem = null;
                try
                {
                    // Parse failures are swallowed and logged, leaving syncItem null so the rest
                    // of the method is skipped.
                    syncItem = JsonConvert.DeserializeObject<RecordUploadSync>(content);
                }
                catch
                {
                    LogInfo("日志上传异常，内容无法反序列化：{0}", content);
                }

                if (syncItem != null)
                {
                    //识别出这条通知需要哪些客户端执行上传日志
                    var mask = isHostService ? 2 : 1; //若为主机端收银台，mask置为2;若为从机端收银台，mask置为1;
                    // Bitwise test, so one notification can address several client kinds:
                    // clientType 3 has both bits and runs on host and non-host clients, while
                    // clientType 1 runs only where isHostService is false (mask 1).
                    if ((syncItem.clientType & mask) != 0)
                    {
                        Action action = () =>
                        {
                            // Zero timeout: a second upload arriving while one is in progress is
                            // rejected immediately rather than waiting behind it, so a worker
                            // never blocks on this lock.
                            if (Monitor.TryEnter(lockObj, 0))
                            {
                                try
                                {
                                    LogInfo("日志开始上传：" + content);
                                    // Upload handles and logs its own failures and does not throw,
                                    // so the next line is reached whether or not the transfer
                                    // completed.
                                    Upload(syncItem.url, syncItem.key);
                                    LogInfo("日志上传成功！");
                                }
                                finally
                                {
                                    Monitor.Exit(lockObj);
                                }
                            }
                            else
                            {//如果一个日志已在上传时，就直接拒绝第二个任务
                                LogInfo("已经有一个日志上传任务正在执行：" + content);
                                //发送一个错误信息
                                var res = RequestInit(syncItem.url, syncItem.key);
                                if (res.success)
                                {
                                    var respone = res.GetResult<InitUploadRecordRespone>();
                                    RequestError(syncItem.url, respone.sessionId, "已经有一个日志上传任务正在执行。");
                                }
                            }
                        };

                        // The task lambda captures this variable. It is set just before the task
                        // is created and the loop then breaks, so each task sees its own slot
                        // index.
                        int actionIndex = -1;
                        lock (actionList)
                        {
                            actionList.Enqueue(action);

                            //通知线程来执行操作。
                            for (var i = 0; i < CT_MaxRunningTask; i++)
                            {
                                // A null slot means no worker occupies it. When all four slots are
                                // busy, no task is started and the queued action is picked up by
                                // an existing worker's loop.
                                if (runningTasks[i] == null)
                                {
                                    actionIndex = i;
                                    var task = new Task(() => { OnActionExecute(actionIndex); });
                                    runningTasks[i] = task;
                                    task.Start();
                                    break;
                                }
                            }
                        }
                    }
                    else LogInfo("指定的ClientType为：{0}", syncItem.clientType);
                }
            }
            else LogInfo("接收到的内容错误：{0}", content);
        }

        /// <summary>
        /// Worker loop for one slot: dequeues and runs actions until the queue is empty, then frees
        /// its slot. The emptiness check and slot release share a lock with Process's enqueue and
        /// slot scan, so a concurrently enqueued action is either seen by this loop or finds the
        /// slot free and starts a new worker.
        /// </summary>
        private void OnActionExecute(int actionIndex)
        {
            var isEndTask = false;
            try
            {
                while (true)
                {
                    Action item;
                    lock (actionList)
                    {
                        if (actionList.Count > 0) item = actionList.Dequeue();
                        else
                        {
                            item = null;
                            // The slot is released inside the lock before leaving the loop.
                            // isEndTask records this so the outer catch does not clear the slot a
                            // second time, when a new worker may already have taken it.
                            runningTasks[actionIndex] = null;
                            isEndTask = true;//设置当前线程已结束
                        }
                    }
                    if (item == null) break;

                    try
                    {
                        // An exception from one action is logged, and the loop continues with the
                        // next queued action.
                        item?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        LogError(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);

                //防止执行出现问题后，线程也被强制结束了，此时runningTasks中自然也被删除了，但是对应的内存没有被设置为null，所以稳妥的方法是再试图删除一次。
                if (!isEndTask)
                {
                    lock (actionList)
                    {
                        // Reached only if something escaped the inner handler before this worker
                        // released its slot; clearing it keeps Process from treating the slot as
                        // permanently busy.
                        runningTasks[actionIndex] = null;
                    }
                }
            }
        }

        #region 写日志

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="message">日志内容</param>
        /// <param name="messageArgs">日志参数</param>
        private void LogInfo(string message, params object[] messageArgs)
        {
            // string.Format is applied only when arguments are given. Callers that concatenate raw
            // text containing braces, such as notification JSON, pass no arguments, so that text
            // is logged verbatim.
            if (messageArgs != null && messageArgs.Length > 0)
                message = string.Format(message, messageArgs);
            message = "【日志上传】" + message;
            LoggerFactory.GetLogger().InfoAsync(message);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="message">日志内容</param>
        /// <param name="messageArgs">日志参数</param>
        private void LogError(string message, params object[] messageArgs)
        {
            if (messageArgs != null && messageArgs.Length > 0)
                message = string.Format(message, messageArgs);
            message = "【日志上传】" + message;
            LoggerFactory.GetLogger().ErrorAsync(message);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="error">异常</param>
        /// <param name="title">日志标题</param>
        private void LogError(Exception error, string title = null)
        {
            // With no title, the log text is the prefix plus the exception message; with a title,
            // it is the prefix, the title, a full-width colon and the message. The exception
            // object itself is also passed to the logger.
            if (title == null) title = "【日志上传】" + error.Message;
            else title = "【日志上传】" + title + "：" + error.Message;
            LoggerFactory.GetLogger().ErrorAsync(title, error);
        }
        #endregion

        #region 文件操作
        /// <summary>
        /// 组合成完整目录，同时不存在的路径将会被创建
        /// </summary>
        /// <param name="source">源路径</param>
        /// <param name="dirs">字段</param>
        /// <returns></returns>
        private string CombineDirectories(string source, params string[] dirs)
        {
            // Walks the segments in order, skipping null or empty ones, and creates every missing
            // level, so the returned path exists. For example, source plus "uploadrecords", key
            // and "record" creates up to three nested folders.
            foreach (var dir in dirs)
            {
                if (!string.IsNullOrEmpty(dir))
                {
                    source = Path.Combine(source, dir);
                    if (!Directory.Exists(source)) Directory.CreateDirectory(source);
                }
            }
            return source;
        }

        /// <summary>
        /// 获取记录文件的完整目录
        /// </summary>
        /// <param name="key">此值由平台指定，将会用来
        /// 进行校验，并组成上传的临时目录。</param>
        /// <returns>记录文件的完整目录</returns>
        private string GetRecordPath(string key)
        {
            // The result is ApplicationPath, then uploadrecords, then the server-supplied key as a
            // folder name, then record. CopyAndZipFiles later writes record.zip beside this
            // folder, inside the key folder.
            var curDir = PosClientContext.ApplicationPath;
            //保存临时目录为uploadrecords/key/record，
            //当都提交后，把record给压缩成zip,然后清空文件夹，
            return CombineDirectories(curDir, "uploadrecords", key, "record");
        }

        /// <summary>
        /// 获取纯正的路径（与deploy.xml定义相符合的目录）
        /// </summary>
        /// <param name="relativeDir">相对定义</param>
        /// <returns></returns>
        private string GetPurePath(string relativeDir)
        {
            // Unlike CombineDirectories, this only joins the path and creates nothing; callers
            // check existence themselves.
            var curDir = PosClientContext.ApplicationPath;
            return Path.Combine(curDir, relativeDir);
        }

        /// <summary>
        /// 比较文件时间
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="time">时间</param>
        /// <returns>如果能正确比较，将返回数值，否则返回空。</returns>
        private int? CompareFileTime(string filePath, DateTime time)
        {
            // Compares the timestamp held in the trailing digits of a file name against a time,
            // field by field. Returns the first non-zero difference, or null when the name does
            // not end in at least four digits.
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            var start = -1;
            var max = fileName.Length;
            // Scans backwards, so start ends on the first digit of the trailing digit run; digits
            // earlier in the name, separated by any non-digit, are ignored.
            for (var i = max - 1; i >= 0; i--)
            {
                var ch = fileName[i];
                if (ch >= '0' && ch <= '9') start = i;
                else break;
            }

            int? result = null;
            if (start >= 0)
            {
                //检查4位年
                if (max - start >= 4)
                {
                    // Fields are read at fixed widths from start: four year digits, then two each
                    // for month, day, hour and minute. Comparison stops at the first non-zero
                    // difference or when fewer digits remain, so a name ending in eight digits is
                    // compared only down to the day. A negative result means the name's time is
                    // earlier, a positive one later.
                    var val = int.Parse(fileName.Substring(start, 4));
                    result = val - time.Year;
                    // Example: if the name's year digits are one more than time.Year, result is 1
                    // and the month and later fields are never read.
                    if (result == 0)
                    {
                        start += 4;
                        //检查2位月
                        if (max - start >= 2)
                        {
                            val = int.Parse(fileName.Substring(start, 2));
                            result = val - time.Month;
                            if (result == 0)
                            {
                                start += 2;
                                //检查2位天
                                if (max - start >= 2)
                                {
                                    val = int.Parse(fileName.Substring(start, 2));
                                    result = val - time.Day;
                                    if (result == 0)
                                    {
                                        start += 2;
                                        //检查2位时
                                        if (max - start >= 2)
                                        {
                                            val = int.Parse(fileName.Substring(start, 2));
                                            result = val - time.Hour;
                                            if (result == 0)
                                            {
                                                start += 2;
                                                //检查2位分
                                                if (max - start >= 2)
                                                {
                                                    val = int.Parse(fileName.Substring(start, 2));
                                                    // At minute granularity the result is final; any
                                                    // further trailing digits are ignored.
                                                    result = val - time.Minute;
                                                    //秒和毫秒不作比较
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Null means no usable date was found; the filter in CopyAndZipFiles treats that as
            // outside the range.
            return result;
        }

        /// <summary>
        /// 复制文件到目标目录中，并且压缩
        /// </summary>
        /// <param name="initResponse">初始化响应</param>
        /// <param name="destDir">目标目录</param>
        /// <returns>返回压缩文件的路径</returns>
        private string CopyAndZipFiles(InitUploadRecordRespone initResponse, string destDir)
        {
            // Assembles the requested records under destDir, zips the folder to destDir + ".zip",
            // then deletes destDir. A missing filter is treated as dbType 0, which copies the
            // database files as they are.
            var filterInfo = initResponse.filter;
            if (filterInfo == null) filterInfo = new UploadRecordFilterInfo() { dbType = 0 };

            // recordType is a bit set: bit 1 selects log files and bit 2 the database, so a value
            // of 3 collects both.
            if ((initResponse.recordType & 1) != 0)
            {
                //复制日志文件
                var srcDir = GetPurePath("Logs");
                // The Logs subfolder of destDir is created even when the source log folder does
                // not exist.
                var logDestDir = CombineDirectories(destDir, "Logs");
                if (Directory.Exists(srcDir))
                {
                    // Only the top level of Logs is searched, and a null pattern matches all
                    // files.
                    var files = Directory.GetFiles(srcDir, filterInfo.logFileSearchPattern ?? "*", SearchOption.TopDirectoryOnly);
                    //清理日志文件，保证比起始时间要大（等于起始时间也是可以的），比结束时间要小（等于结束时间也是可以的），即：start<=fileTime<=end;
                    if (filterInfo.logStartTime != null || filterInfo.logEndTime != null)
                    {
                        List<string> countList = new List<string>();
                        foreach (var file in files)
                        {
                            bool toDestCopy = true;
                            // Each bound is checked only when set. A file whose name has no
                            // trailing date fails any bound that is set and is dropped.
                            if (filterInfo.logStartTime != null)
                            {
                                //如果compareValue==null,可能日志文件名不带日期
                                //如果compareValue<0，fileTime早于startTime;
                                //如果compareValue=0，fileTime等于startTime;
                                //如果compareValue>0，fileTime迟于startTime;
                                var compareValue = CompareFileTime(file, filterInfo.logStartTime.Value);
                                // Files match at the precision their names carry. With
                                // logStartTime at some hour and a file name holding only year,
                                // month and day, the comparison stops at the day. On the same day
                                // the result is 0 and the file is kept.
                                if (compareValue == null || compareValue < 0) toDestCopy = false;
                            }
                            if (toDestCopy && filterInfo.logEndTime != null)
                            {
                                //如果compareValue==null,可能日志文件名不带日期
                                //如果compareValue<0，fileTime早于endTime;
                                //如果compareValue=0，fileTime等于endTime;
                                //如果compareValue>0，fileTime迟于endTime;
                                var compareValue = CompareFileTime(file, filterInfo.logEndTime.Value);
                                if (compareValue == null || compareValue > 0) toDestCopy = false;
                            }
                            if (toDestCopy) countList.Add(file);
                        }
                        files = countList.ToArray();
                    }

                    foreach (var srcFile in files)
                    {
                        var fileName = Path.GetFileName(srcFile);
                        var innerDestFile = Path.Combine(logDestDir, fileName);
                        // Overwrites any file of the same name already in the destination.
                        File.Copy(srcFile, innerDestFile, true);
                    }

                    LogInfo("拷贝日志成功（文件数：{0}），配置信息：{1}", files.Length, JsonConvert.SerializeObject(filterInfo));
                }
                else LogInfo("拷贝日志失败，日志目录“{0}”不存在。", srcDir);
            }

            if ((initResponse.recordType & 2) != 0)
            {
                // Database output goes to a PosDB subfolder of destDir.
                var dbDestDir = CombineDirectories(destDir, "PosDB");
                RecordDatabaseCreator.Create(filterInfo, dbDestDir);
                LogInfo("DB拷贝成功，配置信息：{0}", JsonConvert.SerializeObject(filterInfo));
            }

            // The zip path is built by appending to the folder path, so it lies next to destDir
            // rather than inside it; this lets the folder be compressed and then deleted.
            var tempZipFile = destDir + ".zip";
            ZipHelper.CompressFolder(destDir, tempZipFile);
            LogInfo("压缩文件成功，文件路径：{0}", tempZipFile);

            try
            {
                // A failed delete is only logged; the zip path is still returned.
                Directory.Delete(destDir, true);
                LogInfo("删除临时文件夹成功：{0}", destDir);
            }
            catch (Exception ex)
            {
                LogInfo("删除临时文件夹失败：{0}\r\n{1}", destDir, ex.ToString());
            }

            return tempZipFile;
        }
        #endregion

        #region 服务端交互

        /// <summary>
        /// 创建请求头
        /// </summary>
        /// <param name="sessionId">会话ID</param>
        /// <param name="action">操作标识</param>
        /// <returns></returns>
        private Dictionary<string, string> CreateRequestHeader(string sessionId, string action)
        {
            // Every request built here carries version "1". Session and action headers are added
            // only when non-empty, so RequestInit's call yields a header set with only the
            // version.
            var dic = new Dictionary<string, string>();
            dic[HEADER_Version] = "1";
            if (!string.IsNullOrEmpty(sessionId)) dic[HEADER_Session] = sessionId;
            if (!string.IsNullOrEmpty(action)) dic[HEADER_Action] = action;
            return dic;
        }

        /// <summary>
        /// 请求初始化
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="key">请求验证码</param>
        /// <returns>响应结果</returns>
        private UploadResult RequestInit(string url, string key)
        {
            // Gathers identity for the init request: the owner account (null when the repository
            // returns no owner), plus the current cashier's UId and JobNumber. fileName is the
            // account, an underscore, the job number and ".zip".
            var repository = ObjectsContainer.GetObject<IOwnerRepository>(false);
            var commerce = repository.Get(false, "")?.Account;
            var cashier = Cashier.Current;
            var content = new InitUploadRecordRequest()
            {
                key = key,
                account = commerce,
                cashierNo = cashier.UId.ToString(),
                clientType = this.isHostService ? 2 : 1,
                fileName = commerce + "_" + cashier.JobNumber + ".zip",
            };
            var headers = CreateRequestHeader(null, null);
            return Request(url, headers, content);
        }

        /// <summary>
        /// 请求错误信息
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="sessionId">会话ID</param>
        /// <param name="errorMessage">错误信息详情</param>
        private void RequestError(string url, string sessionId, string errorMessage)
        {
            // Headers are built directly rather than through CreateRequestHeader, so the error
            // request carries action and session but no version header.
            var headers = new Dictionary<string, string>();
            headers[HEADER_Action] = ACT_Error;
            headers[HEADER_Session] = sessionId;
            var content = new ReportErrorRequest()
            {
                content = errorMessage
            };
            // The response is not examined; the result of the error report is not logged.
            Request(url, headers, content);
        }

        /// <summary>
        /// 上传指定文件
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="key">请求验证key</param>
        public void Upload(string url, string key)
        {
            // Runs the whole exchange for one upload. Init returns sessionId, recordType and
            // filter; the files are then built and zipped; start announces the sizes; one upload
            // request is sent per block; then end. Any exception before end is reported through
            // RequestError, all exceptions are logged, and nothing is thrown to the caller.
            try
            {
                var res = RequestInit(url, key);
                if (res.success)
                {
                    var respone = res.GetResult<InitUploadRecordRespone>();
                    // Set just before the end request, so a failure after that point is not
                    // reported as an upload error.
                    var hasExecuteEndAction = false;
                    var destDir = GetRecordPath(key);
                    try
                    {
                        var destFile = CopyAndZipFiles(respone, destDir);
                        var fileInfo = new FileInfo(destFile);
                        var fileTotalSize = (int)fileInfo.Length;
                        var fileBlockSize = 512 * 1024; //512k
                        // Ceiling division. A 1,300,000-byte zip with 524,288-byte blocks gives 2
                        // full blocks plus a remainder of 251,424 bytes, so fileBlockCount is 3.
                        var fileBlockCount = fileTotalSize / fileBlockSize;
                        if (fileTotalSize % fileBlockSize != 0) fileBlockCount++;

                        //请求开始上传
                        var headers = CreateRequestHeader(respone.sessionId, ACT_Start);
                        var content = new StartRecordUploadRequest()
                        {
                            fileTotalSize = fileTotalSize,
                            fileBlockSize = fileBlockSize,
                            fileBlockCount = fileBlockCount
                        };

                        // The start request tells the server the total size, block size and block
                        // count that the upload loop below then follows.
                        res = Request(url, headers, content);
                        if (res.success)
                        {
                            // With a single block, the buffer is exactly the file size; otherwise
                            // it is one block in size and reused for every read.
                            var buffer = fileBlockCount == 1 ? new byte[fileTotalSize] : new byte[fileBlockSize];
                            var offset = 0;
                            using (var inStream = new FileStream(destFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                headers[HEADER_Action] = ACT_Upload;
                                // do-while: the body runs at least once, so at least one upload
                                // request follows a successful start.
                                do
                                {
                                    var count = inStream.Read(buffer, 0, buffer.Length);
                                    var content2 = buffer;
                                    // A short read, normally the final block, is sent as a trimmed
                                    // copy so the body length matches the data; a full read sends
                                    // the buffer itself.
                                    if (count < buffer.Length) Array.Resize(ref content2, count);

                                    // The block header is the zero-based block number, not a byte
                                    // offset: a three-block file sends blocks 0, 1 and 2.
                                    headers[HEADER_Block] = offset.ToString();
                                    res = Request(url, headers, content2);
                                    // A failed block is logged, and the loop still moves on to the
                                    // next block; the end request is sent regardless.
                                    if (res.success)
                                        LogInfo("上传数据块（{0}）成功！", offset);
                                    else LogError("上传数据块（{0}）失败，错误信息：{1}", offset, res.message);

                                    offset++;
                                } while (offset < fileBlockCount);
                            }

                            hasExecuteEndAction = true;
                            headers[HEADER_Action] = ACT_End;
                            // The end request drops the block header and has no body, so
                            // RecordUploadRequestSetting sends it without content.
                            headers.Remove(HEADER_Block);
                            Request(url, headers, null);
                        }
                        else LogError("请求上传日志失败({0})：{1}", ACT_Start, res.message);
                    }
                    catch (Exception ex)
                    {
                        // Only failures before the end request are reported; the sessionId from
                        // init ties the error to this upload.
                        if (!hasExecuteEndAction)
                        {
                            RequestError(url, respone.sessionId, ex.ToString());
                        }
                    }
                    finally
                    {
                        //删除临时目录以及文件。
                        try
                        {
                            // Runs even if CopyAndZipFiles threw before its own cleanup; a failure
                            // here is only logged.
                            Directory.Delete(destDir, true);
                            LogInfo("删除上传目录成功：{0}", destDir);
                        }
                        catch (Exception ex)
                        {
                            LogInfo("删除上传目录失败：{0}\r\n{1}", destDir, ex.ToString());
                        }
                    }
                }
                else LogError("请求上传日志失败({0})：{1}", ACT_Init, res.message);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
        }

        /// <summary>
        /// 请求服务端
        /// </summary>
        /// <param name="url"></param>
        /// <param name="headers"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        private static UploadResult Request(string url, Dictionary<string, string> headers, object content)
        {
            // Every server call goes through here as a POST to the same url, and the action header
            // distinguishes the step. The response body is parsed as JSON into UploadResult.
            var request = new HttpCommonRequest(new RecordUploadRequestSetting(url, content));
            if (headers != null)
            {
                request.SetHeaders(headers);
            }
            var res = request.GetResultWithJson<UploadResult>();
            return res;
        }

        #endregion 服务端交互
    }

    /// <summary>
    /// 同步服务端下载文件的URL
    /// </summary>
    public class RecordUploadSync
    {
        /// <summary>
        /// 下载为文件的URL
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// 验证Key
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 客户端类型 
        /// 0:所有
        /// 1:收银端
        /// 2:点菜宝主机端
        /// 3:台账
        /// </summary>
        public int clientType { get; set; }
    }

    /// <summary>
    /// 上传日志专用请求设置
    /// </summary>
    class RecordUploadRequestSetting : RequestSetting
    {
        private string url;

        /// <summary>
        /// Either a byte array, sent as-is, or any other object, serialized to JSON when the body
        /// is requested; null means no body.
        /// </summary>
        private object content;

        public RecordUploadRequestSetting(string url, object content)
        {
            // Every request is POST. A JSON content type is set only for non-byte bodies, so block
            // uploads and the bodiless end request keep whatever ContentType the base class gives.
            this.Method = "POST";
            this.url = url;
            if (content != null)
            {
                this.content = content;
                if (!(this.content is byte[]))
                    this.ContentType = "application/json; charset=utf-8";
            }
        }

        /// <summary>
        /// Returns false with a null buffer when there is no content. JSON serialization happens
        /// here, on demand, rather than in the constructor.
        /// </summary>
        public override bool GetContent(out byte[] buffer)
        {
            if (this.content != null)
            {
                if (this.content is byte[])
                    buffer = (byte[])this.content;
                else
                {
                    var json = JsonConvert.SerializeObject(this.content);
                    buffer = Encoding.UTF8.GetBytes(json);
                }
                return true;
            }
            else
            {
                buffer = null;
                return false;
            }
        }

        public override Uri GetUri()
        {
            // The url from the notification is used unchanged; a malformed one makes new Uri
            // throw, and the caller's exception handling applies.
            return new Uri(url);
        }
    }

    /// <summary>
    /// 记录或数据库创建器
    /// </summary>
    class RecordDatabaseCreator
    {
        /// <summary>
        /// Same join as the subscriber's GetPurePath: ApplicationPath plus the relative folder,
        /// with nothing created.
        /// </summary>
        private static string GetPurePath(string relativeDir)
        {
            var curDir = PosClientContext.ApplicationPath;
            return Path.Combine(curDir, relativeDir);
        }

        /// <summary>
        /// Builds the database part of an upload in destDbDir according to filter.dbType. 0 copies
        /// every top-level .db file from the PosDB folder; 1 treats dbTables as table names; 2
        /// treats dbSqls as queries; other values produce no output. For 1 and 2, each entry
        /// becomes a ResultSet written into a new PosDb.db, and an info table records each entry's
        /// name, original text, outcome and elapsed milliseconds.
        /// </summary>
        public static void Create(UploadRecordFilterInfo filter, string destDbDir)
        {
            if (filter.dbType == 0)
            {
                var srcDbDir = GetPurePath("PosDB");
                var files = Directory.GetFiles(srcDbDir, "*.db", SearchOption.TopDirectoryOnly);
                foreach (var file in files)
                {
                    var dbName = Path.GetFileName(file);
                    var destFile = Path.Combine(destDbDir, dbName);
                    // Overwrites a file of the same name already in destDbDir.
                    File.Copy(file, destFile, true);
                }
            }
            else
            {
                //创建信息表
                var infoTable = CreateInfoTable();
                var tables = new List<DataTable>();

                var tableResults = new List<ResultSet>();
                // Shared by all ResultSets and compared case-insensitively, so table names are
                // unique in the output regardless of case. A repeated table name is skipped, while
                // a query whose target name is taken gets a numeric suffix.
                var tableNameDic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (filter.dbType == 1)
                {
                    if (filter.dbTables != null && filter.dbTables.Length > 0)
                    {
                        using (DBConnectionFactory.Create(Databases.Local))
                        {
                            foreach (var tableName in filter.dbTables)
                            {
                                // Empty names and case-insensitive repeats are skipped.
                                if (!string.IsNullOrEmpty(tableName) && !tableNameDic.ContainsKey(tableName))
                                    tableResults.Add(new ResultSet(ResultDbType.TableName, tableName, tableNameDic));
                            }
                        }
                    }
                }
                else if (filter.dbType == 2)
                {
                    if (filter.dbSqls != null && filter.dbSqls.Length > 0)
                        foreach (var sql in filter.dbSqls)
                            if (!string.IsNullOrEmpty(sql))
                                tableResults.Add(new ResultSet(ResultDbType.Sql, sql, tableNameDic));
                }

                // With no usable entries, no database file is created at all.
                if (tableResults.Count > 0)
                {
                    tables.Add(infoTable);

                    var dbFile = Path.Combine(destDbDir, "PosDb.db");
                    // The output file is always recreated empty, so nothing from an earlier run
                    // remains in it.
                    if (File.Exists(dbFile)) File.Delete(dbFile);
                    SQLiteConnection.CreateFile(dbFile);
                    var connStr = string.Format("Data Source={0};Version=3;", dbFile);
                    using (var connection = new SQLiteConnection(connStr))
                    {
                        connection.Open();
                        try
                        {
                            foreach (var result in tableResults)
                            {
                                string message;
                                // Environment.TickCount counts milliseconds, so CostTicks holds
                                // the elapsed milliseconds for each entry.
                                var startTime = Environment.TickCount;
                                try
                                {
                                    // A failure in one entry is caught and recorded as that
                                    // entry's message, with its full exception chain, instead of
                                    // stopping the remaining entries.
                                    result.SaveToDb(connection);
                                    message = "success";
                                }
                                catch (Exception ex)
                                {
                                    message = GetExceptionTrace(ex);
                                }
                                AddInfoRow(infoTable, result.TableName, result.OriginContent, message, Environment.TickCount - startTime);
                            }

                            // The info table is written last, after all entries, so it has a row
                            // for every attempted entry.
                            ResultSet.CreateTableStruct(connection, infoTable);
                            ResultSet.SaveTableData(connection, infoTable);
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Columns for the per-entry report; AddInfoRow fills Id and WriteTime.
        /// </summary>
        private static DataTable CreateInfoTable()
        {
            var table = new DataTable();
            table.TableName = "peltalin_upload_infos";
            var idCol = table.Columns.Add("Id", typeof(int));
            var tableNameCol = table.Columns.Add("TableName", typeof(string));
            var contentCol = table.Columns.Add("Content", typeof(string));
            var messageCol = table.Columns.Add("Message", typeof(string));
            var ticksCol = table.Columns.Add("CostTicks", typeof(int));
            var timeCol = table.Columns.Add("WriteTime", typeof(string));
            return table;
        }

        private static void AddInfoRow(DataTable infoTable, string tableName, string sql, string message, int costTicks)
        {
            // Ids are 1-based and follow insertion order, so the first row gets 1. WriteTime is
            // local time stored as text.
            var id = infoTable.Rows.Count + 1;
            infoTable.Rows.Add(id, tableName, sql, message, costTicks, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Flattens an exception chain innermost first. For A wrapping B, the text is B's "[Inner
        /// Exception]" block followed by A's "[Exception]" block, each with type name, message and
        /// stack trace.
        /// </summary>
        private static string GetExceptionTrace(Exception error)
        {
            if (error == null) throw new ArgumentNullException("error");
            var errors = new List<Exception>();
            var inner = error;
            while (inner != null)
            {
                errors.Add(inner);
                inner = inner.InnerException;
            }
            var result = new StringBuilder(1024);
            for (int i = errors.Count - 1; i >= 0; i--)
            {
                var it = errors[i];
                var message = it.Message;
                if (i == 0)
                    result.AppendFormat("[Exception]{0}: {1}\r\n{2}", it.GetType().Name, message, it.StackTrace);
                else result.AppendFormat("[Inner Exception]{0}: {1}\r\n{2}\r\n", it.GetType().Name, message, it.StackTrace);
            }

            return result.ToString();
        }

        /// <summary>
        /// How a ResultSet reads its content: as a bare table name or as a full SQL query.
        /// </summary>
        enum ResultDbType
        {
            TableName = 1,
            Sql = 2
        }

        /// <summary>
        /// One source of rows. It holds the query text with any trailing options removed, the
        /// output table name, and a paging cursor that lets Read fetch a table in chunks.
        /// </summary>
        class ResultSet
        {
            /// <summary>
            /// Rows per page when paging is requested without a positive limit.
            /// </summary>
            private const int CT_DefaultRows = 1000;

            private ResultDbType dbType;
            private string originContent;
            private string sqlCommand;
            private SqlCommandOptions options;
            /// <summary>
            /// Value of the paging column in the last row read; the next page starts after it.
            /// </summary>
            private object lastValue;
            /// <summary>
            /// Starts true; Read clears it once the last page has been returned.
            /// </summary>
            private bool hasNext = true;
            private string tableName;

            /// <summary>
            /// originContent keeps the full text, options included, for the info table, while
            /// sqlCommand loses any trailing options block. The table name is fixed and registered
            /// here, so creation order decides which duplicate gets renamed.
            /// </summary>
            public ResultSet(ResultDbType dbType, string content, Dictionary<string, string> tableNameDic)
            {
                this.dbType = dbType;
                this.sqlCommand = this.originContent = content;
                SqlCommandOptions.SplitOptions(ref sqlCommand, ref options);
                this.InitTableName(tableNameDic);
            }

            private void InitTableName(Dictionary<string, string> tableNameDic)
            {
                // For queries, the name is the token after "from", or "newtable" if none is found.
                // A name already in the dictionary is replaced by a suffixed one, so a second
                // query on B_Order becomes B_Order_0; the chosen name is then registered.
                if (this.tableName == null)
                {
                    string name;
                    if (this.dbType == ResultDbType.TableName) name = this.sqlCommand;
                    else name = GetTableName(sqlCommand);
                    if (string.IsNullOrEmpty(name)) name = "newtable";
                    if (tableNameDic.ContainsKey(name))
                        name = NewTableName(name, tableNameDic);
                    tableName = name;
                    tableNameDic[tableName] = tableName;
                }
            }

            /// <summary>
            /// Reads one page or the whole result. Paging applies only to table-name entries with
            /// options.page set. Example with page "id" and no limit: the first query ends "order
            /// by id ASC limit 1000". If 1000 rows return, lastValue becomes the last id and
            /// hasNext stays true, and the next query adds "where id&gt;" that value. A page with
            /// fewer rows ends the paging.
            /// </summary>
            private DataTable Read()
            {
                var limit = -1;
                string selectStr;
                if (this.dbType == ResultDbType.TableName) //如果dbType==TableName，比如B_Product，需要追加select * from
                {
                    selectStr = string.Format("select * from {0}", this.sqlCommand);
                    if (options != null && !string.IsNullOrEmpty(options.page))
                        limit = options.limit == null || options.limit.Value <= 0 ? CT_DefaultRows : options.limit.Value;
                }
                else selectStr = this.sqlCommand;

                if (limit > 0)
                {
                    if (lastValue != null)
                    {
                        var val = lastValue.ToString();
                        // String keys are quoted with embedded single quotes doubled; other values
                        // go in through ToString.
                        if (lastValue is string) val = "'" + val.Replace("'", "''") + "'";
                        selectStr += string.Format(" where {0}>{1}", options.page, val);
                    }
                    selectStr += string.Format(" order by {0} ASC limit {1}", options?.page ?? "id", limit);
                }

                DataTable data;
                try
                {
                    using (var thread = DBConnectionFactory.Create(Databases.Local))
                    {
                        data = thread.GetDataTable(selectStr);
                    }
                }
                catch (Exception ex)
                {
                    // Wraps any failure with the exact SQL text, so the info table shows which
                    // statement failed.
                    throw new Exception(string.Format("执行SQL语法“{0}”出现异常。", selectStr), ex);
                }

                // Every page gets the entry's resolved table name, which CreateTableStruct and
                // SaveTableData use as the target.
                data.TableName = this.tableName;
                if (limit > 0)
                {
                    if (data.Rows.Count > 0) this.lastValue = data.Rows[data.Rows.Count - 1][options.page];
                    this.hasNext = data.Rows.Count == limit;
                }
                else this.hasNext = false;

                return data;
            }

            public string TableName { get { return this.tableName; } }

            public string OriginContent { get { return this.originContent; } }

            /// <summary>
            /// The table is created from the first page's columns, then each page is inserted in
            /// turn; a first page with no rows still creates an empty table.
            /// </summary>
            public void SaveToDb(SQLiteConnection connection)
            {
                var data = Read();
                CreateTableStruct(connection, data);
                while (true)
                {
                    SaveTableData(connection, data);
                    if (this.hasNext) data = Read();
                    else break;
                }
            }

            #region 静态方法

            /// <summary>
            /// Builds CREATE TABLE IF NOT EXISTS with backtick-quoted column names and SQLite types
            /// from GetSqliteDataType, so a repeat call for an existing table does nothing.
            /// </summary>
            public static void CreateTableStruct(SQLiteConnection connection, DataTable table)
            {
                var sql = new StringBuilder();
                sql.AppendFormat("CREATE TABLE IF NOT EXISTS `{0}` (", table.TableName);
                sql.AppendLine();

                var first = true;
                foreach (DataColumn column in table.Columns)
                {
                    if (first) first = false;
                    else sql.Append(',');
                    sql.Append('`');
                    sql.Append(column.ColumnName);
                    sql.Append('`');
                    sql.Append(' ');
                    sql.Append(GetSqliteDataType(column.DataType));
                    sql.AppendLine();
                }
                sql.Append(")");
                var sqlTxt = sql.ToString();
                try
                {
                    using (SQLiteCommand command = new SQLiteCommand(sqlTxt, connection))
                    {
                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("执行SQL语法“{0}”出现异常。", sqlTxt), ex);
                }
            }

            /// <summary>
            /// Inserts all rows of the table in one transaction, using a statement whose parameters
            /// are named after the columns. Any failure rolls back the whole page and rethrows with
            /// the SQL text. An empty table is a no-op and opens no transaction.
            /// </summary>
            public static void SaveTableData(SQLiteConnection connection, DataTable table)
            {
                if (table.Rows.Count > 0)
                {
                    var insert = new StringBuilder();
                    insert.AppendFormat("insert into `{0}`(", table.TableName);

                    var first = true;
                    foreach (DataColumn column in table.Columns)
                    {
                        if (first) first = false;
                        else insert.Append(',');
                        insert.Append('`');
                        insert.Append(column.ColumnName);
                        insert.Append('`');
                    }
                    insert.Append(")values(");
                    first = true;
                    foreach (DataColumn column in table.Columns)
                    {
                        if (first) first = false;
                        else insert.Append(',');
                        insert.Append('@');
                        insert.Append(column.ColumnName);
                    }
                    insert.Append(')');
                    var sql = insert.ToString();

                    var trans = connection.BeginTransaction();
                    try
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            using (SQLiteCommand command = new SQLiteCommand(sql, connection, trans))
                            {
                                foreach (DataColumn column in table.Columns)
                                {
                                    var param = new SQLiteParameter("@" + column.ColumnName, row[column]);
                                    command.Parameters.Add(param);
                                }

                                command.ExecuteNonQuery();
                            }
                        }
                        trans.Commit();
                    }
                    catch (Exception error)
                    {
                        trans.Rollback();
                        throw new Exception(string.Format("执行SQL语法“{0}”出现异常。", sql), error);
                    }
                }
            }

            /// <summary>
            /// byte[] is tested first because its TypeCode is Object, which would otherwise map to
            /// TEXT. Codes not listed, such as Char, also fall back to TEXT.
            /// </summary>
            private static string GetSqliteDataType(Type type)
            {
                if (type == typeof(byte[])) return "BLOB";
                var code = Type.GetTypeCode(type);
                switch (code)
                {
                    case TypeCode.DBNull:
                    case TypeCode.Empty:
                    case TypeCode.Object:
                    case TypeCode.String:
                        return "TEXT";

                    case TypeCode.Boolean:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                        return "INTEGER";

                    case TypeCode.DateTime:
                        return "DATETIME";

                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        return "REAL";

                    default: return "TEXT";
                }
            }

            /// <summary>
            /// Whitespace here means only space, tab, carriage return and newline.
            /// </summary>
            private bool IsSpaceChar(char ch)
            {
                return ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n';
            }

            /// <summary>
            /// Advances index forward past whitespace, stopping at the end of the string.
            /// </summary>
            private void SkipSpace(string sql, ref int index)
            {
                while (index < sql.Length)
                {
                    if (!IsSpaceChar(sql[index])) break;
                    else index++;
                }
            }

            /// <summary>
            /// Finds the first "from" (case-insensitive) followed by whitespace and returns the
            /// next whitespace-delimited token. In "select fromDate from B_Order where x", the
            /// first match is followed by 'D', so the search resumes and returns "B_Order". Returns
            /// empty when no such "from" exists.
            /// </summary>
            private string GetTableName(string sql)
            {
                var index = sql.IndexOf("from", StringComparison.OrdinalIgnoreCase);
                if (index > 0)
                {
                    index += 4/*from*/;
                    if (!IsSpaceChar(sql[index]))
                    {
                        while (true)
                        {
                            index = sql.IndexOf("from", index, StringComparison.OrdinalIgnoreCase);
                            if (index < 0) break;
                            index += 4/*from*/;
                            if (IsSpaceChar(sql[index])) break;
                        }
                    }
                }
                if (index > 0)
                {
                    SkipSpace(sql, ref index);

                    if (index < sql.Length)
                    {
                        var start = index;
                        while (++index < sql.Length)
                        {
                            if (IsSpaceChar(sql[index])) break;
                        }
                        return sql.Substring(start, index - start);
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Tries the suffixes _0 to _9999 and returns the first name not in the dictionary.
            /// </summary>
            private string NewTableName(string originTableName, Dictionary<string, string> dicTableNames)
            {
                var name = originTableName + "_";
                for (int i = 0; i < 10000; i++)
                {
                    var newName = name + i;
                    if (!dicTableNames.ContainsKey(newName))
                    {
                        name = newName;
                        break;
                    }
                }
                return name;
            }
            #endregion 静态方法
        }

        /// <summary>
        /// Options parsed from a trailing JSON object on an entry: page names the ordering column
        /// used for paging, and limit is the rows per page.
        /// </summary>
        class SqlCommandOptions
        {
            public string page { get; set; }
            public int? limit { get; set; }

            #region 静态方法

            private static bool IsSpaceChar(char ch)
            {
                return ch == ' ' || ch == '\n' || ch == '\r' || ch == '\t';
            }

            /// <summary>
            /// Moves index backward over trailing whitespace, so it ends on the last non-whitespace
            /// character, or -1.
            /// </summary>
            private static void SkipSpaces(string text, ref int index)
            {
                if (index < text.Length)
                {
                    while (index >= 0 && IsSpaceChar(text[index])) index--;
                }
            }

            /// <summary>
            /// Checks the last non-whitespace character. If it is '}', scans backward, counting
            /// nested braces, to the matching '{', deserializes that span into options and cuts it
            /// off the text. "B_Product{\"page\":\"id\",\"limit\":500}" leaves text "B_Product"
            /// with page "id" and limit 500. Without a closing brace or a match, text and options
            /// are unchanged.
            /// </summary>
            public static void SplitOptions(ref string text, ref SqlCommandOptions options)
            {
                int index = text.Length - 1;
                SkipSpaces(text, ref index);
                if (text[index] == '}')
                {
                    var bracketCount = 1;
                    var end = index;
                    index--;
                    while (index >= 0)
                    {
                        var chr = text[index];
                        if (chr == '}') bracketCount++;
                        else if (chr == '{')
                        {
                            bracketCount--;
                            if (bracketCount == 0)
                            {
                                break;
                            }
                        }
                        index--;
                    }
                    if (bracketCount == 0)
                    {
                        // index sits on the opening brace, so the span runs from it through the
                        // closing brace at end.
                        var json = text.Substring(index, end + 1 - index);
                        options = JsonConvert.DeserializeObject<SqlCommandOptions>(json);
                        //采用切割，避免做字符串拼接操作
                        text = text.Substring(0, index);
                    }
                }
            }

            #endregion 静态方法
        }
    }

    /// <summary>
    /// 下载文件的Result类
    /// </summary>
    public class UploadResult
    {
        /// <summary>
        /// 是否请求成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 请求结果
        /// </summary>
        public Newtonsoft.Json.Linq.JObject result { get; set; }

        /// <summary>
        /// 响应消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 将结构转为指定类型。
        /// 如果正确返回则返回类型，否则抛出异常。
        /// </summary>
        public T GetResult<T>()
        {
            // On success, returns the result converted to T, or default(T) when result is null. On
            // failure, throws with the server's message, so callers either check success first or
            // must expect the exception.
            if (this.success)
            {
                if (this.result == null) return default(T);
                return this.result.ToObject<T>();
            }
            else
            {
                throw new Exception(this.message);
            }
        }
    }

    /// <summary>
    /// 初始化请求参数
    /// </summary>
    public class InitUploadRecordRequest
    {
        /// <summary>
        /// 下载验证码
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 商家账号
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// 收银员号
        /// </summary>
        public string cashierNo { get; set; }

        /// <summary>
        /// 客户端类型 
        /// 0:所有
        /// 1:收银端
        /// 2:点菜宝主机端
        /// 3:台账（原点菜宝端）
        /// </summary>
        public int clientType { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }
    }

    /// <summary>
    /// 初始化响应指定类
    /// </summary>
    public class InitUploadRecordRespone
    {
        /// <summary>
        /// 会话ID
        /// </summary>
        public string sessionId { get; set; }

        /// <summary>
        /// 上传的记录类型
        /// </summary>
        public int recordType { get; set; }

        /// <summary>
        /// 记录筛选信息
        /// </summary>
        public UploadRecordFilterInfo filter { get; set; }
    }
}
