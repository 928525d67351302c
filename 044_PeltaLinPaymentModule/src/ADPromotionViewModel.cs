/*
 * Loads one advertisement in the background and exposes it to a view as an image URL, a link and a
 * visibility flag. The constructor rejects a null page model, wires the close and open commands,
 * then starts the fetch. ShowADPromotion turns true only once the fetch returns an image URL, and
 * the close command turns it off again. Opening the link checks that it is an absolute http or
 * https address before counting the click and passing it to Process.Start.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using Process = System.Diagnostics.Process;

namespace PeltaLin.PaymentModule
{
    public class ADPromotionViewModel : Bindable
    {
        private bool _showADPromotion;
        private string imageUrl;
        private PaymentPageViewModel _paymentPageViewModel;
        public ADPromotionViewModel(PaymentPageViewModel paymentPageViewModel)
        {
            if (paymentPageViewModel == null)
            {
                throw new ArgumentNullException("paymentPageViewModel");
            }

            this._paymentPageViewModel = paymentPageViewModel;
            this.CloseADPromotionCommand = new ActionCommand(this.CloseADPromotion);
            this.OpenADPromotionWebPageCommand = new ActionCommand(this.OpenADPromotionWebPage);
            this.GetADInfo();
        }

        public bool ShowADPromotion
        {
            get
            {
                return this._showADPromotion;
            }
            private set
            {
                this._showADPromotion = value;
                this.RaiseNotifyPropertyChanged("ShowADPromotion");
            }
        }
        
        public string ImageUrl 
        {
            get
            {
                return this.imageUrl;
            }
            set
            {
                this.imageUrl = value;
                this.RaiseNotifyPropertyChanged("ImageUrl");
            }
        }
        
        public string GotoUrl { get; set; }

        public ICommand OpenADPromotionWebPageCommand { get; private set; }

        public ICommand CloseADPromotionCommand { get; private set; }

        private void CloseADPromotion()
        {
            this.ShowADPromotion = false;
        }

        private void GetADInfo()
        {
            // The lookup runs on a thread-pool task so the constructor returns at once; when
            // adInfo is null or has no image URL, nothing is set and the promotion stays hidden.
            Task.Factory.StartNew(() => 
            { 
                ADInfo adInfo = InstanceFactory.Current.GetInstance<ISystemServices>().GetADInfo(10001);
                if(adInfo!=null&&!String.IsNullOrEmpty(adInfo.imgUrl))
                {
                    var imgUrl = adInfo.imgUrl;
                    if (!imgUrl.StartsWith("http://")&&!imgUrl.StartsWith("https://"))
                    {
                        imgUrl = "http://"+ adInfo.imgUrl;
                    }
                    ImageUrl = imgUrl;
                    GotoUrl = adInfo.imgSkipUrl;
                    ShowADPromotion = true;
                }
            });
        }

        private void OpenADPromotionWebPage()
        {
            try
            {
                if(string.IsNullOrEmpty(GotoUrl))
                {
                    return;
                }
                Uri gotoUri;
                // Relative addresses and any scheme other than http or https end the method
                // silently, so the counter below is reported only for links that are actually
                // opened.
                if (!Uri.TryCreate(this.GotoUrl, UriKind.Absolute, out gotoUri)
                    || (gotoUri.Scheme != Uri.UriSchemeHttp && gotoUri.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }
                DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ADPromotionManual, 1);
                Process.Start(gotoUri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // Failures from reporting or starting the process are logged and not rethrown, so
                // the command never throws into the UI.
                Logger.ErrorAsync(ex);
            }
        }
    }
}
