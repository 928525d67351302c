using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;

namespace PosTouch.ViewModels.SystemSettings.SettingProjects
{
    /// <summary>
    /// The AI product recognition settings' operation log: the checkout records the moment a ticket is
    /// submitted, its product count and its completion in the AI operation log of the sale in hand.
    /// </summary>
    public class AIProductSettings
    {
        /// <summary>Records one entry of the given type for the sale in hand (GlobalProperty.VticketUid).</summary>
        public static void AddAIOperationLogData(AIOperationLogType type, string data)
        {
            Add(GlobalProperty.VticketUid, type, data);
        }

        /// <summary>Records the completion of the ticket's AI ordering, with the time it completed.</summary>
        public static void AddAIOperationLogData(long ticketUid)
        {
            Add(ticketUid, AIOperationLogType.CompleteTicket, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        }

        private static void Add(long vticketUid, AIOperationLogType type, string data)
        {
            var repository = ObjectsContainer.GetObject<IAIOperationLogRepository>(false);
            repository?.Add(new AIOperationLogModel
            {
                uid = UIdGenerator.CreateNew(),
                vticketUid = vticketUid,
                operateLogType = type,
                operateString = data
            });
        }
    }
}
