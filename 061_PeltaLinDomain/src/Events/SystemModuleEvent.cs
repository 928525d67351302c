/*
 * Carries requests to the system module on a lazily created shared event. SystemModuleArgs names
 * the action and may add an AI camera model with a device name and image, a printer to test-print,
 * whether to print on the host, a settings page to open, and a diagnostic report request. A new
 * ResponseFaceCamera is created with each args object, so handlers can write a face photo's bytes,
 * a success flag and a feature string into it without a null check. The report request defaults
 * its Entry step to ChineseFoodDevice and leaves CashierUid null unless one is given.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Windows.Media;

namespace PeltaLin.Domain.Events
{
    public class SystemModuleEvent : BaseEvent<SystemModuleArgs>
    {
        private static SystemModuleEvent current;
        public static SystemModuleEvent Current
        {
            get
            {
                // The first read creates the instance, and later reads reuse it.
                if (current == null)
                    current = new SystemModuleEvent();
                return current;
            }
        }

    }

    public class SystemModuleArgs : BaseWindowOwner
    {
        #region - Constructor -
        /// <summary>
        /// Leaves AIScanModel null; only the two-argument constructor sets it.
        /// </summary>
        public SystemModuleArgs(SystemModuleEventAction systemModuleEventAction)
        {
            EventAction = systemModuleEventAction;
        }

        /// <summary>
        /// Works like the single-argument form but also stores the AI scan model; a null model is
        /// stored as is.
        /// </summary>
        public SystemModuleArgs(SystemModuleEventAction systemModuleEventAction, AIScanModel aiScanModel)
        {
            EventAction = systemModuleEventAction;
            AIScanModel = aiScanModel;
        }
        #endregion - Constructor -

        /// <summary>
        /// 行为参数
        /// </summary>
        public SystemModuleEventAction EventAction { get; set; }

        //AI摄像模式
        public AIScanModel AIScanModel { get; set; }

        /// <summary>
        /// ResponseFaceCamera请求模式
        /// </summary>
        public ResponseFaceCamera ResponseFaceCamera { get; set; } = new ResponseFaceCamera();

        #region 设置打印机测试打印-宿主机打印
        /// <summary>
        /// 要添加的用户打印机
        /// </summary>
        public UserPrinter UserPrinter { get; set; }

        /// <summary>
        /// 设置打印机测试打印- 是否是宿主机打印
        /// </summary>
        public bool IsHostPrint { get; set; } = false;
        #endregion

        /// <summary>
        /// 是否添加打印机
        /// </summary>
        public bool IsTotalPrint { get; set; }

        /// <summary>
        /// 设置功能要打开的设置页面
        /// </summary>
        public string RequestSettingPage { get; set; }

        /// <summary>
        /// 诊断报告
        /// </summary>
        public AddStateReportLogRequestModel AddStateReportLogRequestModel { get; set; }
    }

    /// <summary>
    /// ImageSource is a WPF type, so this model carries an image ready for display, whereas
    /// ResponseFaceCamera holds raw bytes.
    /// </summary>
    public class AIScanModel
    {
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 图片对象
        /// </summary>
        public ImageSource AIImageSource { get; set; }
    }

    /// <summary>
    /// ResponseFaceCamera请求对象
    /// </summary>
    public class ResponseFaceCamera
    {
        /// <summary>
        /// 图片拍照是否成功标识
        /// </summary>
        public bool IsGetImgSuccess { get; set; }

        /// <summary>
        /// 图片实体对象
        /// </summary>
        public byte[] ImgBytes { get; set; }

        /// <summary>
        /// 特征值
        /// </summary>
        public string FaceFeature { get; set; }
    }

    /// <summary>
    /// 添加诊断报告接口请求对象
    /// </summary>
    public class AddStateReportLogRequestModel
    {
        /// <summary>
        /// 客户端是否连接主机
        /// </summary>
        public bool IsConnectHost { get; set; }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public long ReportVersion { get; set; }

        /// <summary>
        /// 出问题的收银员UID(没有登录收银员时不传值)
        /// </summary>
        public long? CashierUid { get; set; }

        /// <summary>
        /// 步骤：默认为1-无厨点餐设备
        /// </summary>
        public AddStateReportLogEntry Entry { get; set; } = AddStateReportLogEntry.ChineseFoodDevice;
    }
}
