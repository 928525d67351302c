/*
 * Hosts one or more remark view models in a single page. SetPageData must run before the page
 * loads: one model is shown directly under its own title, and several are shown as tabs. On load
 * every model's Init runs. On closing, if any model is confirmed, the unconfirmed ones are
 * confirmed too and the close is blocked on failure; otherwise every model is cancelled. GetViewBy
 * picks the view for each model type.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.ShoppingcartModule.Remark.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using PeltaLin.UIKit.Controls;
using PeltaLin.ShoppingcartModule.Remark;
using
System.Threading.Tasks;

namespace PeltaLin.ShoppingcartModule.Remark.Views
{
    /// <summary>
    /// RemarkEditorPage.xaml 的交互逻辑
    /// </summary>
    public partial class RemarkEditorPage
    {
        /// <summary>
        /// Kept so that OnLoaded and OnClosing act on the same models that SetPageData displayed;
        /// the sequence is enumerated several times, so it must be re-enumerable.
        /// </summary>
        private IEnumerable<RemarkViewModel> _remarkViewModels;
        internal void SetPageData(IEnumerable<RemarkViewModel> remarkViewModels)
        {
            _remarkViewModels = remarkViewModels;

            // A null or empty input leaves the page blank, and OnLoaded and OnClosing cope with
            // both cases.
            if (remarkViewModels == null || !remarkViewModels.Any())
                return;

            if (remarkViewModels.Count() == 1)
            {
                RemarkViewModel viewModel = remarkViewModels.First();
                this.Title = viewModel.Title;
                RootContainer.Children.Add(GetViewBy(viewModel));
            }
            else
            {
                this.Title = "备注".Localize();
                TabControl tabControl = new TabControl();
                // TryFindResource returns null when the key is missing, and the tab control then
                // keeps its default style.
                tabControl.Style = Application.Current.TryFindResource("Theme.TabControl.Style2") as Style;
                foreach (RemarkViewModel viewModel in remarkViewModels)
                {
                    tabControl.Items.Add(new TabItem
                    {
                        Header = viewModel.Title,
                        Width = 162,
                        Height = 36,
                        Content = GetViewBy(viewModel)
                    });
                }
                RootContainer.Children.Add(tabControl);
            }
        }

        public RemarkEditorPage()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            if (_remarkViewModels != null)
            {
                foreach (RemarkViewModel viewModel in _remarkViewModels)
                {
                    // Init runs only after the page is loaded, so the views built in SetPageData
                    // already exist.
                    viewModel.Init();
                }
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_remarkViewModels == null)
            {
                base.OnClosing(e);
                return;
            }
            string msg = null;
            // A single model reporting IsConfirmed makes the close count as a confirm of every
            // tab.
            if (_remarkViewModels.Any(o => o.IsConfirmed))
            {
                // Any stops at the first failing Confirm, so msg holds that failure's text and
                // later models are not tried; with tab A confirmed and tab B failing, B's message
                // is alerted and the page stays open.
                if (_remarkViewModels.Where(o => !o.IsConfirmed).Any(o => !o.Confirm(out msg)))
                {
                    // An empty message still blocks the close, only without an alert.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                        messageController.SetOwner(this);
                        messageController.Alert(msg);
                    }
                    e.Cancel = true;
                    return;
                }
            }
            else
            {
                // When no model is confirmed, each one is cancelled, their results are ignored,
                // and the close goes ahead.
                _remarkViewModels.ForEach(o => o.Cancel(out msg));
            }
            base.OnClosing(e);
        }

        private FrameworkElement GetViewBy(RemarkViewModel remarkViewModel)
        {
            if (remarkViewModel == null)
                throw new ArgumentNullException(nameof(remarkViewModel));

            if (remarkViewModel is AdditionalProductOrderRemarkViewModel)
            {
                return new AdditionalProductOrderRemarkEditorView { DataContext = remarkViewModel };
            }
            else if (remarkViewModel is OrderRemarkViewModel ||
                remarkViewModel is GiveReasonViewModel ||
                remarkViewModel is ChangePriceReasonViewModel)
            {
                return new OrderRemarkEditorView { DataContext = remarkViewModel };
            }
            else if (remarkViewModel is OrderItemRemarkViewModel)
            {
                return new OrderRemarkEditorView { DataContext = remarkViewModel };
            }

            // Any other view model type makes SetPageData throw here.
            throw new NotImplementedException();
        }
    }
}
