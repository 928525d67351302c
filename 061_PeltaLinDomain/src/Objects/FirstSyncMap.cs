/*
 * Pages through TSyncEntity rows for a first sync by editing the current select step.
 */
using cn.dalrerio.peltalin.sync;
using System.Linq.Expressions;
using cn.dalrerio.peltalin.sync.entity;
using cn.dalrerio.peltalin.sync.query;

namespace PeltaLin.Domain.Objects
{
    public class FirstSyncMap<TSyncEntity> : FirstSyncMap where TSyncEntity : Entity
    {
        internal SelectFieldStep<TSyncEntity> CurrentSelectFieldStep { get; set; }

        /// <summary>
        /// Each call with isNextPage true advances limitStart by BatchDownloadCount, e.g. from 0 to
        /// 500 for a count of 500; pass false to reissue the same page. CurrentSelectFieldStep must
        /// be set before the first call.
        /// </summary>
        public override QueryStep GetQueryStep(bool isNextPage = true)
        {
            CurrentSelectFieldStep.limitSize = BatchLimitSize;
            if (isNextPage)
            {
                CurrentSelectFieldStep.limitStart = CurrentSelectFieldStep.limitStart + BatchDownloadCount;
            }
            return CurrentStep;
        }
    }
}
