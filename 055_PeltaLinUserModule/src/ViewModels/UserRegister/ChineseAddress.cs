/*
 * Splits a free-text Chinese address into administrative levels and rebuilds a display string from
 * them. Parse cuts the text at the first "省", or at "市" when a listed municipality name comes
 * before it, then at the next "市". It classifies the leading part against three fixed name lists
 * and falls back to treating it as a province. ToAddressString reads the flags Parse set and
 * appends the matching suffixes before the detail text. The setters are private, so within this
 * code only Parse fills an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.UserModule.ViewModels.UserRegister
{
    #region 数据类
    class ChineseAddress
    {
        /// <summary>
        /// Set both for a "海外" region and for a leading "中国" prefix. In either case ToAddressString
        /// starts the result with countryName.
        /// </summary>
        public bool IsOversea { get; private set; }
        public string countryName { get; private set; }
        public bool IsProvince { get; private set; }
        public string Province { get; private set; }
        public bool IsMunicipality { get; private set; }
        public string Municipality { get; private set; }
        public bool IsAutonomousDistrict { get; private set; }
        public string AutonomousDistrict { get; private set; }
        public bool IsSpecialAdministrativeRegion { get; private set; }
        public string SpecialAdministrativeRegion { get; private set; }
        public string City { get; private set; }
        public string DetailAddress { get; private set; }

        /// <summary>
        /// Entries are short names without their suffix. IsMatch also accepts any input that is a
        /// prefix of an entry.
        /// </summary>
        static readonly List<string> municipalities = new List<string>() { "北京", "上海", "重庆", "天津" };       //直辖市
        static readonly List<string> autonomousDistricts = new List<string>() { "广西壮族", "西藏", "宁夏回族", "新疆维吾尔", "内蒙古" };      //自治区
        static readonly List<string> specialAdministrativeRegions = new List<string>() { "澳门", "香港" };                                      //特别行政区

        /// <summary>
        /// With municipalityToProvince true, a municipality goes through the province branch.
        /// Municipality "北京" with City "朝阳" then yields "北京省朝阳市" plus the detail.
        /// </summary>
        public string ToAddressString(bool municipalityToProvince = false)
        {
            //国家检查
            StringBuilder sb = new StringBuilder();
            if (IsOversea)
            {
                sb.Append(countryName);
            }

            //省检查
            if (IsProvince || (municipalityToProvince && IsMunicipality))//省，或把直辖市当做普通城市（反正市就在省后面了）
            {
                if (!String.IsNullOrEmpty(Province))
                {
                    sb.Append(Province);
                    sb.Append("省");
                }
                if (!String.IsNullOrEmpty(Municipality))
                {
                    sb.Append(Municipality);
                    sb.Append("省");
                }
                if (!String.IsNullOrEmpty(City))
                {
                    sb.Append(City);
                    sb.Append("市");
                }
            }
            else if (IsMunicipality)//直辖市
            {
                sb.Append(Municipality);
                sb.Append("市");
                // City is skipped when it repeats the municipality name. The "北京,上海" test is a
                // substring check on that literal, so only those two names get "区".
                if (Municipality != City && !String.IsNullOrEmpty(City))
                {
                    sb.Append(City);
                    if ("北京,上海".Contains(Municipality))
                    {
                        sb.Append("区");
                    }
                    else
                    {
                        sb.Append("区/县");
                    }
                }
            }
            else if (IsAutonomousDistrict)    //自治区
            {
                sb.Append(AutonomousDistrict);
                sb.Append("自治区");
                // As in the branches above, the "市" suffix is only added when City is present.
                if (!String.IsNullOrEmpty(City))
                {
                    sb.Append(City);
                    sb.Append("市");
                }
            }
            else if (IsSpecialAdministrativeRegion)     //特别行政区
            {
                sb.Append(SpecialAdministrativeRegion);
                sb.Append("特别行政区");
                // No suffix is added here, and a null City appends nothing.
                sb.Append(City);
            }

            sb.Append(DetailAddress);
            return sb.ToString();
        }

        /// <summary>
        /// Example "广东省广州市天河区": "省" is at index 2, so matchedAdmin is "广东". The next "市" is at 5,
        /// so matchedCity is "广州" and detail is "天河区". No list matches, so the result is a
        /// province.
        /// </summary>
        public static ChineseAddress Parse(string rawAddress)
        {
            // Replace collapses every doubled "省", so each split lands after a single character.
            var newRawAddress = rawAddress.Replace("省省", "省");
            string matchedAdmin = null;
            string matchedCity = null;
            string detail = null;
            //尝试找一个“省”的简称或全称，同时避免把“北京市”的“省”误解析。
            int provinceSplitpoint = newRawAddress.IndexOf("省");
            // Example "北京市海淀区": there is no "省", and "北京" sits before "市" at index 2, so the split
            // uses that "市". matchedAdmin becomes "北京", and with no later "市" the detail is "海淀区".
            if (provinceSplitpoint < 0 && municipalities.Exists(o => rawAddress.IndexOf(o) >= 0 && rawAddress.IndexOf(o) < rawAddress.IndexOf("市")))       //没找到省，并且该地址的确存在直辖市
            {
                provinceSplitpoint = newRawAddress.IndexOf("市");   //直接找市
            }

            // The test is > 0, so a "省" at index 0 falls to the else branch instead of yielding an
            // empty region.
            if (provinceSplitpoint > 0)     //找到了省或类似省的东西
            {
                matchedAdmin = newRawAddress.Substring(0, provinceSplitpoint);

                //找后面市的简称或者全称
                int citySplitPoint = newRawAddress.IndexOf("市", provinceSplitpoint + 1);
                if (citySplitPoint > 0)     //找到市了
                {
                    matchedCity = newRawAddress.Substring(provinceSplitpoint + 1, citySplitPoint - provinceSplitpoint - 1);
                    detail = newRawAddress.Substring(citySplitPoint + 1, newRawAddress.Length - citySplitPoint - 1);
                }
                else                        //这个地方虽然没有市的信息，但我们依然认为该地区为*省的，可能是因为北京，上海这些直辖市
                {
                    detail = newRawAddress.Substring(provinceSplitpoint + 1, newRawAddress.Length - provinceSplitpoint - 1);
                }
            }
            else        //找不到省
            {
                //尝试找一个“市”，这表明我们有可能找到了一个直辖市
                int cityPoint = newRawAddress.IndexOf("市");
                // Example "苏州市姑苏区": matchedCity is "苏州" and matchedAdmin stays null. No list
                // matches, so the address ends as IsProvince with a null Province, and
                // ToAddressString renders it as "苏州市姑苏区".
                if (cityPoint > 0)
                {
                    matchedCity = newRawAddress.Substring(0, cityPoint);
                    detail = newRawAddress.Substring(cityPoint + 1, newRawAddress.Length - cityPoint - 1);
                }
                else    //找不到“市”或“省”，这表明也许region选择了海外，给的也是详细地址，我们直接返回这个detail，对其他地区不做parse
                {
                    detail = newRawAddress;
                }
            }

            //构造结果，地址
            var address = new ChineseAddress();
            address.DetailAddress = detail;
            address.City = matchedCity;
            //匹配这个验证过的省
            if (matchedAdmin?.StartsWith("中国") == true)
            {
                address.countryName = "中国";
                address.IsOversea = true;
                matchedAdmin = matchedAdmin.Substring(2);
            }
            String matchedString;
            // Example "海外省日本市东京": the text between the markers, "日本", becomes the country.
            // ToAddressString then outputs "日本东京".
            if (String.Equals(matchedAdmin, "海外"))      //找到海外了
            {
                address.IsOversea = true;
                address.countryName = matchedCity;
                address.City = String.Empty;        //一定要修订，否则由于城市不为null会导致上层的含糊判断。
            }
            //先到直辖市的老家找一下
            else if (IsMatch(matchedAdmin, municipalities, out matchedString) || (String.IsNullOrEmpty(matchedAdmin) && IsMatch(matchedCity, municipalities, out matchedString)))
            {
                address.IsMunicipality = true;
                address.Municipality = matchedString;
            }
            //到自治区找一下
            else if (IsMatch(matchedAdmin, autonomousDistricts, out matchedString) || (String.IsNullOrEmpty(matchedAdmin) && IsMatch(matchedCity, autonomousDistricts, out matchedString)))
            {
                address.IsAutonomousDistrict = true;
                address.AutonomousDistrict = matchedString;
            }
            //到特别行政区去找一下
            else if (IsMatch(matchedAdmin, specialAdministrativeRegions, out matchedString) || (String.IsNullOrEmpty(matchedAdmin) && IsMatch(matchedCity, specialAdministrativeRegions, out matchedString)))
            {
                address.IsSpecialAdministrativeRegion = true;
                address.SpecialAdministrativeRegion = matchedString;
            }
            else        //都找不到，说明我们可能找到了一个匹配不到的省级或省直辖市地区，直接返回它
            {
                // Any unmatched region text, including null, ends up here. This means every parsed
                // address has exactly one of the four region flags set.
                address.IsProvince = true;
                address.Province = matchedAdmin;
            }

            return address;
        }

        /// <summary>
        /// Null or empty input never matches, and matchedItem is then null.
        /// </summary>
        private static bool IsMatch(string item, List<string> container, out string matchedItem)
        {
            if (String.IsNullOrEmpty(item))
            {
                matchedItem = null;
                return false;
            }
            if (container.Contains(item))
            {
                matchedItem = item;
                return true;
            }
            //转而包含匹配
            matchedItem = container.FirstOrDefault(it => it.StartsWith(item));

            return matchedItem != null;
        }
    }
    #endregion
}
