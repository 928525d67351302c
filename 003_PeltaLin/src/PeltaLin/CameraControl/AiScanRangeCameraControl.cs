/*
 * Keeps an overlay box on a camera preview lined up with a rectangle stored in camera-pixel
 * coordinates. The preview is treated as letterboxed: the video is scaled by the smaller of the
 * two axis ratios and centred, leaving bands on one axis. GetAiScanRangBoxRectInControl maps
 * camera pixels into control space, and GetAiScanRangBoxRectInCamera maps the box's Canvas
 * position and size back. Resizes of the control and device changes push the stored rectangle out
 * to the box, while resizes of the box write it back into AiScanRangBoxRect. Nothing moves until
 * OnApplyTemplate has found the template part.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CameraControl
{
    [TemplatePart(Name = PART_AiScanRangeBox, Type = typeof(ContentControl))]
    public class AiScanRangeCameraControl:CameraControl
    {
        public AiScanRangeCameraControl()
        {
            Stop();
        }

        public const string PART_AiScanRangeBox = "PART_AiScanRangeBox";
        ContentControl _rangeBox = null;
        /// <summary>
        /// Defaults to Rect.Empty, which GetAiScanRangBoxRectInControl treats as the whole visible
        /// video area rather than as no box.
        /// </summary>
        public static readonly DependencyProperty AiScanRangBoxRectProperty = DependencyProperty.Register("AiScanRangBoxRect", typeof(Rect), typeof(AiScanRangeCameraControl), new PropertyMetadata(Rect.Empty));
        public Rect AiScanRangBoxRect
        {
            get
            {
                return (Rect)GetValue(AiScanRangBoxRectProperty);
            }
            set
            {
                SetValue(AiScanRangBoxRectProperty, value);
            }
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Every later use of _rangeBox depends on this lookup, so without the named part the
            // box is never positioned and the property is never written back.
            _rangeBox = Template.FindName(PART_AiScanRangeBox, this) as ContentControl;
            if (_rangeBox != null)
            {
                _rangeBox.SizeChanged += _rangeBox_SizeChanged;
            }

        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (_rangeBox != null)
            {
                // This fixed 20,20,300,300 box is used only when there is no device; otherwise it
                // is replaced by the mapped rectangle.
                Rect rect = new Rect(20, 20, 300, 300);
                if (DeviceSource != null)
                {
                    // The box is read against the old size because its Canvas position still
                    // reflects the previous layout; the stored property is the fallback when that
                    // conversion yields Empty.
                    Rect cameraRect = GetAiScanRangBoxRectInCamera(sizeInfo.PreviousSize);
                    if (cameraRect.IsEmpty)
                    {
                        cameraRect = AiScanRangBoxRect;
                    }
                    // Example: a 1920x1080 camera in a 960x720 control gives scale 0.5 and offsetY
                    // 90, so camera rect (100,200,400,300) becomes (50,190,200,150).
                    rect = GetAiScanRangBoxRectInControl(sizeInfo.NewSize, cameraRect);
                }
                // An Empty result, such as when the control exactly matches the camera resolution,
                // leaves the box where it is.
                if (rect!=Rect.Empty)
                {
                    _rangeBox.Width = rect.Width;
                    _rangeBox.Height = rect.Height;
                    Canvas.SetLeft(_rangeBox, rect.X);
                    Canvas.SetTop(_rangeBox, rect.Y);
                }
            }
        }

        protected override void OnDeviceSourceChanged()
        {
            base.OnDeviceSourceChanged();
            Rect rect = new Rect(20, 20, 300, 300);
            if (_rangeBox != null)
            {
                if (DeviceSource != null)
                {
                    // With an empty stored property this returns the full letterboxed video area,
                    // so the box starts covering the whole picture.
                    rect = GetAiScanRangBoxRectInControl(RenderSize, AiScanRangBoxRect);
                }
                if (rect != Rect.Empty)
                {
                    _rangeBox.Width = rect.Width;
                    _rangeBox.Height = rect.Height;
                    Canvas.SetLeft(_rangeBox, rect.X);
                    Canvas.SetTop(_rangeBox, rect.Y);
                }
            }
        }

        /// <summary>
        /// Writes the box's rectangle in camera pixels back to AiScanRangBoxRect once the box is
        /// loaded, so the stored value follows user resizing.
        /// </summary>
        private void _rangeBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skipping events before load keeps layout-time size changes from overwriting the
            // stored camera rectangle.
            if (!_rangeBox.IsLoaded) return;
            var left = Canvas.GetLeft(_rangeBox);
            var top = Canvas.GetTop(_rangeBox);
            Rect cameraRect = GetAiScanRangBoxRectInCamera(RenderSize);
            // When conversion yields Empty, raw control coordinates are stored; at a 1:1 size with
            // no offset these equal camera pixels.
            AiScanRangBoxRect = cameraRect.IsEmpty ? new Rect(left, top, e.NewSize.Width, e.NewSize.Height) : cameraRect;
        }

        /// <summary>
        /// Uses the control's current RenderSize, unlike OnRenderSizeChanged, which passes the
        /// previous size.
        /// </summary>
        public Rect GetAiScanRangBoxRectInCamera()
        {
            return GetAiScanRangBoxRectInCamera(RenderSize);
        }
        public Rect GetAiScanRangBoxRectInControl(Size renderSize,Rect rect)
        {
            if (DeviceSource == null) return Rect.Empty;
            var videoSize = new Size(Resolution.Width, Resolution.Height);

            // 获取摄像头分辨率
            double cameraWidth = videoSize.Width;
            if (double.IsInfinity(cameraWidth) || double.IsNaN(cameraWidth) || cameraWidth == 0) return Rect.Empty; // 防止除零
            double cameraHeight = videoSize.Height;
            if (double.IsInfinity(cameraHeight) || double.IsNaN(cameraHeight) || cameraHeight == 0) return Rect.Empty; // 防止除零
            if (renderSize.IsEmpty) return Rect.Empty; // 控件尚未加载，无法计算
            // 获取渲染区域尺寸
            double uiWidth = renderSize.Width;
            double uiHeight = renderSize.Height;
            if (double.IsInfinity(uiWidth) || double.IsNaN(uiWidth) || uiWidth == 0) return Rect.Empty; // 防止除零
            if (double.IsInfinity(uiHeight) || double.IsNaN(uiHeight) || uiHeight == 0) return Rect.Empty; // 防止除零
            // At identical sizes no scaling is needed, but Empty is returned instead of the input,
            // so callers keep their current box.
            if (uiWidth == cameraWidth && uiHeight == cameraHeight) return Rect.Empty; // 尺寸相同，无需转换
            // 计算缩放比例（取较小比例确保完整显示）
            double scaleX = uiWidth / cameraWidth;
            double scaleY = uiHeight / cameraHeight;

            // 计算偏移量（如果分辨率比例与显示区域不同，会有留白）
            double offsetX = 0;
            double offsetY = 0;
            double scale;

            // The smaller ratio wins so the whole frame fits; the other axis receives half of the
            // leftover space as an offset on each side.
            if (scaleX <= scaleY)
            {
                scale = scaleX;
                // 宽度填满，计算垂直偏移（上下留白）
                double scaledHeight = cameraHeight * scale;
                offsetY = (uiHeight - scaledHeight) / 2;
            }
            else
            {
                scale = scaleY;
                // 高度填满，计算水平偏移（左右留白）
                double scaledWidth = cameraWidth * scale;
                offsetX = (uiWidth - scaledWidth) / 2;
            }
            // An empty input means "whole frame": the result is the scaled video area at its
            // offset.
            if (rect.IsEmpty) return new Rect(offsetX, offsetY, cameraWidth * scale, cameraHeight * scale);
            double rectWith = rect.Width;
            double rectHeight = rect.Height;
            double rectLeft = rect.X;
            double rectTop = rect.Y;
            
            // Position is scaled and then shifted by the letterbox offset, while width and height
            // are only scaled.
            var newRect = new Rect(offsetX + rectLeft * scale, offsetY + rectTop * scale, rectWith * scale, rectHeight * scale);
            return newRect;
        }

        /// <summary>
        /// 獲取矩形選框在相機原始分辨率中的位置和大小。
        /// </summary>
        /// <param name="renderSize">UI顯示區域大小 (寬度, 高度)</param>
        /// <returns>在相機原始分辨率中的矩形 (x, y, width, height)，單位為像素</returns>
        public Rect GetAiScanRangBoxRectInCamera(Size renderSize)
        {
            // The box geometry is read before any guard, so this method expects the template part
            // to have been found already.
            var rangeRect = new Rect( Canvas.GetLeft(_rangeBox), Canvas.GetTop(_rangeBox), _rangeBox.ActualWidth, _rangeBox.ActualHeight);
            if (DeviceSource == null) return Rect.Empty;
            // 獲取相機實際分辨率
            var cameraSize = new Size(Resolution.Width, Resolution.Height);
            if (Resolution.Width == 0 || Resolution.Height == 0) return Rect.Empty;
            // 防止除零
            double cameraWidth = cameraSize.Width;
            if (double.IsInfinity(cameraWidth) || double.IsNaN(cameraWidth) || cameraWidth == 0) return Rect.Empty; 
            double cameraHeight = cameraSize.Height;
            if (double.IsInfinity(cameraHeight) || double.IsNaN(cameraHeight) || cameraHeight == 0) return Rect.Empty; 
            // 防止渲染尺寸為空時除零
            if (RenderSize.IsEmpty) return Rect.Empty;
            double uiWidth = renderSize.Width;
            double uiHeight = renderSize.Height;
            if ( double.IsInfinity(uiWidth) || double.IsNaN(uiWidth) || uiWidth == 0) return Rect.Empty; // 防止除零
            if ( double.IsInfinity(uiHeight) || double.IsNaN(uiHeight) || uiHeight == 0) return Rect.Empty; // 防止除零
            // Returning Empty here tells the size-changed handler to store control coordinates as
            // they are.
            if (uiWidth == cameraWidth && uiHeight == cameraHeight) return Rect.Empty; // 尺寸相同，無需轉換
            
            // 計算渲染時應用的縮放比例
            double scaleX = uiWidth / cameraWidth;
            double scaleY = uiHeight / cameraHeight;

            // 計算渲染時應用的偏移量
            
            double offsetX = 0;
            double offsetY = 0;

            // After either branch, scaleX and scaleY both hold the single uniform scale, so scaleX
            // alone can be used for the inverse below.
            if (scaleX <= scaleY)
            {
                scaleY = scaleX;
                // 寬度填滿，垂直偏移（上下留白）
                double scaledHeight = cameraHeight * scaleY;
                offsetY = (uiHeight - scaledHeight) / 2;
            }
            else
            {
                scaleX = scaleY;
                // 高度填滿，水平偏移（左右留白）
                double scaledWidth = cameraWidth * scaleX;
                offsetX = (uiWidth - scaledWidth) / 2;
            }

            // 確保縮放比例有效
            if (scaleX == 0) return Rect.Empty; // 防止除零

            // 將ScanRect從渲染尺寸轉換到相機分辨率
            // 1. 先扣除偏移量（轉換到實際視頻內容區域）
            double adjustedX = rangeRect.X - offsetX;
            double adjustedY = rangeRect.Y - offsetY;

            // 2. 然後應用逆縮放比例（轉換到相機原始分辨率）
            double cameraRectX = adjustedX / scaleX;
            double cameraRectY = adjustedY / scaleX;
            // Width and height carry no offset, so they are only divided by the scale.
            double cameraRectWidth = rangeRect.Width / scaleX;
            double cameraRectHeight = rangeRect.Height / scaleX;

            return new Rect(cameraRectX, cameraRectY, cameraRectWidth, cameraRectHeight);
        }

    }
}
