/*
 * Contract for reading a sequence of hot keys from a path.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.ApplicationServices
{
	public interface IHotKeyImportServices
	{
		IEnumerable<HotKey> ReadImportDatas(string path);
	}
}
