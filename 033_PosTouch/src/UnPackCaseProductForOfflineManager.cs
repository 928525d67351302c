/*
 * Static pass-through to one shared UnPackCaseProductForOfflineService for unpack records saved
 * while offline. It also holds OfflineUpload, which replays each saved record through
 * CaseProductItemForRetailManager.UnPackByNeedStock and deletes the ones that succeed.
 */
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;
using PosTouch.DAL;

namespace PosTouch
{
    internal class UnPackCaseProductForOfflineManager
    {
        /// <summary>
        /// Created once when the type initialises and shared by every static call.
        /// </summary>
        static private UnPackCaseProductForOfflineService _service = new UnPackCaseProductForOfflineService();
        static public bool Insert(UnPackCaseProductForOffline unPackCaseProductForOffline)
        {
            return _service.Insert(unPackCaseProductForOffline);
        }
        static public List<UnPackCaseProductForOffline> SelectAll()
        {
            return _service.SelectAll();
        }
        static public bool ExistsUnpackByCaseItemProductUId(long caseItemProductUId)
        {
            return _service.ExistsUnpackByCaseItemProductUId(caseItemProductUId);
        }
        /// <summary>
        /// 上传 离线拆码 到云端
        /// </summary>
        /// <returns></returns>
        static public bool OfflineUpload()
        {
            // Starts true, so an empty table returns true; one failure turns it false, but the
            // loop still tries the remaining records.
            bool isAllUpSuccess = true;
            foreach (UnPackCaseProductForOffline offline in UnPackCaseProductForOfflineManager.SelectAll())
            {
                // The saved rule, item product, needed stock and operate type are replayed
                // unchanged with false as the last argument; a non-null result counts as success.
                var batchNoCaseItemProductDto = CaseProductItemForRetailManager.UnPackByNeedStock(
                        offline.CaseProductItemRuleUId,
                        offline.CaseItemProductUid,
                        offline.AtLeastNeedCaseItemProductStock, 
                        offline.OperateType,
                        false);
                //成功了
                if (batchNoCaseItemProductDto != null)
                {
                    //删除离线表
                    UnPackCaseProductForOfflineManager._service.Delete(offline.UnPackUid);
                }
                else//失败了
                {
                    // A failed record is not deleted, so it stays in the table and is tried again
                    // on the next OfflineUpload.
                    isAllUpSuccess = false;
                }
            }
   return isAllUpSuccess;
        }
    }
}
