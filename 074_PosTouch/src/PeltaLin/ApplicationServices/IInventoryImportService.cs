/*
 * Reads inventory import items from a path and returns a message through msg.
 */
using PeltaLin.ApplicationServices.Objects;
using System.Collections.Generic;

namespace PeltaLin.ApplicationServices
{
	public interface IInventoryImportService
	{
		IEnumerable<InventoryImportItem> ReadImportDatas(string path, out string msg);
	}
}
