/*
 * Shows a popup docked to the right edge of its placement target, as tall as the target, through a
 * custom placement callback.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using PeltaLin.UIKit.Util;

namespace PeltaLin.UIKit.Controls
{
    public class DockRightPopupEx : PopupEx
    {
        private DispatcherTimer _timer;
        private bool isListen = false;

        #region Constructors (1)

        public DockRightPopupEx()
        {
            // The callback runs only because Placement is Custom below.
            CustomPopupPlacementCallback += OnSetPopupSettingLocation;
            Placement = PlacementMode.Custom;
        }

        #endregion Constructors

        #region 内部函数

        /// <summary>
        /// 用于设置弹出窗口的大小和相对位置
        /// </summary>
        private CustomPopupPlacement[] OnSetPopupSettingLocation(Size popupSize, Size targetSize, Point offset)
        {
            // 设置弹出窗口的大小为指定控件的ActualHeight
            Height = targetSize.Height;

            // 设置弹出窗口位置 
            double x = targetSize.Width - popupSize.Width;
            // Aligns the right edges. For a target 800 wide and a popup 300 wide, x is 500 and y
            // is 0.
            CustomPopupPlacement placement1 = new CustomPopupPlacement(
                new Point(x, 0),
                              PopupPrimaryAxis.Horizontal);
            return new CustomPopupPlacement[]{placement1};
        }
        #endregion 
    }
}
