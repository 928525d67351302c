/*
 * Sync filter for SyncAiStudyResult items at the save-to-database stage. When a delete item's
 * first condition parameter is a non-blank string, it deletes the AI product mappings with that
 * studyReultKey and returns the repository's result. Otherwise it returns false.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    public class SyncAIProductMappingFilter : ISyncFilter
    {
        public IEnumerable<string> FilterSyncEntitieNames => new string[] { "SyncAiStudyResult" };
        public SyncState FilterInState => SyncState.SaveToDatabase;

        public bool Filter(cn.dalrerio.peltalin.sync.SyncDefinitionItem data)
        {
            if (data == null)
            {
                return false;
            }

            if (data.actionName == "delete"
                && data.condition != null
                && (data.condition.conditionExpressions != null
                && data.condition.conditionExpressions.Count != 0)
                && data.condition.conditionExpressions[0]?.parameter?.ToString() is string studyReultKey
                && !string.IsNullOrWhiteSpace(studyReultKey)
                )
            {
                var repo = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                // Single quotes are doubled so the key stays inside the quoted SQL literal, e.g.
                // a'b becomes 'a''b'.
                string cond = $"studyReultKey='{studyReultKey.Replace("'", "''")}'";
                return repo.DeleteAIProductMapping(cond);
            }
            return false;
        }
    }
}
