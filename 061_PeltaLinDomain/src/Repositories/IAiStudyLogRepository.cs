/*
 * Logs AI study entries, singly or in lists, plus AIStudyProductMapping rows. Entries are queried
 * by an isSent value and marked through UpdateSent. Sent entries are deleted by a day count.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IAiStudyLogRepository
    {
        bool Add(AiStudyLog model);

        bool Add(List<AiStudyLog> model);

        bool Add(AIStudyProductMapping model);

        bool UpdateSent(List<AiStudyLog> list);


        IEnumerable<AiStudyLog> GetAiStudyLogList(int isSent);
        
        bool DeleteSentAiStudyLog(int day);

    }
}
