/*
 * Fills store and cashier values into print template text, resolving #{name} placeholders from
 * SecurityContext by a fixed set of names, in one of two modes chosen by isNewPrint.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Text.RegularExpressions;

namespace PosTouch.P
{
    /// <summary>
    /// 门店基础资料打印
    /// </summary>
    public class StoreBasicDataPrint
    {
        /// <summary>
        /// 替换
        /// </summary>
        /// <param name="templateText"></param>
        /// <param name="isNewPrint">新打印</param>
        /// <returns></returns>
        public static string StoreBasicDataPrintReplace(string templateText, bool isNewPrint = true)
        {
            // Matches #{...}, optionally wrapped as [?caption#{...}endWake?], and the whole match,
            // caption and tail included, is replaced. The propertyName group also takes any ':' or
            // '：' suffix, so #{门店名称:x} yields 门店名称:x, which no case accepts.
            string regEx = "((\\[\\?)(?<caption>.*?))?(#{)(?<propertyName>.*?(([:：](?<format>.+?))?))(})((?<endWake>.*?)\\?\\])?";
            string result = string.Empty;
            var options = RegexOptions.Multiline;
            var regex = new Regex(regEx, options);
            if (isNewPrint)
            {
                // In new mode, text that starts with #{ and ends with } has each placeholder
                // replaced, and unknown names become empty; any other text is looked up whole as a
                // bare name, so 门店名称 gives the company name and anything else gives an empty
                // string.
                if (templateText.StartsWith("#{") && templateText.EndsWith("}"))
                {
                    result = regex.Replace(templateText, match =>
                    {
                        var group = match.Groups[regex.GroupNumberFromName("propertyName")];
                        return RepalceProperties(group.Success ? group.Value : string.Empty);
                    });
                }
                else
                {
                    result = RepalceProperties(templateText);
                }
            }
            else
            {
                result = regex.Replace(templateText, match =>
                    {
                        var group = match.Groups[regex.GroupNumberFromName("propertyName")];
                        var print = RepalceProperties(group.Success ? group.Value : string.Empty);
                        // In old mode a blank value or an unknown name keeps the original matched
                        // text, so the placeholder stays in the printed output.
                        if (string.IsNullOrWhiteSpace(print)) //打印补足的小票
                        {
                            return match.Value;
                        }

                        return print;
                    });
            }
            return result;
        }

        /// <summary>
        /// 解析替换数据
        /// </summary>
        /// <param name="field"></param>
        private static string RepalceProperties(string field)
        {
            // Unknown names fall through to the empty default; 收银员 reads Name through the UserBase
            // cast, while 工号 reads JobNumber directly.
            string result = string.Empty;
            switch (field)
            {
                case "店址":
                    result = SecurityContext.Account.Address;
                    break;
                case "联系电话":
                    result = SecurityContext.Account.Tel;
                    break;
                case "门店名称":
                    result = SecurityContext.Account.Company;
                    break;
                case "用户信息":
                    result = SecurityContext.Account.Account;
                    break;
                case "收银员":
                    result = ((UserBase)SecurityContext.Cashier).Name;
                    break;
                case "工号":
                    result = SecurityContext.Cashier.JobNumber;
                    break;
                default:
                    break;
            }

            return result;
        }
    }
}
