/*
 * Tracks overlapping loading operations by id and exposes one Loading flag that is set while any
 * registered id is pending. SetLoading records an id and starts a background task that ends that
 * id after its timeout, and SetLoadEnd removes an id and clears the flag once none remain. Both
 * change the shared dictionary and the flag under loadingSyncState.
 */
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
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.ProductModule;
using PosTouch.ViewModels.Auth;
using Enumerable = System.Linq.Enumerable;
using System.Windows.Media.Animation;

namespace PosTouch.ViewModels.ChineseFoodPage
{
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
                loadingTimeouts[id] = timeout;
                if (!Loading)
                {
                    Loading = true;
                    RaiseNotifyPropertyChanged("Loading");
                }
            }
            // Each call schedules its own end after timeout milliseconds, so an id that is never
            // ended by the caller still clears; if the caller already ended it, this later removal
            // finds no key.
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
                loadingTimeouts.Remove(id);
                // Loading drops only when the last pending id goes; e.g. with ids A and B pending,
                // ending A leaves a count of 1, so Loading stays true until B ends or times out.
                if (loadingTimeouts.Count == 0)
                {
                    Loading = false;
                    RaiseNotifyPropertyChanged("Loading");
                }
            }
        }
    }
}
