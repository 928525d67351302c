/*
 * Cashier sign-in request, extending the account sign-in model with job number, cashier password,
 * client edition and a login time stamp. Newtonsoft includes non-public members marked with
 * JsonProperty, so the private properties are still sent. LoginDatetime is fixed when the object
 * is created, and the base Password is left unset here.
 */
using Newtonsoft.Json;
using System;

namespace PeltaLin.WinClient
{
    internal class CashierQuickSignInRequest: UserSignInRequestModel
    {
        public CashierQuickSignInRequest() {
            DisableReplaceAccount = true;
        }

        public CashierQuickSignInRequest(string account, string cashierNumer, string cashierPassword, int terminalType, string deviceUid) :
            this()
        {
            Account = account;
            CashierJobNumber = cashierNumer;
            CashierPassword = cashierPassword;
            TerminalType = terminalType;
            ClientDeviceUid = deviceUid;
            Edition = ClientEnvironment.Current.ApplicationFullVersion;
        }

        [JsonProperty("edition")]
        public string Edition { get; set; }

        [JsonProperty("loginDatetime")]
        private string LoginDatetime
        {
            get;
            set;
        } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        [JsonProperty("cashierJobNumber")]
        private string CashierJobNumber { get; set;}

        [JsonProperty("cashierPassword")]
        private string CashierPassword { get; set;}    
    }
}
