/*
 * Provides member tag features: a cached check on whether any tag exists, and local tag lookups
 * through one shared DAL service instance. It also makes a web API call that pastes tags onto
 * members and joins tag names into one display string. The existence flag is kept in a static
 * field after its first read until the property is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using System.Dynamic;
using System.Runtime.Serialization.Json;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    internal class CustomerTagManager
    {
        static PosTouch.DAL.CustomerTagService _customerTagService = new PosTouch.DAL.CustomerTagService();
        /// <summary>
        /// Null means the flag has not been loaded yet, while true or false is the cached answer.
        /// </summary>
        static bool? _isExistsCustomerTag = null;
        public static bool IsExistsCustomerTag
        {
            get
            {
                if (_isExistsCustomerTag == null)
                {
                    _isExistsCustomerTag = _customerTagService.IsExistsCustomerTag();
                }
                return _isExistsCustomerTag.Value;
            }
            set
            {
                // The assigned value is ignored, because any assignment only clears the cache so
                // that the next read queries the service again.
                _isExistsCustomerTag = null;
            }
        }

        public static List<CustomerTag> GetAllCustomerTags()
        {
            return _customerTagService.GetAllCustomerTags();
        }
        /// <summary>
        /// 会员贴标签
        /// </summary>
        /// <param name="pasteCustomerTagsModel"></param>
        /// <returns></returns>
        public static bool PasteTags(PasteCustomerTagsModel pasteCustomerTagsModel, out string msg)
        {
            string url = APIHelper.GetApiUrl("peltalin-api2/pos/v1/customer/pasteTags");
            string json = JsonHelper.ToJson(pasteCustomerTagsModel);
            string response = WebHelper.RequestUrl(url, json, 30000, null);
            NewJsonResult result = JsonHelper.ToObject<NewJsonResult>(response);
            // A success status yields a fixed message, and any other status returns false with the
            // message taken from the parsed result.
            if (result.Status == Status.success)
            {
                msg = "贴标签成功！";
                return true;
            }
            else
            {
                msg = result.GetMsg();
                return false;
            }
        }
        public static List<CustomerTag> GetCustomerTagByMapping(List<CustomerTagMapping> customerTagMappings)
        {
            List<CustomerTag> customerTags = new List<CustomerTag>();
            if (customerTagMappings == null || customerTagMappings.Count == 0)
            {
                return customerTags;
            }
            CustomerTag customerTag = null;
            foreach (CustomerTagMapping item in customerTagMappings)
            {
                // One service lookup runs per mapping. Mappings whose tag is not found are
                // skipped, and two mappings with the same tag uid add that tag twice.
                customerTag = _customerTagService.GetCustomerTagByUid(item.customerTagUid);
                if (customerTag!=null)
                {
                    customerTags.Add(customerTag);
                }
            }
            return customerTags;

        }
        /// <summary>
        /// 将List<CustomerTag>重新组合成字符串
        /// </summary>
        /// <param name="customerTags"></param>
        /// <returns></returns>
        public static string ConvertCustomerTagsToString(List<CustomerTag> customerTags)
        {
            if (customerTags == null || customerTags.Count == 0)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            foreach (CustomerTag item in customerTags)
            {
                sb.Append(item.Name);
                sb.Append("、");
            }
            // Drops the trailing one-character separator, so names A and B first build "A、B、" and
            // end as "A、B".
            sb.Length -= 1;
            return sb.ToString();
        }
    }
  
}
