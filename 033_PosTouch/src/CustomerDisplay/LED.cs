/*
 * Drives a character LED module with text escape sequences and raw byte commands. Each value
 * display queues an action that does four things in order. It clears the screen with a form feed,
 * writes the value inside an ESC Q A … CR command, selects a layer and sends a fixed three-byte
 * sequence. Price uses layer 1, TotalAmount layer 2 and Change layer 4. Clear sends only the form
 * feed and the layer-0 string. Every Enqueue call also passes a text label that includes the value
 * where there is one.
 */
namespace PosTouch.CustomerDisplay
{
    /// <summary>
    /// 主机20IA LED显示模块
    /// </summary>
    class LED : CDBase
  {
      /// <summary>
      /// 清屏
      /// </summary>
          private static string clr = '\f'.ToString();
        /// <summary>
        /// STXL命令，在STXL行上显示打印一行数据,带一个数据参数
        /// </summary>
        private static string escqa = '\u001B'.ToString() + 'Q'.ToString() + 'A'.ToString() + "{0}" +  '\r'.ToString();
        /// <summary>
        /// STXL命令，无参数,关闭层1
        /// </summary>
        private static string stxl_clear = '\u001b' + 's'.ToString() + '0'.ToString();
        /// <summary>
        /// STXL命令，无参数,层1
        /// </summary>
        private static string stxl_price = '\u001b' + 's'.ToString() + '1'.ToString();
        /// <summary>
        /// STXL命令，无参数,层2
        /// </summary>
        private static string stxl_total = '\u001b' + 's'.ToString() + '2'.ToString();
        /// <summary>
        /// STXL命令，无参数,层3
        /// </summary>
        private static string stxl_recive = '\u001b' + 's'.ToString() + '3'.ToString();
        /// <summary>
        /// STXL命令，无参数,层4
        /// </summary>
        private static string stxl_change = '\u001b' + 's'.ToString() + '4'.ToString();

      #region 命令参数
      #region 打印层
      /// <summary>
      /// These are the same layer commands as the stxl_ strings, with bytes 27 and 115 being ESC
      /// and 's'. Here the layer is a raw byte (1), not the character digit ('1', 0x31).
      /// </summary>
      private static byte[] stxl_priceByte = new byte[] { 27, 115, 1 };
      private static byte[] stxl_totalByte = new byte[] { 27, 115, 2 };
      private static byte[] stxl_reciveByte = new byte[] { 27, 115, 3 };
      private static byte[] stxl_changeByte = new byte[] { 27, 115, 4 };
      #endregion
      #region 显示层
      /// <summary>
      /// Written last in every value display, after both layer commands.
      /// </summary>
      private static byte[] stxl_welcomeByte = new byte[] { 0x1f, 0x50, 0x1 };
      #endregion
      #endregion
      /// <summary>
        /// 空白待机
        /// </summary>
        internal override void Clear()
        {
            if (!isCusDisplay) return;
            Enqueue(() => 
            {
                // Form feed goes out before the layer-0 string, in this order.
                display.Write(clr);
                display.Write(stxl_clear);
            }, CustomerDisplayPriority.Normal, true,"LED清屏");
        }
        /// <summary>
        /// 显示单价
        /// </summary>
        /// <param name="value"></param>
        internal override void Price(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                display.Write(clr);
                // For value "12.50" the text written is ESC Q A 12.50 CR. The value is a format
                // argument, so braces inside it are written unchanged.
                display.Write(string.Format(escqa, value));
                // Layer 1 is sent twice, first in character form from stxl_price and then in byte
                // form from stxl_priceByte.
                display.Write(stxl_price);
                display.Write(stxl_priceByte, 0, 3);
                display.Write(stxl_welcomeByte, 0, 3);
            }, priority, false, "LED显示单价：" + value);
        }
        /// <summary>
        /// 显示单价/合计
        /// </summary>
        /// <param name="value"></param>
        /// <param name="totalAmount"></param>
        internal override void Price(string value, string totalAmount, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            // totalAmount is ignored, and the price is shown alone.
            Price(value, priority);
        }
        /// <summary>
        /// 显示合计
        /// </summary>
        /// <param name="value"></param>
        internal override void TotalAmount(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                display.Write(clr);
                display.Write(string.Format(escqa, value));
                // Layer 2 selects the total, again in character form and then byte form.
                display.Write(stxl_total);
                display.Write(stxl_totalByte, 0, 3);
                display.Write(stxl_welcomeByte, 0, 3);
            }, priority, false, "LED显示合计：" + value);
        }
        /// <summary>
        /// 显示合计/单价
        /// </summary>
        /// <param name="currPrice"></param>
        /// <param name="value"></param>
        internal override void TotalAmount(string currPrice, string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            // currPrice is ignored, and the total is shown alone.
            TotalAmount(value, priority);
        }
        /// <summary>
        /// 显示找零
        /// </summary>
        /// <param name="value"></param>
        internal override void Change(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
        {
            if (!isCusDisplay) return;
            Enqueue(() =>
            {
                display.Write(clr);
                display.Write(string.Format(escqa, value));
                // Change uses layer 4 in both forms.
                display.Write(stxl_change);
                display.Write(stxl_changeByte, 0, 3);
                display.Write(stxl_welcomeByte, 0, 3);
            }, priority, false, "LED显示找零：" + value);
        }
    }
}
