using System.Windows.Input;

namespace PeltaLin.Core
{
    /// <summary>
    /// A command a view model exposes to its view.
    /// </summary>
    public interface IViewCommand : ICommand
    {
    }
}
