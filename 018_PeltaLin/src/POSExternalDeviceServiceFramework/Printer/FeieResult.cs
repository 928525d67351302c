/*
 * Describes the JSON envelope that every print API call returns and the shapes carried inside it.
 * FeieApiUtils deserializes each response into FeieResult<T>, with T chosen per operation, and
 * AddPrinters builds its request from FeieAddPrinterRequestItem values.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public class FeieResult<T>
    {
        /// <summary>
        /// 错误说明
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 0表示成功
        /// </summary>
        public int ret { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public T data { get; set; }

        /// <summary>
        /// 服务端处理时间（ms）
        /// </summary>
        public int serverExecutedTime { get; set; }
        /// <summary>
        /// Depends only on ret: any non-zero code counts as failure even when data is filled, and
        /// msg gives the explanation.
        /// </summary>
        public bool IsSuccess { get { return ret == 0; } }
    }

    /// <summary>
    /// One entry per printer for AddPrinters. Sn and Key must be non-empty, and none of the four
    /// values may contain '#' or a newline.
    /// </summary>
    public class FeieAddPrinterRequestItem
    {
        /// <summary>
        /// 打印机编号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 打印机KEY
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 备注名称
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 流量卡号码
        /// </summary>
        public string PhoneNo { get; set; }
    }

    /// <summary>
    /// Data returned by AddPrinters, dividing the submitted printers into ok and no, with noGuide
    /// giving details for some of the failures.
    /// </summary>
    public class FeieAddPrinterResultData
    {
        /// <summary>
        /// 添加成功的打印机编号数组
        /// </summary>
        public string[] ok { get; set; }

        /// <summary>
        /// 添加不成功的打印机编号数组
        /// </summary>
        public string[] no { get; set; }

        /// <summary>
        /// 添加不成功的打印机中需要升级硬件的打印机
        /// </summary>
        public FeieAddPrinterResultNoGuide[] noGuide { get; set; }
    }

    public class FeieAddPrinterResultNoGuide
    {
        /// <summary>
        /// 打印机编号
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 硬件升级说明图
        /// </summary>
        /// <remarks>
        /// paperWidth	缺少纸宽度信息
        /// cfgPaperType 配置的纸张大小在此打印机型号不被支持
        /// </remarks>
        public string imgUrl { get; set; }
    }

    /// <summary>
    /// Data returned by DeletePrinters, dividing the submitted serial numbers into ok and no.
    /// </summary>
    public class FeieDeletePrinterResultData
    {
        /// <summary>
        /// 删除成功的打印机编号数组
        /// </summary>
        public string[] ok { get; set; }

        /// <summary>
        /// 删除不成功的打印机编号数组
        /// </summary>
        public string[] no { get; set; }

    }
}
