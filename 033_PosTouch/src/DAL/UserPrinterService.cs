/*
 * Declares an empty class with no members and no behavior.
 */
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    class UserPrinterService
    {
    }
}
