/*
 * Defines a handler signature that maps a command and a body to a string result.
 */
namespace PeltaLin.MonitorHelpers
{
    public delegate string MonitorCommandHandler(string command,string body);
}
