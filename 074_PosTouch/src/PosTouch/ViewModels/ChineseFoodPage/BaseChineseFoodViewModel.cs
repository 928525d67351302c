using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ExceptionHandling;
using PeltaLin.Application.AdvertisementMultimedia;
using PeltaLin.Application.Uis.Messaging;
using PeltaLin.Common;
using PeltaLin.Common.Constants.Barcode;
using PeltaLin.Common.Constants.UI.ShoppingCar;
using PeltaLin.Common.Constants.UIShoppingCart;
using PeltaLin.Common.Manages;
using PeltaLin.Common.Manages.Resources;
using PeltaLin.Common.Objects;
using PeltaLin.Common.QrCodeStringMatchService;
using PeltaLin.Common.SpeechQueue;
using PeltaLin.Common.TimeServices;
using PeltaLin.Core;
using PeltaLin.Core.Api.ProductQuery;
using PeltaLin.Core.Constant;
using PeltaLin.Core.Constants;
using PeltaLin.Core.PlatformCore;
using PeltaLin.Core.ProductCalc;
using PeltaLin.Core.ProductPrint;
using PeltaLin.Core.SOAP.WTaskService;
using PeltaLin.Core.SOAP.WTaskService.Model;
using PeltaLin.Core.SuanniuDevicesCore.WSProtocol;
using PeltaLin.Core.SuanniuDevicesCore.WSProtocol.Beans;
using PeltaLin.Core.SuanniuDevicesCore.WSProtocol.Processor;
using PeltaLin.Core.Task;
using PeltaLin.Core.TaskPool;
using PeltaLin.Core.Validation;
using PeltaLin.Core.Web;
using PeltaLin.Domain;
using PeltaLin.Domain.Caches;
using PeltaLin.Domain.Factories;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.KitchenPagers;
using PeltaLin.Domain.Objects.OrderPrinter;
using PeltaLin.Domain.Objects.Product;
using PeltaLin.Domain.Objects.ProductPackage;
using PeltaLin.Domain.Objects.SecurityKey;
using PeltaLin.Domain.Objects.Span;
using PeltaLin.Domain.Objects.WorkflowEngine;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Structures;
using PeltaLin.Domain.Structures.Batch;
using PeltaLin.Domain.Structures.Ticket;
using PeltaLin.Domain.Utils.Service;
using PeltaLin.Infrastructure;
using PeltaLin.Network.Base;
using PeltaLin.Network.HttpWebApi;
using PeltaLin.Network.HttpWebApi.Requests;
using PeltaLin.Persistence.Models;
using PeltaLin.Persistence.Security;
using PeltaLin.ProductModule;
using PosTouch.Common;
using PosTouch.Contexts;
using PosTouch.ProductModule;
using PosTouch.ProductModule.Structures;
using PosTouch.ProductModule.UI;
using PosTouch.ServiceModels.Connection;
using PosTouch.UserControls;
using PosTouch.Utils;
using PosTouch.ViewModels.Auth;
using PosTouch.Views.Product;
using Enumerable = System.Linq.Enumerable;
using System.Windows.Media.Animation;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// Loading stays true while at least one id is pending. Every id ends on an explicit call or on
    /// its own timeout, whichever comes first.
    /// </summary>
    public class BaseChineseFoodViewModel : Bindable
    {
        public bool Loading { get; set; }
        private Dictionary<Guid, int> loadingTimeouts = new Dictionary<Guid, int>(0);
        public object loadingSyncState = new object();

        /// <summary>
        /// 防止队列展示返回一直加载
        /// </summary>
        public void SetLoading(Guid id, int timeout)
        {
            lock (loadingSyncState)
            {
                // Registering the same id again only overwrites its entry. The earlier timeout
                // task still runs and will end that id early.
                loadingTimeouts[id] = timeout;
                // The change is raised only on the move from idle to loading, so overlapping
                // requests do not send repeated notifications.
                if (!Loading)
                {
                    Loading = true;
                    RaiseNotifyPropertyChanged("Loading");
                }
            }
            // The timeout is in milliseconds and blocks a pool thread for that long. It guarantees
            // that Loading clears even if the caller never ends the load.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(timeout);
                SetLoadEnd(id, true);
            });
        }

        public void SetLoadEnd(Guid id, bool isTimeout = false)
        {
            lock (loadingSyncState)
            {
                // Removing an id that is already gone does nothing, so ending a load twice, once
                // by the caller and once by the timeout, causes no harm.
                loadingTimeouts.Remove(id);
                // Loading becomes false only after the last pending id is removed.
                if (loadingTimeouts.Count == 0)
                {
                    Loading = false;
                    RaiseNotifyPropertyChanged("Loading");
                }
            }
        }
    }
}
