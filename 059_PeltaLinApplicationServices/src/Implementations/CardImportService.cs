/*
 * Reads card numbers from the first sheet of an Excel workbook, choosing the .xlsx or legacy .xls
 * reader from the path. Row 0 is the header: a column is mapped when its trimmed, lower-cased text
 * equals one of the card header names. Every later row adds the non-blank text of its mapped
 * cells, in row order and then column order. The message output is always left empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;


namespace PeltaLin.ApplicationServices.Implementations
{
    public class CardImportService : ICardImportService
    {
        public IEnumerable<string> ReadImportDatas(string path, out string msg)
        {
            IWorkbook workbook = null;
            msg = string.Empty;
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The match is case-sensitive and must start after position 0, so a path ending in
                // ".XLSX" is opened with the HSSF reader.
                if (path.IndexOf(".xlsx") > 0)
                {
                    workbook = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
                }
                else
                {
                    workbook = new HSSFWorkbook(fs);
                }
                // The workbook is built before this try, so if its constructor throws, the finally
                // does not run and only the using block releases the stream.
                try
                {
                    List<string> cardNumbers = new List<string>();
                    ISheet sheet = workbook.GetSheetAt(0);
                    IRow head = sheet.GetRow(0);
                    // Maps a column index to a field name. Only card headers are added, so a
                    // missing or unmatched header row leaves it empty and the method returns an
                    // empty list.
                    Dictionary<int, string> headDic = new Dictionary<int, string>();
                    if (head != null)
                    {
                        for (int j = 0; j < head.LastCellNum; j++)
                        {
                            var headCell = head.GetCell(j);
                            if (headCell == null) continue;
                            switch (headCell.ToString().Trim().ToLower())
                            {
                                case "卡号":
                                case "卡编号":
                                case "卡序列号":
                                    headDic.Add(j, "CardNumber");
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Starts at 1 to skip the header and runs to LastRowNum inclusive. Rows that
                    // come back null are skipped.
                    for (int i = 1; i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        string propKey;
                        if (row != null)
                        {
                            for (int j = 0; j < row.LastCellNum; j++)
                            {
                                // For example, with a card header in column 2, a row whose column
                                // 2 holds A001 adds "A001", and its other columns are ignored.
                                if (headDic.TryGetValue(j, out propKey))
                                {
                                    string data;
                                    var cell = row.GetCell(j);
                                    if (cell != null)
                                    {
                                        switch (propKey)
                                        {         
                                            case "CardNumber":      
                                                // A cell whose text cannot be read becomes empty,
                                                // and like blank text it is not added.
                                                try
                                                {
                                                    data = cell.ToString();
                                                }
                                                catch
                                                {
                                                    data = "";
                                                }
                                                if (!string.IsNullOrWhiteSpace(data)) cardNumbers.Add(data);
                                                break;
                                            default:
                                                data = cell.ToString();
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return cardNumbers;
                }
                finally
                {
                    if (workbook != null) workbook.Close();
                    if (fs != null) fs.Close();
                }
            }


        }
    }
}
