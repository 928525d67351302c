using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using PeltaLin.Domain.Services;
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// This is customer lookup by text, UID or face image, used by the customer picker.
    /// </summary>
    public interface ICustomerSearchService
    {
        /// <summary>
        /// This decides whether lapsed customers are included in search results.
        /// </summary>
        bool IsShowLoseCustomer { get; set; }
        /// <summary>
        /// 为选择提供回调方法
        /// </summary>
        /// <param name="selectedItem"></param>
        /// <param name="confirm"></param>
        void SetCallback(Func<Customer> selectedItem, Func<bool> confirm, Action<string> gotoAddCustomer);
        /// <summary>
        /// 完成选择
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool OnConfirm(Customer customer, out string msg);

        /// <summary>
        /// 窗体被关闭时调用
        /// </summary>
        void OnClosePage();

        /// <summary>
        /// 搜索文本
        /// </summary>
        void SearchText(string defalutCustomerNumber);
        /// <summary>
        /// ai脸部识别
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        bool AiFaceSearch(Image img, out string msg);
        /// <summary>
        /// 根据uid会员
        /// </summary>
        /// <param name="customerUid"></param>
        void SearchByCustomerUid(long customerUid);
        /// <summary>
        /// 加载设置
        /// </summary>
        void SettingLoad();
        /// <summary>
        /// 最近使用的会员
        /// </summary>
        /// <returns></returns>
        IEnumerable<Customer> LastUsedCustomers(int count);

        /// <summary>
        /// When this is false, GotoAddCustomer should not be offered.
        /// </summary>
        bool EnableGotoAddCustomer { get; }

        /// <summary>
        /// The keyword is passed on so the new-customer form can be prefilled from the search text.
        /// </summary>
        void GotoAddCustomer(string keyword);

        /// <summary>
        /// 清除上次输入的关键词
        /// </summary>
        void ClearLastKeyword();

        /// <summary>
        /// This releases any capture device opened for face search.
        /// </summary>
        void CloseDevice();

        /// <summary>
        /// Set by the new-member button: the next search offers to add a member instead of only listing.
        /// </summary>
        bool IsFromAddCustomer { get; set; }

        /// <summary>
        /// The trace id the search's log entries are written under.
        /// </summary>
        void SetTraceId(long traceId);
    }
}
