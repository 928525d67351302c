using log4net;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using PeltaLin.Core.Platform;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.UIKit;
using PosTouch;
using PosTouch.Views;
using PosTouch.Views.Pages;
using PosTouch.ViewModels;
using System.IO.Pipes;
using System.IO.Ports;
using System.Linq.Expressions;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public partial class ChineseFoodSpaceManageViewModel : BaseWinFormViewModel<ChineseFoodSpaceManageViewModel>, PeltaLin.MsgFramework.Core.Interfaces.IMessageHandler, IDisplayRefresh
    {
    }
}
