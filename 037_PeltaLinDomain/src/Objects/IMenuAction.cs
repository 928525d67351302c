/*
 * A menu command that callers run through one parameterless Execute call.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IMenuAction
    {
        void Execute();
    }
}
