using System.Windows.Input;

namespace ACCTV.Helper;

/// <summary>
/// A command that runs the action it is given
/// </summary>
public class KSRelayCommand : ICommand
{
    private readonly Action<object> execute;

    public KSRelayCommand(Action<object> execute)
    {
        this.execute = execute;
    }

    /// <summary>
    /// CanExecute is always true, so the event never needs raising and subscribers are dropped.
    /// </summary>
    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    /// <summary>
    /// A null parameter reaches the action as null.
    /// </summary>
    public void Execute(object? parameter) => execute(parameter!);
}
