using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Contract for binding UHF RFID tag EPCs to product uids. Several overloads write bindings;
    /// the bool result reports success, and msg-returning variants carry the failure text.
    /// </summary>
    public partial interface IUhfRFIDBindingRepository
    {
        /// <summary>
        /// 绑定 收小票用到此方法
        /// { epc: 商品uid }
        /// </summary>
        /// <param name="productRfidDic"></param>
        /// <param name="rfidCardStatus"></param>
        /// <param name="upload">true: 上传云端</param>
        /// <returns></returns>
        bool AddBinding(Dictionary<string, long> productRfidDic, int rfidCardStatus, bool upload);

        /// <summary>
        /// 获取商品绑定的pos商品
        /// </summary>
		/// <param name="productUid"></param>
        /// <returns></returns>
        IEnumerable<UhfRFIDProductBinding> GetUhfRFIDProductBindingList(long productUid);


        /// <summary>
        /// 获取EPC Binding
        /// </summary>
        /// <param name="rfidCardEpc"></param>
        /// <returns></returns>
        UhfRFIDProductBinding GetUhfRFIDEpcBinding(string rfidCardEpc);

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="rfidCardEpcs"></param>
        /// <param name="rfidCardStatus"></param>
        /// <returns></returns>
        bool UpdateEpcBingingStatus(IEnumerable<string> rfidCardEpcs, int rfidCardStatus);

        /// <summary>
        /// 1.26.850.6因为UpdateUploadProductRFIDsv3有延迟，为了让基础数据实时，让pos更新后直接上传云端，用一个专门保存云端产品Epc的存储。
        /// 此方法上传后再上传一份Inventory请求，每次UpdateUploadProductRFID会去请求inventory请求，如果返回有UpdateUploadProductRFID中上传的产品，就先保存
        /// </summary>
        /// <param name="epcUidDic"></param>
        /// <param name="rfidCardStatus"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UhfRfidProductBindingUploadSave(Dictionary<string, long> epcUidDic, int rfidCardStatus, out string msg);

        /// <summary>
        /// Overload taking ready-built binding objects instead of an EPC-to-uid dictionary; unlike
        /// the other add methods it has no upload flag or status argument.
        /// </summary>
        bool AddBinding(IEnumerable<UhfRFIDProductBinding> uhfRFIDProductBindings);

        /// <summary>
        /// 绑定 计划任务用到此方法
        /// EPC绑定,支持一口价的erp计划中的上传
        /// </summary>
        /// <param name="epcBindings"></param>
        /// <param name="upload">true: 上传云端</param>
        /// <returns></returns>
        bool AddBindingForERPPlan(UhfRFIDProductBinding epcBindings, bool upload);
    }
}
