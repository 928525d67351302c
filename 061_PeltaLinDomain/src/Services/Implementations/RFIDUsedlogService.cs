/*
 * Checks and records RFID tag use at doors. Use, CheckUsedLogs and Rebind send tags as JSON to
 * internal endpoints on the store host named by the StoreHostIp setting, signed by
 * InternalHostApiSignature, and report failures through msg. CheckUsed works locally: the
 * IsEPCMoreCheck setting picks how a tag is resolved. It can decode a product number from the EPC,
 * check a configured special-EPC list, use the stored tag-to-product binding, or try the special
 * list and then the binding. The EPC and binding paths end in BuildLog, which writes an
 * access-control log entry and sets the warning flag.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.RFID;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class RFIDUsedlogService : IRFIDUsedlogService, IBaseServices
    {
        /// <summary>
        /// Result handed back by CheckUsed. Product fields stay null when no product was found, and
        /// isWarnning carries the check's verdict.
        /// </summary>
        public class CheckUseLog
        {
            public string goodsName { get; set; }
            public string barcode { get; set; }
            public string productCode { get; set; }

            public bool isWarnning { get; set; }
        }
        /// <summary>
        /// Returns true only when the response status is Success; otherwise msg takes the
        /// response's message.
        /// </summary>
        public bool Use(IEnumerable<RFIDUsedlog> usedlogs, out string msg)
        {
            msg = string.Empty;
            string host = GetHost();
            Delegate interruptFun = null;
            var apiService = ObjectsContainer.GetObject<IStoreApiServices>();
            var ret = apiService.DoRequest<ApiResult>(host, @"/internalhostapi/RFID/Use", usedlogs.ToJson()
                         , 1000, ref interruptFun, 5120, 4, false, new InternalHostApiSignature());
            if (ret.Status != ResponseStatus.Success)
            {
                msg = ret.GetMessage();
                return false;
            }

            return true;
        }

        private string GetHost()
        {
            ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            var posSvcAddress = systemSettingRepository.GetValue(SystemSettingKey.StoreHostIp, "");
            var host = string.IsNullOrEmpty(posSvcAddress) ? "http://localhost" : "http://" + posSvcAddress;
            return host;
        }

        /// <summary>
        /// On success usedlogs is the response's Result; on failure it is null and msg holds the
        /// response message.
        /// </summary>
        public bool CheckUsedLogs(IEnumerable<string> rfids, out IEnumerable<RFIDUsedlog> usedlogs, out string msg)
        {
            string host = GetHost();
            Delegate interruptFun = null;
            var apiService = ObjectsContainer.GetObject<IStoreApiServices>();
            var ret = apiService.DoRequest<ApiResult<IEnumerable<RFIDUsedlog>>>(host, @"/internalhostapi/RFID/checkuseditems", rfids.ToJson()
                         , 30000, ref interruptFun, 5120, 2, false, new InternalHostApiSignature());
            if (ret.Status != ResponseStatus.Success)
            {
                usedlogs = null;
                msg = ret.GetMessage();
                return false;
            }
            usedlogs = ret.Result;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// The IsEPCMoreCheck setting, default "0", selects the strategy. "0" decodes the EPC, "2"
        /// checks the special-EPC list, "3" checks the list and then the binding, and any other
        /// value, such as "1", uses the binding only.
        /// </summary>
        public bool CheckUsed(string epcString, string door, out string msg, out CheckUseLog log)
        {
            ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            string isMoreCheck = systemSettingRepository.GetValue(SystemSettingKey.IsEPCMoreCheck, "0");
            switch (isMoreCheck)
            {
                case "0":
                    return CheckUseFormEPC(epcString, door, out msg, out log);
                case "2":
                    return CheckUseFormSpecialEpc(epcString, door, out msg, out log);
                case "3":
                    var bret = CheckUseFormSpecialEpc(epcString, door, out msg, out log);
                    // In mode "3" a special EPC ends the check with its warning. Otherwise the
                    // special-list result is discarded and msg and log are replaced by the binding
                    // check.
                    if ((log != null && log.isWarnning) == true)
                        return bret;
                    return CheckUseFormRFIDBinding(epcString, door, out msg, out log);
                default:
                    {
                        return CheckUseFormRFIDBinding(epcString, door, out msg, out log);
                    }
            }
        }

        /// <summary>
        /// Succeeds for any non-empty EPC and neither looks up a product nor saves a log. The
        /// warning flag is set only when the EPC exactly equals one entry of the comma-separated
        /// SpecialEPCs setting. Entries are not trimmed, so a space after a comma becomes part of
        /// the entry.
        /// </summary>
        private bool CheckUseFormSpecialEpc(string epcString, string door, out string msg, out CheckUseLog log)
        {
            if (string.IsNullOrEmpty(epcString))
            {
                msg = "请提供正确的RFID！";
                log = null;
                return false;
            }

            ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();

            var specialEPCs = systemSettingRepository.GetValue(SystemSettingKey.SpecialEPCs, "");
            var epcs = specialEPCs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            msg = string.Empty;
            log = new CheckUseLog() { isWarnning = epcs.Contains(epcString) };
            return true;
        }

        /// <summary>
        /// Only EPCs longer than six characters whose last character is a or A are accepted. The
        /// last six characters are dropped and the rest is the product number.
        /// </summary>
        private bool CheckUseFormEPC(string epcString, string door, out string msg, out CheckUseLog log)
        {
            if (string.IsNullOrEmpty(epcString) || epcString.Length <= 6)
            {
                msg = "请提供正确的RFID！";
                log = null;
                return false;
            }

            char lastChar = epcString.LastOrDefault();
            //芯片标识
            if (lastChar != 'a' && lastChar != 'A')
            {
                msg = "无效EPC！";
                log = null;
                return false;
            }

            //产品编号
            string productNo = epcString.Substring(0, epcString.Length - 6);

            System.Numerics.BigInteger bi;
            // The product number is read as hexadecimal, and if parsing fails the raw text is used
            // as the barcode. A leading digit from 8 to F reads as negative, so FF gives -1 while
            // 0FF gives 255. A value beyond decimal's range makes the cast throw
            // OverflowException.
            if (System.Numerics.BigInteger.TryParse(productNo, System.Globalization.NumberStyles.AllowHexSpecifier, null, out bi))
            {
                productNo = BaseConverter.ToString((decimal)bi, keysEnum.Bas10);
            }
            //获取条码
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            var skus = productRepository.GetProductByBarcode(productNo, false, false);
            // Only the first product matching the barcode is used. With no match the uId passed on
            // is null and BuildLog records product 0.
            var sku = skus.FirstOrDefault();
            msg = string.Empty;
            log = BuildLog(epcString, door, sku?.uId, sku, null);
            // BuildLog always returns an object, so reaching here means success.
            return log != null;
        }

        /// <summary>
        /// Resolves the tag through its stored binding. A missing binding fails with a message,
        /// while a binding whose product is not found still succeeds with empty product fields.
        /// </summary>
        private bool CheckUseFormRFIDBinding(string epcString, string door, out string msg, out CheckUseLog log)
        {
            if (string.IsNullOrEmpty(epcString))
            {
                msg = "请提供正确的RFID！";
                log = null;
                return false;
            }

            var uhfRFIDBindingRepository = InstanceFactory.Current.GetInstance<IUhfRFIDBindingRepository>();
            var uhfRFIDProductBinding = uhfRFIDBindingRepository.GetUhfRFIDEpcBinding(epcString);
            if (uhfRFIDProductBinding == null)
            {
                msg = "未找到商品绑定关系！";
                log = null;
                return false;
            }
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            var productUid = uhfRFIDProductBinding.productUid;
            var sku = productRepository.GetProductByUId(productUid);
            msg = string.Empty;
            log = BuildLog(epcString, door, productUid, sku, uhfRFIDProductBinding);
            return log != null;
        }

        /// <summary>
        /// A binding whose rfidCardStatus is 100 returns a non-warning result at once and writes no
        /// log. Otherwise the tag's used logs are queried, and the tag is flagged as a warning only
        /// when none exist. An RFIDACLLog with local time, door and product id (0 when absent) is
        /// saved before returning.
        /// </summary>
        private CheckUseLog BuildLog(string rfid, string door, long? productUid, Product product, UhfRFIDProductBinding uhfRFIDProductBinding)
        {

            if (uhfRFIDProductBinding != null && uhfRFIDProductBinding.rfidCardStatus == 100)
            {
                if (product != null)
                {
                    return new CheckUseLog()
                    {
                        isWarnning = false,
                        goodsName = product.name,
                        barcode = product.fullBarcode,
                        productCode = product.attribute4
                    };
                }
                return new CheckUseLog()
                {
                    isWarnning = false,
                };
            }

            var rfidUsedlogRepository = InstanceFactory.Current.GetInstance<IRFIDUsedlogRepository>();
            var logs = rfidUsedlogRepository.GetUsedlogs(new string[] { rfid });
            bool isWarnning = true;

            if (logs.Any())
            {
                isWarnning = false;
            }

            var aclLog = new RFIDACLLog()
            {
                CreatedTime = DateTime.Now,
                IsWarnning = isWarnning,
                ProductUId = productUid ?? 0,
                RFID = rfid,
                Door = door
            };
            var aclLogs = new RFIDACLLog[] { aclLog };
            string msg;
            // The save message is not inspected, and the result is returned regardless of it.
            rfidUsedlogRepository.SaveACLLog(aclLogs, out msg);
            if (product != null)
            {
                return new CheckUseLog()
                {
                    isWarnning = isWarnning,
                    goodsName = product.name,
                    barcode = product.fullBarcode,
                    productCode = product.attribute4
                };
            }
            return new CheckUseLog()
            {
                isWarnning = isWarnning,
            };
        }

        /// <summary>
        /// Same host and signing as Use, sent to the rebind endpoint; true only on a Success
        /// status, else msg holds the response message.
        /// </summary>
        public bool Rebind(IEnumerable<string> rfids, out string msg)
        {
            msg = "";
            string host = GetHost();
            Delegate interruptFun = null;
            var apiService = ObjectsContainer.GetObject<IStoreApiServices>();
            var ret = apiService.DoRequest<ApiResult>(host, @"/internalhostapi/RFID/Rebind", rfids.ToJson()
                         , 30000, ref interruptFun, 5120, 2, false, new InternalHostApiSignature());
            if (ret.Status != ResponseStatus.Success)
            {
                msg = ret.GetMessage();
                return false;
            }

            return true;
        }
    }
}
