/*
 * Builds a small .xls workbook in the temp folder with NPOI, reads it back through
 * CardImportService.ReadImportDatas, and checks which card numbers come out and that the message
 * is empty. The file is deleted in finally, so a failed assertion leaves no file behind.
 */
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using PeltaLin.ApplicationServices.Implementations;
using Xunit;

namespace PeltaLin.Tests.ApplicationServices
{
    public class CardImportServiceTests
    {
        [Fact]
        public void ReadsCardNumbersOnlyFromCardColumnsAndSkipsBlanks()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
            var book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("cards");
            IRow head = sheet.CreateRow(0);
            head.CreateCell(0).SetCellValue("姓名");
            // The card column's header has spaces around it, so the service must still find the
            // column. The first column's values a, b and c must not show up in the result.
            head.CreateCell(1).SetCellValue(" 卡号 ");
            // The middle row's card is a single space; the expected result of 1001 and 1003 shows
            // that such a blank is dropped rather than returned as an empty entry.
            string[][] rows = { new[] { "a", "1001" }, new[] { "b", " " }, new[] { "c", "1003" } };
            for (int i = 0; i < rows.Length; i++)
            {
                IRow row = sheet.CreateRow(i + 1);
                row.CreateCell(0).SetCellValue(rows[i][0]);
                row.CreateCell(1).SetCellValue(rows[i][1]);
            }
            // The stream is closed before the service opens the file.
            using (var fs = File.Create(path))
                book.Write(fs);
            try
            {
                string msg;
                var cards = new CardImportService().ReadImportDatas(path, out msg).ToArray();

                Assert.Equal(new[] { "1001", "1003" }, cards);
                Assert.Equal(string.Empty, msg);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
