/*
 * Builds order serial numbers by appending a four-digit-padded sequence to a millisecond
 * timestamp. The sequence comes either from a counter kept in system settings or, when a user
 * config flag is "1", from a random draw that is kept unique within the same timestamp. A sequence
 * handed out by Seq is held in a shared pending list, and each source gets the same number back
 * until a Used* call commits it to settings or drops it. All shared static state is read and
 * changed under one lock.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class TicketSNBuilder
    {
        /// <summary>
        /// One sequence number handed to a source but not yet committed, with the time it was
        /// issued.
        /// </summary>
        private class SeqInfo
        {
            public string SourceId { get; set; }
            public int Seq { get; set; }
            public DateTime Date { get; set; }
        }

        static IUserConfigRepository userConfigRepository;
        static ISystemSettingRepository settingRepository;

        private static readonly object _asyncState = new object();
        /// <summary>
        /// Pending reservations across all sources. Seq also checks this list so that two sources
        /// waiting at once never get the same number.
        /// </summary>
        private static readonly List<SeqInfo> _sourceSeqHistoryList = new List<SeqInfo>();
        /// <summary>
        /// After a commit, if more than this many reservations remain, the oldest half (25) are
        /// dropped.
        /// </summary>
        private const int SeqMaxCount = 50;

        private const string SnDataFormat = "yyyyMMddHHmmssfff";
        /// <summary>
        /// Timestamp string of the last random draw. Random values only have to be unique among
        /// draws that share this exact string.
        /// </summary>
        private static string _ramdonSeqHistoryDateStr;
        private static readonly List<int> _randomSeqHistoryDict = new List<int>();
        /// <summary>
        /// Time the counter was last advanced. Seq resets the counter to the minimum when this is
        /// not today.
        /// </summary>
        private static DateTime _snSeqDate;

        static TicketSNBuilder()
        {
            userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
            settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            var seqDateStr = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeqDate, "");
            // A missing or unparsable stored date falls back to today, so the first Seq call after
            // startup does not reset the counter for that reason alone.
            _snSeqDate = DateTime.TryParse(seqDateStr, out var dt) ? dt : DateTime.Today;
        }

        #region StoreOrder & StoreOrderPayment

        public static string GetStoreOrderSn()
        {
            const string sourceId = "StoreOrder";
            return BuildSn(sourceId);
        }

        public static string GetProductOrderSn(string weborderno)
        {
            string sourceId = "ProductOrder." + weborderno;
            return BuildSn(sourceId);
        }

        public static int GetStoreOrderSeq()
        {
            const string sourceId = "StoreOrder";
            return Seq(sourceId);
        }

        public static int GetProductOrderSeq(string weborderno)
        {
            string sourceId = "ProductOrder." + weborderno;
            return Seq(sourceId);
        }

        public static void UsedStoreOrderSeq(int seq)
        {
            const string sourceId = "StoreOrder";
            lock (_asyncState)
            {
                // Store orders match on both source and number. Product orders match on source
                // alone, because their source id already carries the web order number.
                if (_sourceSeqHistoryList.TryGetValue<SeqInfo>(o => o.SourceId == sourceId && o.Seq == seq, out var seqInfo))
                {
                    UsedSeq(sourceId, seqInfo.Seq, seqInfo.Date);
                }
            }
        }

        public static void UsedProductOrderSeq(string weborderno)
        {
            string sourceId = "ProductOrder." + weborderno;
            lock (_asyncState)
            {
                if (_sourceSeqHistoryList.TryGetValue<SeqInfo>(o => o.SourceId == sourceId, out var seqInfo))
                {
                    UsedSeq(sourceId, seqInfo.Seq, seqInfo.Date);
                }
            }
        }
        #endregion

        /// <summary>
        /// 构建SN,SN为21位,格式为yyyyMMddHHmmssfffssss,4位数为序列号
        /// </summary>
        private static string BuildSn(string sourceId, DateTime date = default(DateTime))
        {
            // The default value means no date was given, so the current time is used for both the
            // prefix and the random history key.
            if (date == default(DateTime))
            {
                date = DateTime.Now;
            }
            int seq;
            if (userConfigRepository.EqualsValue(UserConfigKeys.OrderSnSnSeqUseRandomNumber, "1"))
            {
                seq = RandomSeq(1, 9999, date);
            }
            else
            {
                seq = Seq(sourceId);
            }
            // The 0000 format pads to at least four digits. For example, seq 7 becomes "0007"
            // after the 17-digit timestamp, and a value above 9999 adds digits.
            string sn = string.Format("{0}{1:0000}", date.ToString(SnDataFormat), seq);
            return sn;
        }

        private static void UsedSeq(string sourceId, int seq, DateTime date)
        {
            lock (_asyncState)
            {
                string dateStr = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeqDate, "");
                var seqDate = DateTime.TryParse(dateStr, out var dt) ? dt : DateTime.Today;
                // A commit issued before the stored counter date is stale. It is only removed from
                // the pending list, and settings are left as they are.
                if (seqDate > date)
                {
                    _sourceSeqHistoryList.RemoveAll(o => o.SourceId == sourceId && o.Seq == seq);
                    return;
                }

                string seqString = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeq, "0");
                int currentSN = Convert.ToInt32(seqString);
                // The stored counter never moves back. For example, with 12 stored, committing 10
                // only clears the reservation.
                if (currentSN > seq)
                {
                    _sourceSeqHistoryList.RemoveAll(o => o.SourceId == sourceId && o.Seq == seq);
                    return;
                }
                settingRepository.Set(SystemSettingKey.OrderSnSnSeq, seq.ToString());
                settingRepository.Set(SystemSettingKey.OrderSnSnSeqDate, date.ToString("yyyy-MM-dd HH:mm:ss.fffff"));
                _sourceSeqHistoryList.RemoveAll(o => o.SourceId == sourceId && o.Seq == seq);
                if (_sourceSeqHistoryList.Count > SeqMaxCount)
                {
                    // List order is insertion order, so Take removes the earliest reservations.
                    var removeItems = _sourceSeqHistoryList.Take(SeqMaxCount / 2).ToArray();
                    foreach (var item in removeItems)
                    {
                        _sourceSeqHistoryList.Remove(item);
                    }
                }
            }
        }

        private static int Seq(string sourceId)
        {
            lock (_asyncState)
            {
                if (_sourceSeqHistoryList.TryGetValue<SeqInfo>(o => o.SourceId == sourceId, out var seqInfo))
                {
                    return seqInfo.Seq;
                }
                var seqMinString = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeqMin, "0");
                var seqMaxString = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeqMax, "");
                // With no stored counter, counting starts from the configured minimum.
                string seqString = settingRepository.GetValue(SystemSettingKey.OrderSnSnSeq, seqMinString);

                int currentSN = Convert.ToInt32(seqString);
                int seqVal = currentSN + 1;
                // && binds tighter than ||. The counter resets when it falls below a positive
                // minimum, goes past a positive maximum that is above the minimum, or was last
                // advanced on another day. For example, with min 1, max 9999 and 9999 stored,
                // seqVal 10000 resets to 1. If the minimum does not parse, it resets to 0.
                if (int.TryParse(seqMinString, out var seqMinInt) && seqMinInt > 0 && seqVal < seqMinInt
                    || int.TryParse(seqMaxString, out var seqMaxInt) && seqMaxInt > 0 && seqMaxInt > seqMinInt && seqVal > seqMaxInt
                    || _snSeqDate.Date != DateTime.Today)
                {
                    seqVal = seqMinInt;

                    settingRepository.Set(SystemSettingKey.OrderSnSnSeq, seqVal.ToString());
                    settingRepository.Set(SystemSettingKey.OrderSnSnSeqDate, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffff"));
                }

                // A clash with any pending number skips past the largest one. For example, with 5
                // and 6 pending and seqVal 5, the result is 7.
                if (_sourceSeqHistoryList.Any(o => o.Seq == seqVal))
                {
                    seqVal = _sourceSeqHistoryList.Max(o => o.Seq) + 1;
                }

                // Marking the counter as advanced now stops the next call from resetting it for
                // the date.
                _snSeqDate = DateTime.Now;
                _sourceSeqHistoryList.Add(new SeqInfo() { Seq = seqVal, SourceId = sourceId, Date = _snSeqDate });
                return seqVal;
            }
        }

        /// <summary>
        /// 获取随机数
        /// </summary>
        private static int RandomSeq(int min, int max, DateTime date)
        {
            lock (_asyncState)
            {
                string dateStr = date.ToString(SnDataFormat);
                Random ran = new Random();
                // Next excludes its upper bound, so the draw falls in min..max-1.
                int seqVal = ran.Next(min, max);

                // A new timestamp clears the history, because values only need to be unique within
                // one timestamp.
                if (dateStr == _ramdonSeqHistoryDateStr)
                {
                    if (!_randomSeqHistoryDict.Contains(seqVal))
                    {
                        _randomSeqHistoryDict.Add(seqVal);
                        return seqVal;
                    }
                    else
                    {
                        // On a repeat, the number taken is one past the largest drawn so far. For
                        // example, drawing 40 with {40, 90} already used gives 91.
                        seqVal = _randomSeqHistoryDict.Max() + 1;
                        _randomSeqHistoryDict.Add(seqVal);
                        return seqVal;
                    }
                }
                else
                {
                    _ramdonSeqHistoryDateStr = dateStr;
                    _randomSeqHistoryDict.Clear();
                    _randomSeqHistoryDict.Add(seqVal);
                    return seqVal;
                }
            }
        }
    }
}
