/*
 * Fills placeholders in a coupon print template and splits the result into ordered print segments
 * of text, barcode and QR code. Text substitution runs first, then the barcode split, then a QR
 * split of each text segment, so the QR marker written early is parsed last.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    class PContent
    {
        public int type { get; set; }//1文本，2条码，3二维码
        public string content { get; set; }

        #region 优惠券
        /// <summary>
        /// Returns an empty list for a null or empty template.
        /// </summary>
        public static IList<PContent> GetCouponPContents(string _content, string _code, DateTime? _expireDate, AlliancePromotionCoupon alliancePromotionCoupon = null)
        {
            if (!string.IsNullOrEmpty(_content))
            {
                // A null expiry date deletes the placeholder, since Replace with a null value
                // removes matches.
                _content = _content.Replace("#{优惠券码}", _code).Replace("#{过期时间}", _expireDate.HasValue ? _expireDate.Value.ToString("yy-MM-dd HH:mm") : null);
                _content = _content.Replace("#{优惠券二维码}", string.Format("#QRC{{{0}}}", _code));//增加优惠券二维码(单优惠券)
                if (alliancePromotionCoupon != null)
                {
                    _content = _content.Replace("#{商家名称}", alliancePromotionCoupon.company);
                    _content = _content.Replace("#{商家地址}", alliancePromotionCoupon.address);
                    _content = _content.Replace("#{商家电话}", alliancePromotionCoupon.tel);
                    _content = _content.Replace("#{优惠券名称}", alliancePromotionCoupon.name);
                    _content = _content.Replace("#{优惠券说明}", alliancePromotionCoupon.description);
                }

                List<PContent> contents = new List<PContent>();
                // Only the first barcode placeholder is split out; later ones stay as text.
                var index = _content.IndexOf("#{优惠券条码}");
                if (index < 0)
                {
                    contents.Add(new PContent() { type = 1, content = _content });
                }
                else
                {
                    if (index != 0)
                    {
                        contents.Add(new PContent() { type = 1, content = _content.Substring(0, index) });
                    }
                    contents.Add(new PContent() { type = 2, content = _code });
                    // 8 is the placeholder's length: "A#{优惠券条码}B" with code "123" gives "A",
                    // barcode "123", "B"; the tail may be empty.
                    contents.Add(new PContent() { type = 1, content = _content.Substring(index + 8) });
                }

                List<PContent> newContents = new List<PContent>();
                foreach (var item in contents)
                {
                    int begin = item.content.IndexOf("#QRC{");
                    // The first brace anywhere is taken, so a brace before the marker leaves end
                    // below begin and the segment stays text.
                    int end = item.content.IndexOf("}");
                    if (item.type != 1 || begin < 0 || end < begin)
                    {
                        newContents.Add(item);
                    }
                    else
                    {
                        if (begin != 0)
                        {
                            newContents.Add(new PContent() { type = 1, content = item.content.Substring(0, begin) });
                        }
                        // Skips the five-character "#QRC{" and keeps text up to the brace as the
                        // QR payload, splitting only the first marker per segment.
                        newContents.Add(new PContent() { type = 3, content = item.content.Substring(begin + 5, end - begin - 5) });
                        newContents.Add(new PContent() { type = 1, content = item.content.Substring(end + 1) });
                    }
                }
                return newContents;
            }
            else
            {
                return new List<PContent>();
            }

        }
        #endregion
    }
}
