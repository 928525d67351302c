using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
    /// <summary>
    /// 用于clipboardDataObject对象的DataContainer 的类型标识
    /// </summary>
    internal enum ValueTypeInClipboard
    {
        /// <summary>
        /// 手机、电话
        /// </summary>
        MobileOrTel=0,
        /// <summary>
        /// 名称
        /// </summary>
        Name =1,
        /// <summary>
        /// 条码
        /// </summary>
        Barcode =2,
        /// <summary>
        /// 商品名
        /// </summary>
        ProductName =3,
        /// <summary>
        /// ip地址
        /// </summary>
        IpAddress = 4
    }
}
