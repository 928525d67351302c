/*
 * Drives a USB RFID label printer through one GTSPL_SDK USB object. ConnectionToDevice opens the
 * first detected port, InitLabelHeader clears the buffer and sets the label size, the Print
 * methods add text, barcode, QR code, image and tag data, and PrintLabel prints the label. Sizes
 * and positions arrive in millimetres and are turned into printer dots with the conversion factor.
 * Barcode, QR code and image bitmaps are written once to files under the executable's folder and
 * reused by name. The bindViersion value fixed at construction decides whether tag text is written
 * at once (0) or bound after printing (1).
 */
using GTSPL_SDK;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.GDI;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Cells;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// RFID打印机SDK 仅物拉的
    /// </summary>
    class UrovoPrintSDK : IRFIDPrinterSDK
    {
        public const string DllPath = "GTSPL_SDK.dll";
        /// <summary>
        /// A single SDK object holds the open port for every call, so connect, draw, print and
        /// close must all go through this instance.
        /// </summary>
        private USB PrinterUsb = new USB();
        private int dpi;
        /// <summary>
        /// Printer dots per millimetre, used to turn every millimetre size and position into dots.
        /// </summary>
        private double conversion;
        private int bindViersion;
        /// <summary>
        /// Set by PrintRFIDText when bindViersion is not 0, and read by PrintLabel to store the
        /// binding.
        /// </summary>
        private string rfidProductUid;

        public UrovoPrintSDK( int bindViersion,int other_dpi = 203)
        {
            dpi = other_dpi;
            // Rounded to one decimal: 203 dpi gives 203 / 25.4 = 7.99, stored as 8.0, so 10 mm
            // becomes 80 dots; 300 dpi gives 11.8.
            conversion = Math.Round(dpi / 25.4, 1, MidpointRounding.AwayFromZero);
            this.bindViersion = bindViersion;
        }

        public bool ConnectionToDevice()
        {
            // Only the first non-null port name is used; an empty list or one with only nulls is
            // logged and returns false.
            string[] ports = PrinterUsb.detectUSB_USB();
            if(ports.Count()>0 && ports.Any(T => T != null))
            {
                string port = ports.Where(T => T != null).FirstOrDefault();
                if (port != null)
                {
                    // Success means a positive return value; zero is logged together with the
                    // detected names and gives false.
                    int result = PrinterUsb.openports_USB(port);
                    if (result == 0)
                    {
                        LoggerFactory.GetLogger().ErrorFormatAsync("Urovo-Rfid连接失败！型号有{0}", string.Join("、", ports));
                    }
                    return result > 0;
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorFormatAsync("Urovo-Rfid连接失败！无连接型号");
                    return false;
                }
            }
            else
            {
                LoggerFactory.GetLogger().ErrorFormatAsync("Urovo-Rfid连接失败！无连接型号");
                return false;
            }
        }

        public bool CloseToDevice()
        {
            // The close result is not checked, so this returns true in every case.
            PrinterUsb.closeport_USB();
            return true;
        }

        public bool InitLabelHeader(float height, float width)
        {
            // Clearing comes first so nothing drawn for an earlier label is carried over; drawing
            // calls made before this one are dropped.
            PrinterUsb.clearbuffer_USB();
            // Width is written first although the parameters come as height, width; for example,
            // width 40 and height 30 give "SIZE 40 mm, 30 mm".
            PrinterUsb.sendcommand_USB(string.Format("SIZE {0} mm, {1} mm \r\n", width, height));//标签尺寸mm
            PrinterUsb.sendcommand_USB("DIRECTION 1");
            return true;
        }

        public void PrintText(string content, Font font, RecF recf, CellAlign align, string colorString, int deg)
        {
            int underLine = 0;//下划线
            int fontIdx = 0;//字体0
            bool italic = false;
            bool aa = false;
            bool bb = false ;
            // The style's text form names each set flag separated by commas, so each part is
            // parsed back to one FontStyle flag; strikeout is read but changes nothing.
            List<string> list = font.Style.ToString().Split(',').ToList();
            if (list != null && list.Count>0)
            {
                foreach(string item in list)
                {
                    FontStyle fontStyle;
                    if (Enum.TryParse(item,out fontStyle))
                    {
                        switch (fontStyle)
                        {
                            case FontStyle.Bold:
                                bb = true;
                                break;
                            case FontStyle.Italic:
                                italic = true;
                                break;
                            case FontStyle.Underline:
                                underLine = 1;break;
                            case FontStyle.Strikeout:
                                break;
                            case FontStyle.Bold |  FontStyle.Italic:
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            
            // Bold and italic together select font index 3, bold alone 2, italic alone 1, and
            // otherwise index 0 is kept.
            if (bb && italic) fontIdx = 3;
            else if (bb) fontIdx = 2;
            else if (italic) fontIdx = 1;
            
            // Position and text height are converted to dots; the height comes from the rectangle,
            // not from the font size, so 4 mm at 8.0 dots per mm gives 32.
            PrinterUsb.windowsfont_USB((int)(recf.x * conversion), (int)(recf.y * conversion), (int)(recf.height * conversion), 0, fontIdx, underLine, font.FontFamily.Name, content);
        }

        public void PrintBarcode(BarcodeCell barcodeCell, Font font, RecF recf, int deg)
        {
            int result = 0;
            // The SDK is given the relative path, while the absolute path under the executable's
            // folder is used to create the folder and check the cache.
            string printerFilePath = "printerImage\\PrintBarcode";
            string filePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\printerImage\\PrintBarcode";
            if (!Directory.Exists(filePath))Directory.CreateDirectory(filePath);
            StringFormat format = GDIImageRenderer.GetStringFormat(barcodeCell.Align); //自己设置
            // An empty colour string falls back to black; any other value is read as an HTML
            // colour.
            Color color = string.IsNullOrEmpty(barcodeCell.ColorString) ? Color.Black : ColorTranslator.FromHtml(barcodeCell.ColorString); //自己设置

            //打0度的码图
            int w = (int)(recf.width * conversion);
            int h = (int)(recf.height * conversion);
            // The cache name is made from the content and the size in dots, so the same code at
            // the same size is drawn only once; characters not allowed in a file name, and the
            // escape character itself, are written as their hex code.
            printerFilePath = printerFilePath + "\\" + HPRTPrintSDK.ToFileNamePart(barcodeCell.Content) + "-" + w + "-" + h + ".bmp";
            filePath = filePath + "\\" + HPRTPrintSDK.ToFileNamePart(barcodeCell.Content) + "-" + w + "-" + h + ".bmp";
            if (!File.Exists(filePath))
            { 
                // The font size is treated as millimetres and turned into pixels at the printer's
                // dpi, so 3 at 203 dpi gives about 23.98 px; this runs only when no cached bitmap
                // exists.
                font = new Font(font.FontFamily, (float)(font.Size * dpi / 25.4), font.Style, GraphicsUnit.Pixel);
                Image image = null;
                // EAN13 codes use their own generator at w by h; every other type goes through the
                // provider with a white background, the chosen colour and the alignment format.
                if (barcodeCell.BarcodeType == BarcodeType.EAN13)           
                    image = Infrastructure.Barcode.EAN13.CreateImage(null, barcodeCell.Content, font, new System.Drawing.Size(w, h));
                else           
                    image = Infrastructure.Barcode.BarCodeProvider.Intance.CreateBarCodeImage(null, barcodeCell.Content, font, Color.White, color, w, h, format);

                // Saving the bitmap lets later calls with the same content and size skip drawing.
                image.Save(filePath, ImageFormat.Bmp);
            }

            // If the file could not be written, result stays 0 and only the error log follows.
            if (File.Exists(filePath))
            {
                // x and y are converted to dots and cast to uint before being sent as strings; for
                // example, 5 mm at 8.0 dots per mm is sent as "40".
                result = PrinterUsb.Bitmap_USB(((uint)(recf.x * conversion)).ToString(), ((uint)(recf.y * conversion)).ToString(), w, h, 1, printerFilePath);
            }
            if (result == 0) LoggerFactory.GetLogger().ErrorFormatAsync("Urovo-Rfid绘制Barcode失败，返回错误码{0}", result);
        }

        public void PrintQRCode(QRCodeCell qrCodeCell, RecF recf, int deg)
        {
            int result = 0;
            string printerFilePath = "printerImage\\PrintQRCode";
            string filePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\printerImage\\PrintQRCode";
            if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
           
            int w = (int)(recf.width * conversion);
            int h = (int)(recf.height * conversion);

            printerFilePath = printerFilePath + "\\" + HPRTPrintSDK.ToFileNamePart(qrCodeCell.Content) + "-" + w + "-" + h + ".bmp";
            filePath = filePath + "\\" + HPRTPrintSDK.ToFileNamePart(qrCodeCell.Content) + "-" + w + "-" + h + ".bmp";
            if (!File.Exists(filePath))
            {
                // The QR image is saved as it is, without scaling it to w by h; later calls with
                // the same content and size reuse this file.
                Image image = qrCodeCell.ImageData;
                image.Save(filePath, ImageFormat.Bmp);
            }

            if (File.Exists(filePath))
            {
                result = PrinterUsb.Bitmap_USB(((uint)(recf.x * conversion)).ToString(), ((uint)(recf.y * conversion)).ToString(), w, h, 1, printerFilePath);
            }
            if (result == 0) LoggerFactory.GetLogger().ErrorFormatAsync("Urovo-Rfid绘制QRCode失败，返回错误码{0}", result);
        }

        public void PrintRFIDText(RFIDCell rfidCell) 
        {
            // Version 0 writes the text to the tag at once and passes half its length, so 24
            // characters give 12; any other version keeps the text for PrintLabel.
            if (bindViersion == 0)
                PrinterUsb.writeUHF_USB("H", 2, rfidCell.Text.Length / 2, "E", rfidCell.Text);
            else
                rfidProductUid = rfidCell.Text;
        }

        public void PrintImage(Bitmap bmp, string imagePath, RecF recf)
        {
            int result = 0;
            // With no imagePath nothing is drawn, and no log follows because result stays 0.
            if (!string.IsNullOrEmpty(imagePath))
            {
                string imagePath2 = Path.GetDirectoryName(Application.ExecutablePath) +"\\"+ imagePath ;
                string filePath = "";
                int w = (int)(recf.width * conversion);
                int h = (int)(recf.height * conversion);
                if (File.Exists(imagePath2))
                {
                    string fileName = Path.GetFileNameWithoutExtension(imagePath2);
                    // The scaled copy sits next to the source with N, the width and the height
                    // added to its name, so logo.png at 80 by 40 dots becomes logoN80-40.png.
                    filePath = imagePath2.Replace(fileName, fileName + "N" + w +"-"+ h);
                    if (!File.Exists(filePath))
                    {
                        // The copy is built only once: the source is stretched to w by h on a
                        // white background with high-quality interpolation.
                        Bitmap newBmp = new Bitmap(w, h);
                        Graphics g =  Graphics.FromImage(newBmp);
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        g.Clear(Color.White);
                        g.DrawImage(bmp, 0, 0, w, h);
                        newBmp.Save(filePath, ImageFormat.Jpeg); //汉印调整后统一按照jpg的方式进行保存
                    }
                }

                // If the source file was missing, filePath stays empty and nothing is sent.
                if (File.Exists(filePath))
                {
                    string printerFilePath = filePath.Replace(Path.GetDirectoryName(Application.ExecutablePath) + "\\", "");
                    // Unlike the barcode and QR code calls, the full path is passed here.
                    result = PrinterUsb.Bitmap_USB(((uint)(recf.x * conversion)).ToString(), ((uint)(recf.y * conversion)).ToString(), w, h, 1, filePath);
                }
            }
            if(result != 0) LoggerFactory.GetLogger().ErrorFormatAsync("汉印-Rfid绘制Image失败，返回错误码{0}", result);
        }
        public bool PrintLabel()
        {
            string data = "";
            if (bindViersion == 1)
            {
                // Version 1 reads the tag before printing, so a listed error reply stops the
                // method with false before anything is printed.
                data = PrinterUsb.readUHF_USB("H", 2, 12, "E");
                // GetEPCErrorMessage returns unknown values unchanged, so a different result means
                // the reply is one of its listed error codes.
                if (GetEPCErrorMessage(data) != data)
                {
                    LoggerFactory.GetLogger().ErrorFormatAsync("UrovoPrintSDK-RFID-PrintLabel：data==={0}", data);
                    return false;
                }
            }

            PrinterUsb.printlabel_USB("1", "1");//打RFID标签

            if (bindViersion == 1)
            {
                long rfidUid;
                // The binding is stored only when the kept text parses as a long; otherwise the
                // label is still printed and true is returned.
                if (long.TryParse(rfidProductUid, out rfidUid))
                {
                    // The read code and the uid are handed over as task state, so the task uses
                    // the values taken now even if rfidProductUid changes before it runs.
                    object[] param = new object[] { data, rfidProductUid };
                    // The task is not awaited, so the method returns true whether or not the
                    // binding is stored.
                    System.Threading.Tasks.Task.Factory.StartNew(state =>
                    {
                        object[] obj = (object[])state;
                        LoggerFactory.GetLogger().DebugFormatAsync("UrovoPrintSDK-RFID-PrintLabel：{0}==={1}", obj[1], obj[0]);
                        IUhfRFIDBindingRepository rfidRepository = ObjectsContainer.GetObject<IUhfRFIDBindingRepository>(false);
                        // Stores a one-entry map from the read tag code to the product uid.
                        rfidRepository.AddBinding(new Dictionary<string, long> {{ obj[0].ToString(), Convert.ToInt64(obj[1]) }},1,true);

                    }, param);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps the listed 24-character reply codes to messages; any other value comes back
        /// unchanged, and PrintLabel relies on that.
        /// </summary>
        private string GetEPCErrorMessage(string data)
        {
            switch (data)
            {
                case "640000000000000000000000":
                    return "Other errors";
                case "650000000000000000000000":
                    return "More than memory space";
                case "660000000000000000000000":
                    return "The memory is locked";
                case "670000000000000000000000":
                    return "Insufficient reading power";
                case "680000000000000000000000":
                    return "Unspecified error";
                case "690000000000000000000000":
                    return "CRC error";
                case "6A0000000000000000000000":
                    return "If an error occurs during writing, how many words have been written in the reply.";
                case "6B0000000000000000000000":
                    return "If the Tag tag responds incorrectly during writing, the error code plus the number of words written.";
                case "6C0000000000000000000000":
                    return "No tags";
                case "6D0000000000000000000000":
                    return "Command format error";
                case "6E0000000000000000000000":
                    return "Failed to set power strength";
                case "6F0000000000000000000000":
                    return "Failed to set regulations";
                default:
                    return data;
            }
        }
        /// <summary>
        /// Returns the SDK library file name held in DllPath.
        /// </summary>
        public string GetDllPath()
        {
            return DllPath;
        }
        
        /// <summary>
        /// Maps a two-character status code to a message; an unknown code gives an empty string.
        /// </summary>
        private string StatusNumToString(string statusNum)
        {
            string statusInfo = "";
            switch (statusNum)
            {
                case "00":
                    statusInfo = "Normal";
                    break;
                case "01":
                    statusInfo = "Head opened";
                    break;
                case "02":
                    statusInfo = "Paper Jam";
                    break;
                case "03":
                    statusInfo = "Paper Jam and head opened";
                    break;
                case "04":
                    statusInfo = "Out of paper";
                    break;
                case "05":
                    statusInfo = "Out of paper and head opened";
                    break;
                case "08":
                    statusInfo = "Out of ribbon";
                    break;
                case "09":
                    statusInfo = "Out of ribbon and head opened";
                    break;
                case "0A":
                    statusInfo = "Out of ribbon and paper jam";
                    break;
                case "0B":
                    statusInfo = "Out of ribbon, paper jam and head opened";
                    break;
                case "0C":
                    statusInfo = "Out of ribbon and out of paper";
                    break;
                case "0D":
                    statusInfo = "Out of ribbon, out of paper and head opened";
                    break;
                case "10":
                    statusInfo = "Pause";
                    break;
                case "20":
                    statusInfo = "Printing";
                    break;
                case "80":
                    statusInfo = "Other error";
                    break;
                default:
                    break;
            }
            return statusInfo;
        }
    }
}
