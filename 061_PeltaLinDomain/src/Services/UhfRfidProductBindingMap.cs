/*
 * Runs after sync SQL tasks execute. It collects rfidCardEpc values from update tasks that
 * affected no rows. It then fetches those EPCs' bindings from IRFIDProductBindingServices in
 * batches of at most 100 and adds copies of them through IUhfRFIDBindingRepository. Failures are
 * only logged.
 */
namespace PeltaLin.Domain.Services
{
    using cn.dalrerio.peltalin.sync;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using System;
    using System.Collections.Generic;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure;
    public class UhfRfidProductBindingMap : ISyncSQLResultHandler
    {
        public void Process(IEnumerable<SyncSQLResult> result)
        {
            // A null result set skips all work. An empty one ends at the count check below.
            if (result == null) return;

            var epcs = new List<string>();

            foreach (var item in result)
            {
                SyncDefinitionItem def = item.TaskItem.SyncDefinitionItem;

                // Only update actions are considered. A null actionName would throw here, and this
                // point is outside the try block.
                if (def.actionName.Equals("update", StringComparison.CurrentCultureIgnoreCase))
                {
                    // An update that changed at least one row needs nothing more. Only updates
                    // that matched zero rows contribute EPCs.
                    if (item.EffectRows > 0) continue;

                    if (def.condition != null && def.condition.conditionExpressions.Count > 0)
                    {
                        foreach (var conditionItem in def.condition.conditionExpressions)
                        {
                            // Every condition whose field is rfidCardEpc adds its finalParameter,
                            // so duplicates can enter the list.
                            if (conditionItem.field.name.Equals("rfidCardEpc", StringComparison.CurrentCultureIgnoreCase))
                                epcs.Add(conditionItem.finalParameter.ToString());
                        }
                    }
                }
            }

            if (epcs.Count == 0) return;

            try
            {
                while (epcs.Count > 0)
                {
                    // Takes a batch of up to 100 from the front. For example, 250 EPCs give
                    // batches of 100, 100 and 50, and the loop ends when the list is empty.
                    int inLength = epcs.Count >= 100 ? 100 : epcs.Count;

                    List<string> inEpcs = epcs.GetRange(0, inLength);
                    // Removing the batch from the front is what makes the while loop finish.
                    epcs.RemoveRange(0, inLength);

                    string remotePacket = "";
                    var bindingServices = ObjectsContainer.GetObject<IRFIDProductBindingServices>();
                    // remotePacket receives the service's raw response text, which the error log
                    // below uses.
                    var bindingList = bindingServices.QueryUhfRFIDProductBindingByEpcs(inEpcs, out remotePacket);

                    if (bindingList?.Count > 0)
                    {
                        var saveList = new List<UhfRFIDProductBinding>();
                        foreach (var binding in bindingList)
                        {
                            // Each remote binding is copied field by field into a new object
                            // before it is saved.
                            var newBinding = new UhfRFIDProductBinding();
                            newBinding.id = binding.id;
                            newBinding.userId = binding.userId;
                            newBinding.productUid = binding.productUid;
                            newBinding.rfidCardEpc = binding.rfidCardEpc;
                            newBinding.rfidCardStatus = binding.rfidCardStatus;
                            newBinding.createDateTime = binding.createDateTime;
                            newBinding.updateDateTime = binding.updateDateTime;
                            saveList.Add(newBinding);
                        }
                        var rep = ObjectsContainer.GetObject<IUhfRFIDBindingRepository>();
                        rep.AddBinding(saveList);
                    }
                    else
                    { LoggerFactory.GetLogger().ErrorFormatAsync("UhfRfidProductBindingMap-Process失败：{0}", remotePacket); }

                    // A 5 ms pause between batches.
                    System.Threading.Thread.Sleep(5);
                }
            }
            catch (Exception ex)
            { LoggerFactory.GetLogger().Error("UhfRfidProductBindingMap-Process-catch失败：", ex); }
        }
    }
}
