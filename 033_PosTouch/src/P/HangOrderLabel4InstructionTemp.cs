/*
 * Builds the label printer command text for a hang-order label from a template file, through a
 * lazily created shared instance. Current creates the instance on first read, points it at
 * DPT\hangorderLabel4Instruction.dpt and writes the default template if the file is missing.
 * Callers fill the fields with SetParams, then GetCurrentContext reads and caches the template,
 * replaces its placeholders and emits TEXT commands line by line between the setup header and
 * PRINT. ClearTemplate and Dispose both drop the shared instance, so the next read starts over.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PosTouch.P
{
    [Obsolete("挂单标签模板已经整合移到CashierLabelPrinterTemp（挂单和收银共用标签模板）")]
    class HangOrderLabel4InstructionTemp : LabelBaseTemp
    {
        private HangOrderLabel4InstructionTemp() { }

        /// <summary>
        /// Shared by every caller of Current; ClearTemplate replaces it and Dispose sets it to
        /// null.
        /// </summary>
        private static HangOrderLabel4InstructionTemp current;

        /// <summary>
        /// The instance is built on first read and reused until reset or dispose.
        /// </summary>
        public static HangOrderLabel4InstructionTemp Current { get { if (current == null) init(); return current; } }

        static void init()
        {
            current = new HangOrderLabel4InstructionTemp();
            current.drivePrintTempateDirectoryName = SysHelperBase.APPCURRPATH + "DPT";
            current.drivePrintTempateFileName = SysHelperBase.APPCURRPATH + @"DPT\hangorderLabel4Instruction.dpt";
            // Runs in init so a default template file exists before GetCurrentContext reads it.
            current.CheckAndCreateDrivePrintTemplate();
        }

        public string LineUp { get; set; }

        public string ProductName { get; set; }

        public string PromotionalPrice { get; set; }

        public string ProductRemark { get; set; }

        /// <summary>
        /// 销售时间
        /// </summary>
        public DateTime TimeOfSale { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? ProductionDate { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public long? ShelfLife { get; set; }

        /// <summary>
        /// 配送方式
        /// </summary>
        public string Deliver { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; }
        
        /// <summary>
        /// 保质期(日期)
        /// </summary>
        public string ExpirationDate { get; set; }

        /// <summary>
        /// 自定义2
        /// </summary>
        public string Attribute2 { get; set; }

        /// <summary>
        /// 自定义3
        /// </summary>
        public string Attribute3 { get; set; }

        /// <summary>
        /// Must run before GetCurrentContext, which only reads these fields; TimeOfSale is stamped
        /// here, not at print time.
        /// </summary>
        public void SetParams(string lineUp, string productName, decimal promotionalPrice, string productRemark, string currentDate, string expirationDate, string attribute2, string attribute3, DateTime? productionDate, long? shelfLife, string deliver)
        {
            this.LineUp = lineUp;
            this.ProductName = productName;
            // "f2" fixes two decimals, so 12.5 becomes "12.50".
            this.PromotionalPrice = promotionalPrice.ToString("f2");
            this.ProductRemark = productRemark;
            this.CurrentDate = currentDate;
            this.ExpirationDate = expirationDate;
            this.Attribute2 = attribute2;
            this.Attribute3 = attribute3;
            this.ProductionDate = productionDate;
            this.ShelfLife = shelfLife;
            this.Deliver = deliver;
            this.TimeOfSale = DateTime.Now;
        }

        /// <summary>
        /// Used only when the template file does not exist yet, so later changes here do not reach
        /// an existing file.
        /// </summary>
        protected override string getDefaultTemplate()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("  #{店名}\r\n");
            sb.Append("牌号:#{牌号}\r\n");
            sb.Append("品名:#{商品名称}\r\n");
            sb.Append("价格:#{价格}\r\n");
            // Catering adds four lines (current date, shelf life, recipe, storage), giving nine
            // template lines instead of five.
            if (PosClientContext.IndustryVersion == IndustryVersion.Catering)
            {
                sb.Append("当前日期:#{当前日期}\r\n");
                sb.Append("保质期:#{新保质期}\r\n");
                sb.Append("配方:#{自定义2}\r\n");
                sb.Append("储存方式:#{自定义3}\r\n");
            }
            sb.Append("  #{页码}");
            return sb.ToString();
        }

        /// <summary>
        /// Builds a new shared instance; the instance this is called on keeps its old state, and
        /// the file is rewritten only if it was deleted.
        /// </summary>
        internal override bool ClearTemplate()
        {
            init();
            return true;
        }

        internal override string GetDriveContext()
        {
            return "";
        }

        /// <summary>
        /// Output is the setup header, then one TEXT per plain line or per enlarged segment, then
        /// PRINT 1.
        /// </summary>
        internal override string GetCurrentContext()
        {
            // An empty currentTempate means not yet loaded, so the file is read once and then
            // reused until Dispose clears it.
            if (currentTempate == string.Empty)
            {
                CheckAndCreateDrivePrintTemplate();
                currentTempate = File.ReadAllText(current.drivePrintTempateFileName);
            }

            //对模板中的变量替换
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            // The setting is written out verbatim as the first command, and its first digit run
            // becomes charLine, e.g. 40. If the setting has no digits, indexing [0] throws.
            string printSpecType = systemSettingRepository.GetValue(SystemSettingKey.csPrintSpecType, "");
            Regex r = new Regex(@"[\d]+");
            int charLine = Convert.ToInt32(r.Matches(printSpecType)[0].Value);

            // Blank lines are dropped, so they take no vertical space on the label.
            string[] lines = currentTempate.Split(new string[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            //命令相关
            string context = "";
            context = context + printSpecType + "\n";
            context = context + "GAP 2 mm, 0 mm\n";
            context = context + "DENSITY 15\n";
            context = context + "DIRECTION " + systemSettingRepository.GetValue(SystemSettingKey.csLabelPrintDirection, "1") + "\n";
            context = context + "SPEED 5\n";
            context = context + "CODEPAGE 437\n";
            context = context + "BEEP\n";
            context = context + "CLS\n";

            int startY = 10;//从纵坐标
            int startX = 10;
            //下面参数也在一个模板控制
            if (lines.Length > 0 && lines[0].Contains("#{左边距"))
            {
                // An optional first template line "#{左边距…}" sets the left margin; the +6 skips the
                // five marker characters plus one separator, so "#{左边距:30}" gives startX 30.
                try
                {
                    var pStr = lines[0].Trim();
                    var pStrEnd = pStr.Substring(pStr.IndexOf("#{左边距") + 6);
                    pStrEnd = pStrEnd.Substring(0, pStrEnd.IndexOf("}")).Trim();
                    startX = int.Parse(pStrEnd.Trim());
                }
                catch
                {
                    // On a parse failure startX stays 10, but the margin line is still removed
                    // below so it is never printed.
                    LoggerFactory.GetLogger().ErrorAsync("挂掉标签模板左边距设置错误！");
                }
                var list = new List<string>(lines);
                list.RemoveAt(0);
                lines = list.ToArray();
            }

            foreach (string line in lines)
            {
                // A line containing the remark placeholder prints only the wrapped remark; any
                // other text on that line is dropped.
                if (line.Contains("#{备注}"))
                {
                    if (!string.IsNullOrEmpty(ProductRemark) && charLine > 4)
                    {
                        // Width halves the character count for double-width characters, after 4
                        // reserved and one per 8 units of extra margin: charLine 40 with startX 50
                        // gives (40-4-5)/2 = 15.
                        int remarkEveryLineMaxLength = (charLine - 4 - (startX - 10) / 8) / 2;
                        List<string> remarkLines = StringHelper.SubStrToArray(ProductRemark, remarkEveryLineMaxLength);
                        for (int i = 0; i < remarkLines.Count; i++)
                        {
                            context = context + "TEXT " + startX.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,1,1,\"" + remarkLines[i] + "\"\n";
                            startY = startY + 25;
                        }
                    }
                }
                else
                {
                    // Replace with a null value removes the placeholder, so a missing production
                    // date prints nothing. Shelf life 30 prints "30天", and the expiry date is the
                    // production date plus 30 days. The page placeholder is left as the literal
                    // "#{page}".
                    var txt = line.Replace("#{店名}", StringHelper.PushCenter(SecurityContext.Account.Company, 22))
                        .Replace("#{商品名称}", this.ProductName)
                        .Replace("#{价格}", this.PromotionalPrice)
                        .Replace("#{页码}", StringHelper.PushCenter("#{page}", 22))
                        .Replace("#{牌号}", this.LineUp)
                        .Replace("#{销售时间}", this.TimeOfSale.ToString("yy-MM-dd HH:mm"))
                        .Replace("#{点送方式}", this.Deliver)
                        .Replace("#{生产日期}", this.ProductionDate != null ? this.ProductionDate.Value.ToString("yyyy-MM-dd") : null)
                        .Replace("#{保质期}", (this.ShelfLife != null && this.ShelfLife > 0) ? this.ShelfLife.ToString() + "天" : "")
                        .Replace("#{当前日期}", this.CurrentDate)
                        .Replace("#{新保质期}", this.ExpirationDate)
                        .Replace("#{新保质期(日期)}", this.ExpirationDate)
                        .Replace("#{新保质期（日期）}", this.ExpirationDate)
                        .Replace("#{到期日期}", (this.ProductionDate != null && this.ShelfLife != null && this.ShelfLife > 0) ? this.ProductionDate.Value.AddDays(double.Parse(this.ShelfLife.ToString())).ToString("yyyy-MM-dd") : "")
                        .Replace("#{自定义2}", this.Attribute2)
                        .Replace("#{自定义3}", this.Attribute3);
                    // If a line has both markers, only the [[ branch runs, and [% stays as text.
                    if (txt.Contains("[[") || txt.Contains("[%"))//该行是否包含放大打印的标记
                    {
                        if (txt.Contains("[["))
                        {
                            int fx = startX;
                            // Splitting on [[ gives segments where ]] marks the enlarged part. For
                            // "牌号:[[A12]]", "牌号:" prints at startX, then "A12" prints at startX+72
                            // with height doubled.
                            foreach (string data in Regex.Split(txt, @"\[\[", RegexOptions.IgnoreCase))
                            {
                                if (data.Contains("]]"))
                                {
                                    context = context + "TEXT " + fx.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,1,2,\"" + data.Replace("]]", "") + "\"\n";
                                    // Advances x by 24 per character, since only height is
                                    // doubled.
                                    fx = fx + data.Replace("]]", "").Length * 24;
                                }
                                else
                                {
                                    context = context + "TEXT " + fx.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,1,1,\"" + data + "\"\n";
                                    fx = fx + data.Length * 24;
                                }
                            }
                        }
                        else if (txt.Contains("[%"))
                        {
                            int fx = startX;
                            foreach (string data in Regex.Split(txt, @"\[%", RegexOptions.IgnoreCase))
                            {
                                if (data.Contains("%]"))
                                {
                                    context = context + "TEXT " + fx.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,2,2,\"" + data.Replace("%]", "") + "\"\n";
                                    // Both multipliers are 2 here, so each character advances 48
                                    // instead of 24.
                                    fx += data.Replace("%]", "").Length * 48;
                                }
                                else
                                {
                                    context = context + "TEXT " + fx.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,1,1,\"" + data + "\"\n";
                                    fx = fx + data.Length * 24;
                                }
                            }
                        }
                        // Every enlarged line takes double height, even when only part of it is
                        // enlarged.
                        startY = startY + 50;
                    }
                    else//普通打印，没有放大标记
                    {
                        context = context + "TEXT " + startX.ToString() + "," + startY.ToString() + ",\"TSS24.BF2\",0,1,1,\"" + txt + "\"\n";
                        startY = startY + 25;
                    }
                }
            }
            // Ends the label with a single print.
            context = context + "PRINT 1\n";
            return context;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the shared reference makes the next Current read rebuild the instance and
            // re-check the template file.
            current = null;
        }
    }
}
