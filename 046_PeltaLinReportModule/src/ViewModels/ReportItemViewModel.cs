/*
 * Backs one report entry on a report menu: the title, remark and icon properties notify bound
 * views, while the stored relative path and the optional cashier check are kept for later actions.
 * OpenForUrl has the system services turn that path into a full manage-site URL without opening a
 * browser, then shows it in a modal web view. Requests from that page come back through
 * WebPageInfo_RequestReceived, which turns three named print requests into ticket print tasks and
 * reports the outcome to the page. CashierAuthentication raises a cashier-manager request event
 * and returns its result; entries with no verify object pass without one.
 */
using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Events;

namespace PeltaLin.ReportModule.ViewModels
{
    public class ReportItemViewModel : Bindable
    {
        private string title;
        private string remark;
        private string iconSource;
        private CashierAuthVerify cashierAuthKey;
        /// <summary>
        /// Set only by the constructor and read only by OpenForUrl; unlike the other fields it has
        /// no notifying property.
        /// </summary>
        private String Url;

        /// <summary>
        /// Values go through the property setters, so change notifications fire during
        /// construction. Leaving cashierAuthVerify null makes the parameterless-key
        /// CashierAuthentication return true without raising any event.
        /// </summary>
        public ReportItemViewModel(string title, string remark, String url, string iconSource, CashierAuthVerify cashierAuthVerify= null)
        {
            this.Title = title;
            this.Remark = remark;
            this.Url = url;
            this.IconSource = iconSource;
            this.CashierAuthVerify = cashierAuthVerify;
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaiseNotifyPropertyChanged("Title");
            }
        }

        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                RaiseNotifyPropertyChanged("Remark");
            }
        }

        public string IconSource {
            get { return iconSource; }
            set
            {
                iconSource = value;
                RaiseNotifyPropertyChanged("IconSource");
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification.
        /// </summary>
        public CashierAuthVerify CashierAuthVerify
        {
            get { return cashierAuthKey; }
            set { cashierAuthKey = value; }
        }

        internal void OpenForUrl()
        {
            string strUrl;
            string errorMessage;

            // The relative Url is passed in and the resolved address comes back through strUrl;
            // errorMessage is not read here.
            var manageSiteBaseUrl = PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.Domain.Services.ISystemServices>()
                .GotoManageSiteWithoutOpenBrowser(out errorMessage, out strUrl, Url);
            // When the service reports failure the method returns and no window is shown.
            if (!manageSiteBaseUrl)
            {
                return;
            }

            // A successful call that still yields a null or empty address also stops here.
            if (string.IsNullOrEmpty(strUrl))
            {
                return;
            }

            // The owner handle is what CenterParent positions against; Width and Height are set
            // even though the window starts maximized.
            var settingInfo = new UIKit.Controls.BrowserWindowSettings
            {
                Width = 1024,
                Height = 768,
                WindowStartupLocation = UIKit.Controls.PeltaLinWindowStartupLocation.CenterParent,
                WindowState = System.Windows.WindowState.Maximized,
                OwnerHandle = MenuRegisterManager.GetOwnerHandle()
            };
            var tmp = new UIKit.Controls.WebPageInfo(strUrl, settingInfo);
            // The handler is attached before the window is built, so the page's requests reach
            // this view model.
            tmp.RequestReceived += WebPageInfo_RequestReceived;
            var ths = new UIKit.Controls.WebViewWindow(tmp);
            // Blocks until the user closes the web view.
            ths.ShowDialog();
        }

        /// <summary>
        /// Only three FunctionName values are handled; any other request gets no callback and
        /// Handled is left unchanged.
        /// </summary>
        private void WebPageInfo_RequestReceived(UIKit.Controls.WebRequestReceivedArgs args)
        {
            var isSuccess = false;
            if (args.FunctionName == "ProductSaleStatisticsReportPrint")
            {
                try
                {
                    // The first argument is JSON text; a missing argument or bad JSON throws
                    // inside the try and ends as a logged error and a "False" callback.
                    var printInfo =
                        Newtonsoft.Json.JsonConvert
                            .DeserializeObject<PosTouch.Printer.PrintDataReader.Ticket.ProductStatisticsPrintModel>(
                                args.Arguments[0]);
                    var reader =
                        new PosTouch.Printer.PrintDataReader.Ticket.ProductStatisticsTicketDataReader(printInfo.printSet);
                    PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintServiceFactory.Create().AddPrintTask(
                        POSExternalDeviceServiceFramework.Printer.PrintAction.Ticket, printInfo, reader);
                    isSuccess = true;
                }
                catch (Exception e)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger()
                        .ErrorAsync(("执行ProductSaleStatisticsReportPrint的回调异常。").Localize(), e);
                }
                finally
                {
                    // Runs on success and failure alike, so the page always receives "True" or
                    // "False" from bool.ToString().
                    args.DoSuccessCallback(isSuccess.ToString());
                }

                // Set after the callback whether or not printing was queued.
                args.Handled = true;
            }
            else if (args.FunctionName == "BusinessPeriodSaleStatisticsPrint")
            {
                try
                {
                    // Uses the same model type as the product sales print, but this reader
                    // receives the whole model.
                    var printInfo =
                        Newtonsoft.Json.JsonConvert
                            .DeserializeObject<PosTouch.Printer.PrintDataReader.Ticket.ProductStatisticsPrintModel>(
                                args.Arguments[0]);
                    var reader =
                        new PeltaLin.ReportModule.Print.BusinessPeriodSaleStatisticsTicketDataReader(printInfo);
                    PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintServiceFactory.Create().AddPrintTask(
                        POSExternalDeviceServiceFramework.Printer.PrintAction.Ticket, printInfo, reader);
                    isSuccess = true;
                }
                catch (Exception e)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger()
                        .ErrorAsync(("执行BusinessPeriodSaleStatisticsPrint的回调异常。").Localize(), e);
                }
                finally
                {
                    args.DoSuccessCallback(isSuccess.ToString());
                }

                args.Handled = true;
            }
            else if (args.FunctionName == "PromotionGroupStatisticsReportPrint")
            {
                try
                {
                    // Deserializes only the inner print data and wraps it in the print model when
                    // queuing; the reader needs no constructor arguments.
                    var printInfo =
                        Newtonsoft.Json.JsonConvert
                            .DeserializeObject< Print.PromotionGroupStatisticsPrintModel.PromotionGroupPrintData>(
                                args.Arguments[0]);
                    var reader = new Print.BusinessPromotionGroupStatisticsTicketDataReader();
                    PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintServiceFactory.Create().AddPrintTask(
                        POSExternalDeviceServiceFramework.Printer.PrintAction.Ticket, new Print.PromotionGroupStatisticsPrintModel(printInfo), reader);
                    isSuccess = true;
                }
                catch (Exception e)
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger()
                        .ErrorAsync(("执行PromotionGroupStatisticsReportPrint的回调异常。").Localize(), e);
                }
                finally
                {
                    args.DoSuccessCallback(isSuccess.ToString());
                }

                args.Handled = true;
            }
        }

        /// <summary>
        /// The item's own verify object is used; with none stored, access is granted.
        /// </summary>
        internal bool CashierAuthentication(bool enableChangeCashier)
        {
            if (CashierAuthVerify == null)
            {
                return true;
            }
            else
            {
                return CashierAuthentication(enableChangeCashier, CashierAuthVerify);
            }
           
        }

        /// <summary>
        /// Accepts any verify object, not just the stored one. The result is whatever IsSuccessed
        /// holds once RaiseEvent returns, so a handler must set it during the raise; with no
        /// handler setting it, the default false is returned.
        /// </summary>
        internal bool CashierAuthentication(bool enableChangeCashier,CashierAuthVerify cashierAuthKey)
        {
            RequestCashierManagerEventArgs requestCashierManagerEventArgs = new RequestCashierManagerEventArgs()
            {
                CashierAuthVerify = cashierAuthKey,
                EnableUseCashierManagerAuth = enableChangeCashier
            };

            new RequestCashierManagerEvent().RaiseEvent(requestCashierManagerEventArgs);

            return requestCashierManagerEventArgs.IsSuccessed;
        }
    }
}
