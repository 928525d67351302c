/*
 * Runs the camera for customer face search and keeps it off until something explicitly starts it.
 * When a CustomerSearchService is bound, the control passes itself to the service's InitCamera.
 * Clicking the picture takes a snapshot and hands it to the service's AiFaceSearch. The other
 * members start and show the camera, stop and hide it, or switch it to another device and
 * resolution.
 */
namespace PeltaLin.CustomerModule.CustomerSelector.Views
{
  using System.Drawing;
  using System.Windows;
  using System.Windows.Input;
  using PeltaLin.CameraControl;
  using PeltaLin.Core;
  using PeltaLin.UIKit.Controls;

  public class CustomerCameraControl : CameraControl
  {
    #region CustomerSearchServiceProperty

    public static readonly DependencyProperty CustomerSearchServiceProperty = DependencyProperty.Register(
        "CustomerSearchService",
        typeof(CustomerSearchService),
        typeof(CustomerCameraControl),
        new PropertyMetadata(OnCustomerSearchServiceChanged));

    private IMessageController messageController = InstanceFactory.Current.GetInstance<IMessageController>();

    public CustomerCameraControl()
    {
      // Auto start is turned off, so the camera runs only when StartCamera or InitCamera calls
      // Start.
      this.AllowAutoStart = false;
      this.MouseDown += this.OnCameraClick;
    }

    public CustomerSearchService CustomerSearchService
    {
      get => (CustomerSearchService)this.GetValue(CustomerSearchServiceProperty);
      set => this.SetValue(CustomerSearchServiceProperty, value);
    }

    private static void OnCustomerSearchServiceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as CustomerCameraControl;
      if (control != null)
      {
        // Only a non-null service is initialised; clearing the binding leaves the camera as it is.
        if (e.NewValue is CustomerSearchService service)
        {
          service.InitCamera(control);
        }
      }
    }

    #endregion CustomerSearchServiceProperty

    private void OnCameraClick(object sender, MouseButtonEventArgs e)
    {
      // The snapshot is disposed as soon as AiFaceSearch returns, so the search must finish using
      // the bitmap before then.
      using (Bitmap img = this.TakeSnapshotWithBitmap())
      {
        // Success shows nothing, and a failure with an empty message stays silent.
        if (!CustomerSearchService.AiFaceSearch(img, out string msg))
        {
          if (!string.IsNullOrEmpty(msg))
          {
            this.messageController.Alert(msg);
          }
        }
      }
    }

    /// <summary>
    /// 启动摄像头
    /// </summary>
    public void StartCamera()
    {
      this.Start();
      this.Visibility = Visibility.Visible;
    }

    internal void HideAndStopCamera()
    {
      this.Stop();
      // Hidden keeps the control's layout space, unlike Collapsed, so the surrounding layout does
      // not shift.
      this.Visibility = Visibility.Hidden;
    }

    internal void InitCamera(string cameraName, System.Drawing.Size? resolution)
    {
      // A null or empty name leaves the current device running untouched. Otherwise the camera is
      // stopped before the device changes and restarted afterwards. A null resolution keeps the
      // current one.
      if (!string.IsNullOrEmpty(cameraName))
      {
        this.Stop();
        this.DeviceName = cameraName;
        if (resolution != null)
        {
          this.Resolution = resolution.Value;
        }
        this.Start();
      }

    }
  }
}
