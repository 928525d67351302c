/*
 * Lays out one or more template documents on a single RFID label and sends their cells to the
 * shared SDK through RFIDCommand.PrintConent. A single PrintDocument is drawn with no offset. A
 * PrintDocuments list is tiled left to right in rows, using the first document's margins and
 * column count.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using System;
using System.Linq;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
	public class RfidBarcodePrinter : RfidPrinter
	{
		public RfidBarcodePrinter(RFIDPrintSDKType sdkType) : base(PrintAdapterType.RFIDPrinter)
		{
			// The chosen SDK type is handed to the shared RFIDPrintProtocols.Current object, and
			// the base Print later calls InitLabelHeader and PrintLabel on that object's SDK.
			RFIDPrintProtocols.Current.SetInitSDK(sdkType);
		}

		protected override void StartPrint(PrintTask printTask)
		{
			if (printTask.PrintDocument != null)
			{
				RFIDCommand.PrintConent(printTask.PrintDocument);
			}
			else if (printTask.PrintDocuments != null && printTask.PrintDocuments.Count() > 0)
			{
				var printDocuments = printTask.PrintDocuments;
				var masterDocument = printDocuments.FirstOrDefault();
				// A column count of 0 is treated as 1, so each document then starts its own row.
				var columnNum = masterDocument.MarginWithGraphicsUnit.columnNum == 0 ? 1 : masterDocument.MarginWithGraphicsUnit.columnNum;
				var marginLeft = masterDocument.MarginWithGraphicsUnit.marginLeft;
				var marginTop = masterDocument.MarginWithGraphicsUnit.marginTop;
				var residualCol = columnNum;
				foreach (var prdocument in printDocuments)
				{
					// Example: 2 columns, margins 5/3, page 40x30, columnSpace 2 and rowSpace 4
					// give offsets (5,3) and (47,3), then a new row at (5,37).
					if(residualCol == 0)
					{
						residualCol = columnNum;
						marginTop += prdocument.PageHeight + (prdocument.MarginWithGraphicsUnit?.rowSpace ?? 0);
						marginLeft = masterDocument.MarginWithGraphicsUnit.marginLeft;
					}
					RFIDCommand.PrintConent(prdocument, marginLeft, marginTop);
					marginLeft += prdocument.PageWidth + (prdocument.MarginWithGraphicsUnit?.columnSpace ?? 0);
					residualCol -= 1;
                }
            }
            
        }

    }
}
