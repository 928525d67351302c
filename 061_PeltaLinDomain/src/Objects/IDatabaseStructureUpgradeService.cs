/*
 * Upgrades a database from a source file into a target file, returning a result and a message.
 */
namespace PeltaLin.Domain.Objects
{
	internal interface IDatabaseStructureUpgradeService
	{
		DatabaseStructureUpgradeResult Upgrade(Databases db, string sourceDbFile, string targetDbFile, string password, out string message);
	}
}
