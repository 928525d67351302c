/*
 * Declares how AIToolSyncMessage records are applied: add, delete, study-data upload and model
 * download each take one message. ReExecFailRecord and DeleteDirtyData take no arguments, and
 * DeleteDataV4 returns a string list instead of a bool.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// AI工具间信息同步
    /// </summary>
    public interface IAIToolSyncMessageService
    {
        List<string> DeleteDataV4(AIToolSyncMessage syncMsg);
        bool AddDataV4(AIToolSyncMessage syncMsg);
        bool UploadStudyDataAIV4(AIToolSyncMessage syncMsg);
        bool DownloadModeAIV4(AIToolSyncMessage syncMsg);
        void ReExecFailRecord();
        bool DeleteDirtyData();
    }
}
