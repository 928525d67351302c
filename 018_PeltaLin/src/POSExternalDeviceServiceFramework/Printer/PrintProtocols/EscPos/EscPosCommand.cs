/*
 * Turns a parsed print document into the ordered list of ESC/POS commands for one receipt. It is
 * also the base class of the commands in this namespace, each of which renders its own bytes
 * through GetBytes. The conversion starts with a printer reset and may add a cash-drawer kick.
 * Unless the task only opens the drawer, it then sets the margin and line spacing, walks every row
 * and cell, adds a reprint banner and a beep when asked, and ends with a feed-and-cut. The array
 * is sent in order, so each command relies on the printer state left by the commands before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    /// <summary>
    /// Holds the three ESC/POS prefix bytes used by subclasses and requires each command to render
    /// itself as raw bytes.
    /// </summary>
    public abstract class EscPosCommand : IPrintProtocol
    {
        public const byte ESC = 0x1B;
        public const byte FS = 0x1C;
        public const byte GS = 0x1D;

        public abstract byte[] GetBytes();

        /// <summary>
        /// Code page 936 (GBK), resolved per command instance; EscPosPlainString uses it as its
        /// default target encoding.
        /// </summary>
        public readonly Encoding GBK = Encoding.GetEncoding(936);

        /// <summary>
        /// retryTimes above zero adds a reprint banner. task may be null, in which case only
        /// settings decide the cash drawer and the full receipt is always built.
        /// </summary>
        public static EscPosCommand[] ConvetToEscPosCommand(PeltalinPrintDocument doc, PrintAdapterSettings settings, int retryTimes, PrintTask task = null)
        {
            List<EscPosCommand> commands = new List<EscPosCommand>();
            // ESC @ comes first so the receipt starts from the printer's default state.
            commands.Add(new EscPosInitialize());

            // 是否自动开启钱箱
            // task.OnlyOpenCashBox 是打印机状态窗口弹出的开钱箱指令。
            if (settings.AutoOpenCashBox || (task != null && task.AutoOpenCashBox))
            {
                commands.Add(new EscPosKickCashdrawer(50, 255));
            }

            // With OnlyOpenCashBox set, the result is just the reset plus the kick (if either
            // auto-open flag is on), with no feed or cut.
            if(task == null || !task.OnlyOpenCashBox)
            {
                commands.Add(new EscPosSetLeftMargin((ushort)doc.Margin.Left));
                commands.Add(new EscPosSetDefaultLineSpacing());

                // These hold the last style emitted in the current row and are cleared per row, so
                // the first text cell of every row always emits a style command.
                FontSizeMode? fontSizeMode = null;
                bool isBlod = false;
                CellAlign? currentCellAlign = null;
                foreach (var row in doc.Rows)
                {
                    fontSizeMode = null;
                    isBlod = false;
                    currentCellAlign = null;
                    foreach (var cell in row.Cells)
                    {
                        switch (cell.ContentType)
                        {
                            case ContentType.Text:
                                var tCell = cell as TextCell;
                                // A style command is added only when size or bold differs from the
                                // row's last one; for example, two Normal non-bold cells in a row
                                // produce one command.
                                if (fontSizeMode == null || fontSizeMode != tCell.FontSizeMode || isBlod != tCell.IsBlod)
                                {
                                    fontSizeMode = tCell.FontSizeMode;
                                    isBlod = tCell.IsBlod;
                                    EscPosSetTextStyle textStyleCmd = null;
                                    // FontSize and Normal both map to Normal. An unlisted mode
                                    // leaves textStyleCmd null, so nothing is added, although the
                                    // tracked mode has already changed.
                                    switch (tCell.FontSizeMode)
                                    {
                                        case FontSizeMode.DoubleTall:
                                            textStyleCmd = new EscPosSetTextStyle(TextStyle.Middle);
                                            break;
                                        case FontSizeMode.DoubleTallWide:
                                            textStyleCmd = new EscPosSetTextStyle(TextStyle.Large);
                                            break;
                                        case FontSizeMode.SuperLarge:
                                            textStyleCmd = new EscPosSetTextStyle(TextStyle.SuperLarge);
                                            break;
                                        case FontSizeMode.DoubleWide:
                                            textStyleCmd = new EscPosSetTextStyle(TextStyle.DoubleWidth);
                                            break;
                                        case FontSizeMode.FontSize:
                                        case FontSizeMode.Normal:
                                            textStyleCmd = new EscPosSetTextStyle(TextStyle.Normal);
                                            break;
                                    }
                                    if (textStyleCmd != null)
                                    {
                                        textStyleCmd.IsBlod = tCell.IsBlod;
                                        commands.Add(textStyleCmd);
                                    }
                                }

                                if (currentCellAlign == null || currentCellAlign != tCell.Align)
                                {
                                    commands.Add(new EscPosAlignment(tCell.Align));
                                }

                                commands.Add(new EscPosPlainString(tCell.Text));
                                break;
                            case ContentType.Feed:
                                var fCell = cell as FeedCell;
                                // Each requested row adds a CRLF padded with spaces; a RowNumber
                                // of 0 or less adds nothing.
                                for (int i = 0; i < fCell.RowNumber; i++)
                                {
                                    commands.Add(new EscPosPlainString(" \r\n "));
                                }
                                break;
                            case ContentType.Image:
                            case ContentType.Barcode:
                            case ContentType.QRCCode:
                                // Image, barcode and QR cells all arrive as ImageCell and print as
                                // raster bitmaps; PointInRow is the target width in dots.
                                var iCell = cell as ImageCell;
                                commands.Add(new EscPosImage(iCell, iCell.Align) { PointInRow = iCell.PointInRow });
                                break;
                            case ContentType.Table:
                                var tableCell = cell as TableCell;
                                // Table and column commands carry only layout values; their bytes
                                // come from those classes.
                                commands.Add(new EscPosTable()
                                {
                                    ColumnWidths = tableCell.ColumnWidths
                                });
                                break;
                            case ContentType.TableCol:
                                var tableColCell = cell as TableColCell;
                                commands.Add(new EscPosTableCol()
                                {
                                    Padding = tableColCell.Padding
                                });
                                break;
                        }
                    }
                    // Every row ends with LF, so a row without cells still advances one line.
                    commands.Add(new EscPosLineFeed());
                }

                // 重试次数小于等于0返回正常小票
                if (retryTimes > 0)
                {
                    // Reprint banner in large bold text that includes the retry count, printed
                    // after all rows.
                    EscPosSetTextStyle t = new EscPosSetTextStyle(TextStyle.Large);
                    t.IsBlod = true;

                    commands.Add(t);
                    commands.Add(new EscPosPlainString(String.Format("补打，第{0}次重试！请检查！！！", retryTimes)));
                    commands.Add(new EscPosLineFeed());
                }

                if (settings.Beep)
                {
                    commands.Add(new EscPosBel());
                }

                // 切纸(走纸后切纸)
                commands.Add(new EscPosCutPage(CutPageMode.FeedNCutPage, (byte)settings.FeedPage));
            }

            return commands.ToArray();
        }
    }
}
