/*
 * Wraps the list of results returned when a batch of sync definition items is executed.
 */
namespace PeltaLin.Domain.Objects;

using System.Collections.Generic;
using cn.dalrerio.peltalin.sync;

/// <summary>
/// 批量执行Json脚本返回的结果
/// </summary>
public class SyncDefinitionItemExecuteResults
{
    /// <summary>
    /// Json脚本返回的结果
    /// </summary>
    public List<DataPackageSyncDefinitionItemExecuteResult> syncDefinitionItemExecuteResults
    {
        get; set;
    }
}
