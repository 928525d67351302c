/*
 * Shows a live camera view with an adjustable AI scan box, loads the box from system settings and
 * writes it back on save. The constructor links the window to its view model so that the close
 * command can reach it, stores the scan model and then calls InitCamera. InitCamera reads the
 * stored box and the camera resolution, starts the camera with the model's device name and places
 * the box. Save_Click reads the box in camera coordinates, checks it against the resolution and
 * stores it through SaveAISetting, which InitCamera also uses.
 */
using System;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.SystemModule.AIScanRang.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Media;
using MessageBox = PeltaLin.UIKit.Controls.MessageBox;
using MessageBoxButton = PeltaLin.UIKit.Controls.MessageBoxButton;

namespace PeltaLin.SystemModule.AIScanRang.Views
{
    /// <summary>
    ///     设置AI区域弹出窗体   AI区域识别
    /// </summary>
    public partial class SettingAiScanRangWindow : WindowEx
    {
        public SettingAiScanRangWindow(SettingAiScanRangViewModel viewModel, AIScanModel aiScanModel)
        {
            InitializeComponent();
            // Until this assignment the view model's CloseCommand cannot close anything.
            viewModel.settingAiScanRangWindow = this;
            DataContext = viewModel;
            // Must be set before InitCamera, which reads the device name from this model.
            AIScanModel = aiScanModel;
            InitCamera();
        }

        public AIScanModel AIScanModel { get; set; }


        private void InitCamera()
        {
            var systemSettingService = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //获取数据库中的配置
            var x = Convert.ToDouble(systemSettingService.GetValue(SystemSettingKey.SCAN_AIRANGEX, "20"));
            var y = Convert.ToDouble(systemSettingService.GetValue(SystemSettingKey.SCAN_AIRANGEY, "20"));
            var width = Convert.ToDouble(systemSettingService.GetValue(SystemSettingKey.SCAN_AIRANGEWIDTH, "200"));
            var height = Convert.ToDouble(systemSettingService.GetValue(SystemSettingKey.SCAN_AIRANGEHEIGHT, "200"));
            var _message = ObjectsContainer.GetObject<IMessageController>();
            var resolution = systemSettingService.GetValue(SystemSettingKey.ProductCameraResolution, "");

            // The resolution is parsed by System.Drawing.SizeConverter as a width and height pair;
            // if it is missing the method returns early, so the camera is not started here and no
            // box is placed.
            if (!string.IsNullOrWhiteSpace(resolution))
            {
                //设置摄像头分辨率
                camera.Resolution =
                    (System.Drawing.Size) new System.Drawing.SizeConverter().ConvertFromString(resolution);
                // A stored corner of exactly 20,20 equals the fallback defaults and is treated as
                // unset, so it is replaced by a box inset 40 horizontally and 30 vertically; for
                // example, 1920x1080 gives 40,30 with size 1840x1020, and this is saved at once.
                if (x == 20 && y == 20 && camera.Resolution.Width > 0)
                {
                    x = 40;
                    y = 30;
                    width = camera.Resolution.Width - x*2;
                    height = camera.Resolution.Height - y*2;
                    SaveAISetting(x, y, width, height);
                }
            }
            else
            {
                _message.Alert(LocalizeExtensions.Localize("请先保存摄像头分辨率！", "PeltaLin.SystemModule"),
                    LocalizeExtensions.Localize("提示", "PeltaLin.SystemModule"));
                return;
            }

            //设置摄像头
            if (AIScanModel != null && !string.IsNullOrWhiteSpace(AIScanModel.DeviceName))
            {
               camera.DeviceName= AIScanModel.DeviceName;
            }
            else
            {
                _message.Alert(LocalizeExtensions.Localize("请先保存摄像头！", "PeltaLin.SystemModule"),
                    LocalizeExtensions.Localize("提示", "PeltaLin.SystemModule"));
                return;
            }
            // The camera is restarted only after the resolution and device name are assigned, and
            // the box is bound after the start.
            camera.Stop();
            camera.Start();
            //绑定范围
            camera.AiScanRangBoxRect = new Rect(x, y, width, height);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The box is read in camera coordinates, the same space used for the bounds check
                // against Resolution and for the stored settings.
                var rect = camera.GetAiScanRangBoxRectInCamera();
                if (rect != Rect.Empty && camera != null)
                {
                    if (rect.X < 0 || rect.Y < 0 || rect.Right > camera.Resolution.Width ||
                        rect.Bottom > camera.Resolution.Height)
                    {
                        MessageBox.Show(Window.GetWindow(this),
                            LocalizeExtensions.Localize("超出区域设置范围，请设置在视频范围内！", "PeltaLin.SystemModule"),
                            LocalizeExtensions.Localize("设置区域失败", "PeltaLin.SystemModule"), MessageBoxButton.OK);
                        return;
                    }
                    // A box with zero width or height passes the bounds check but is not saved,
                    // and the window stays open with no message.
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        SaveAISetting(rect.X, rect.Y, rect.Width, rect.Height);

                        MessageBox.Show(Window.GetWindow(this),
                            LocalizeExtensions.Localize("区域设置成功！", "PeltaLin.SystemModule"),
                            LocalizeExtensions.Localize("系统消息", "PeltaLin.SystemModule"), MessageBoxButton.OK);
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while writing the settings, is only logged; the user
                // gets no message and the window stays open.
                LoggerFactory.GetLogger().ErrorAsync("保存AI识别区域出错", ex);
            }
        }

        /// <summary>
        /// 保存Ai设置
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void SaveAISetting(double x, double y, double width, double height)
        {
            var systemSettingRepository= ObjectsContainer.GetObject<ISystemSettingRepository>();
            systemSettingRepository.Set(SystemSettingKey.SCAN_AIRANGEX, x.ToString());
            systemSettingRepository.Set(SystemSettingKey.SCAN_AIRANGEY, y.ToString());
            systemSettingRepository.Set(SystemSettingKey.SCAN_AIRANGEWIDTH, width.ToString());
            systemSettingRepository.Set(SystemSettingKey.SCAN_AIRANGEHEIGHT, height.ToString());
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
