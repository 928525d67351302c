/*
 * Drives a text VFD with labelled lines such as "price:" and "total:". Each method returns without
 * queuing when isCusDisplay is false. Single-value Price and Change start with CAN to cancel the
 * current line. Single-value TotalAmount and RealCharges clear the whole screen first. The
 * two-value overloads write two lines, each preceded by CAN. Clear sends a clock command built
 * from the current hour and minute.
 */
using System;
using System.IO.Ports;
using System.Windows.Controls;

namespace PosTouch.CustomerDisplay
{
  /// <summary>
  /// VFD显示屏
  /// </summary>
  class VFD : CDBase
  {
    /// <summary>
      /// 取消当前行
    /// </summary>
    private static string can = '\u0018'.ToString();   //00011000
    /// <summary>
    /// 清屏
    /// </summary>
    private static string clr = '\f'.ToString();
    /// <summary>
    /// 空白待机
    /// </summary>
    internal override void Clear()
    {
        if (!isCusDisplay) return;
        Enqueue(() =>
        {
            DateTime now = DateTime.Now;
            // Hour and minute are sent as raw character codes, not digit text, so at 14:05 the
            // bytes after 0x1F 'T' are 14 and 5. The time is read when the action runs, not when
            // Clear is called.
            string name = '\x1F'.ToString() + 'T'.ToString() + ((char)now.Hour).ToString() + ((char)now.Minute).ToString();
            display.Write(name);
        }, CustomerDisplayPriority.Normal, true);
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
            // Cancels the current line before writing the price line.
            display.Write(can);
            display.WriteLine("price:" + value);
        }, priority);
    }
    /// <summary>
    /// 显示单价/合计
    /// </summary>
    /// <param name="value"></param>
    /// <param name="totalAmount"></param>
    internal override void Price(string value, string totalAmount, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
    {
        if (!isCusDisplay) return;
        Enqueue(() =>
        {
            // Total comes before price. With value "3.00" and totalAmount "9.00" the output is
            // CAN, total:9.00, newline, CAN, price:3.00, newline.
            display.Write(can);
            display.WriteLine("total:" + totalAmount);
            display.Write(can);
            display.WriteLine("price:" + value);
        }, priority);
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
            // Full-screen clear instead of CAN before the total.
            display.Write(clr);
            display.WriteLine("total:" + value);
        }, priority);
    }
    /// <summary>
    /// 显示合计/单价
    /// </summary>
    /// <param name="currPrice"></param>
    /// <param name="value"></param>
    internal override void TotalAmount(string currPrice, string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
    {
        if (!isCusDisplay) return;
        Enqueue(() =>
        {
            // Same two-line order as the two-value Price: total first, then currPrice.
            display.Write(can);
            display.WriteLine("total:" + value);
            display.Write(can);
            display.WriteLine("price:" + currPrice);
        }, priority);
    }
    /// <summary>
    /// 显示实收
    /// </summary>
    /// <param name="value"></param>
    internal override void RealCharges(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal)
    {
        if (!isCusDisplay) return;
        Enqueue(() => 
        {
            // Clears the whole screen before the received amount.
            display.Write(clr);
            display.WriteLine("real:" + value);
        }, priority);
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
            // Change cancels only the current line rather than clearing the screen.
            display.Write(can);
            display.WriteLine("change:" + value);
        }, priority);
    }
  }
}
