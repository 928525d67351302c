/*
 * Passes every sync content of a notify message through all configured content processors in
 * ascending Level order, one content at a time, so contents A, B with levels 1, 2 run A1, A2, B1,
 * B2.
 */
using FenlaTra.Entity;
using PeltaLin.Core;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 同步处理 消息=140(SyncHandler)
    /// </summary>
    public class SyncHandler : INotifySubscriber
    {
        public int type
        {
            get { return (int)Constants.NotifyMessageType.SyncHandler; }
        }

        public void Process(NotifyMessage message, System.Collections.Generic.IEnumerable<SyncContent> syncContents)
        {
            var syncCfg = InstanceFactory.Current.GetInstance<SyncConfiguration>();

            var processors = syncCfg.GetSyncContentProcessors().OrderBy(o => o.Level).ToList();

            //同步内容处理
            foreach (var syncContent in syncContents)
            {
                foreach (var processor in processors)
                {
                    processor.Process(syncContent);
                }
            }

        }


    }

}
