namespace PeltaLin.Domain.Log.TraceLog
{
    /// <summary>
    /// web 订单追踪日志常量 
    /// 用于store web订单操作追踪日志输入参数与实际日志字段对齐
    /// 以及结构化日志追踪key的统一定义
    /// </summary>
    static class WebOrderTraceConst
    {
        /// <summary>
        /// Keys shared by every web order trace entry, so logs from different places line up.
        /// </summary>
        internal static class Field
        {
            /// <summary>
            /// web订单ID
            /// </summary>
            public const string WebOrderNo = "webOrderNo";

            /// <summary>
            /// 订单编号
            /// </summary>
            public const string OrderNo = "orderNo";

            /// <summary>
            /// 操作结果
            /// </summary>
            public const string Result = "result";

            /// <summary>
            /// 触发来源
            /// </summary>
            public const string TriggerSource = "triggerSource";

            /// <summary>
            /// 操作人Uid
            /// </summary>
            public const string OperatorUid = "operatorUid";

            /// <summary>
            /// 界面
            /// </summary>
            public const string UiPage = "uiPage";

            /// <summary>
            /// 界面动作
            /// </summary>
            public const string UiAction = "uiAction";

            /// <summary>
            /// 界面控件
            /// </summary>
            public const string UiControl = "uiControl";

            /// <summary>
            /// 接单方式
            /// </summary>
            public const string EntryMethod = "entryMethod";

            /// <summary>
            /// 订单来源
            /// </summary>
            public const string OrderSource = "orderSource";

            /// <summary>
            /// 状态更新前
            /// </summary>
            public const string StateBefore = "stateBefore";

            /// <summary>
            /// 状态更新后
            /// </summary>
            public const string StateAfter = "stateAfter";

            /// <summary>
            /// 配置项
            /// </summary>
            public const string ConfigKey = "configKey";

            /// <summary>
            /// 配置值
            /// </summary>
            public const string ConfigValue = "configValue";

            /// <summary>
            /// 成本 耗时
            /// </summary>
            public const string Cost = "cost";
        }

        /// <summary>
        /// Keys for local diagnostic detail, kept apart from the shared business fields.
        /// </summary>
        internal static class LocalField 
        {
            /// <summary>
            /// 线程ID
            /// </summary>
            public const string ThreadId = "threadId";

            /// <summary>
            /// 方法名称
            /// </summary>
            public const string MethodName = "methodName";

            /// <summary>
            /// 原始状态
            /// </summary>
            public const string RawState = "rawState";

            /// <summary>
            /// 提醒时间是否到点
            /// </summary>
            public const string NoticeEndHit = "noticeEndHit";

            /// <summary>
            /// 异常类型
            /// </summary>
            public const string ExceptionType = "exceptionType";
            /// <summary>
            /// 堆栈hash
            /// </summary>
            public const string StackHash = "stackHash";
        }
        /// <summary>
        /// Values written under the result key; Retry marks an operation to be attempted again.
        /// </summary>
        internal static class Result
        {
            /// <summary>
            /// 成功
            /// </summary>
            public const string Success = "success";
            /// <summary>
            /// 失败
            /// </summary>
            public const string Fail = "fail";
            /// <summary>
            /// 跳过
            /// </summary>
            public const string Skip = "skip";
            /// <summary>
            /// 需要重试
            /// </summary>
            public const string Retry = "retry";
        }

        /// <summary>
        /// Values written under the trigger source key to tell polling, manual, automatic, resumed
        /// and cancel-sync paths apart.
        /// </summary>
        internal static class TriggerSource
        {
            /// <summary>
            /// 轮询拉单
            /// </summary>
            public const string PollQuery = "poll_query";

            /// <summary>
            /// 手动触发
            /// </summary>
            public const string ManualUi = "manual_ui";

            /// <summary>
            /// 自动任务
            /// </summary>
            public const string AutoTask = "auto_task";

            /// <summary>
            /// 断点续传
            /// </summary>
            public const string BreakPointResume = "breakpoint_resume";

            /// <summary>
            /// 取消同步
            /// </summary>
            public const string CancelSync = "cancel_sync";
        }
    }
}
