/*
 * Calls the tax authority's invoice service over HTTPS, authenticating with the client certificate
 * given to the constructor. ExecuteUploadRequest posts an InvoiceRequest as UTF-8 JSON to the sign
 * endpoint and parses the reply into an InvoiceResponse. ExecuteGetTaxAuthRequest fetches the
 * current tax categories and rates into a GetTaxAuthResponse. Both use the production base
 * address, and both return null without sending anything when no certificate is set.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PeltaLin.Infrastructure.Net.Http;
using PeltaLin.POSExternalDeviceServiceFramework.ElectronicPriceTagDevices;

namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    public class VSDCApiProxy
    {
        #region Constant

        // VSDC_STAGING_BASEURL: DEMO environment (The so-called sandbox environment)
        // VSDC_PRODUCT_BASEURL: PRODUTION environment
        private const string VSDC_STAGING_BASEURL = "https://vsdc.staging.vms.frcs.org.fj";
        private const string VSDC_PRODUCT_BASEURL = "https://vsdc.vms.frcs.org.fj";

        private const string SIGN_URL = "/api/Sign";
        private const string GET_TAX_URL = "/api/Status/GetTaxAuthorityParams";

        #endregion

        #region Variable
        private String VSDCAddress { set; get; }
        private X509Certificate2 myCert { set; get; }
        #endregion

        public VSDCApiProxy(X509Certificate2 cert)
        {
            // The certificate may be null. Both request methods check it before building a
            // request.
            myCert = cert;
        }

        // Invoice upload service
        public InvoiceResponse ExecuteUploadRequest(InvoiceRequest invoiceRequest)
        {
            if (myCert == null)
            {
                return null;
            }

            //发送请求
            HttpRequestSetting<InvoiceRequest> httpRequestSetting = new HttpRequestSetting<InvoiceRequest>(string.Format("{0}", VSDC_PRODUCT_BASEURL) + SIGN_URL, invoiceRequest, Encoding.UTF8)
            {
                ContentType = "application/json; charset=utf-8",
                Certificate = myCert,
                KeepAlive = false
            };

            // Any exception from the request or the parsing yields null, which is the same result
            // as a missing certificate.
            try
            {
                using (HttpCommonRequest httpCommonRequest = new HttpCommonRequest(httpRequestSetting))
                {
                    return httpCommonRequest.GetResultWithJson<InvoiceResponse>();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 发送请求获取当前的税收类别和税率集合
        /// </summary>
        /// <returns></returns>
        public GetTaxAuthResponse ExecuteGetTaxAuthRequest()
        {
            if (myCert == null)
            {
                return null;
            }

            // The request is built with a null body. Unlike the upload, this call has no try
            // block, so request and parsing errors reach the caller.
            HttpRequestSetting httpRequestSetting = new HttpRequestSetting(string.Format("{0}", VSDC_PRODUCT_BASEURL) + GET_TAX_URL, null, Encoding.UTF8)
            {
                ContentType = "application/json; charset=utf-8",
                Certificate = myCert
            };

            using (HttpCommonRequest httpCommonRequest = new HttpCommonRequest(httpRequestSetting))
            {
                return httpCommonRequest.GetResultWithJson<GetTaxAuthResponse>();
            }
        }
    }
}
