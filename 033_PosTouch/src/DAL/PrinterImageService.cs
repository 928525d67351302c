/*
 * Looks up a printer image record by its image name and maps it onto a PrinterImage. Each call
 * runs one parameterised query and builds at most one object.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PosTouch.DAL
{
    /// <summary>
    /// 打印机图片处理服务
    /// </summary>
    internal class PrinterImageService
    {
        /// <summary>
        /// 得到打印机图片
        /// </summary>
        /// <param name="imgName"></param>
        public PrinterImage GetPrinterImage(string imgName)
        {
            // Stays null when no row has that image name, so callers must check for null. Only the
            // first matching row is read, and each NULL column leaves its property at the default.
            PrinterImage printerImage = null;
            using (var cmd = DBHelper.GetReader("SELECT * FROM PrinterImage WHERE imageName = @imgName", new SQLiteParameter("@imgName", imgName)))
            {
                if (cmd.Read())
                {
                    printerImage = new PrinterImage();
                    if (System.DBNull.Value != cmd["datetime"])
                    {
                        printerImage.datetime = Convert.ToDateTime(cmd["datetime"]);
                    }
                    if (System.DBNull.Value != cmd["imageName"])
                    {
                        printerImage.imageName = cmd["imageName"].ToString();
                    }
                    if (System.DBNull.Value != cmd["imagePath"])
                    {
                        printerImage.imagePath = cmd["imagePath"].ToString();
                    }
                    if (System.DBNull.Value != cmd["uid"])
                    {
                        printerImage.uid = Convert.ToInt64(cmd["uid"]);
                    }
                }
            }
            return printerImage;
        }
    }
}
