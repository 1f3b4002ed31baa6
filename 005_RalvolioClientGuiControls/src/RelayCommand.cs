using System;
using System.Windows.Input;

namespace Ralvolio.Client.Gui.Controls;

/// <summary>
/// Relays all <see cref="ICommand"/>s
/// </summary>
public class RelayCommand : ICommand
{
    /// <summary>
    /// The execute delegate is required. The can-execute predicate is optional.
    /// </summary>
    private readonly Action<object?> m_TargetExecuteMethod;
    private readonly Predicate<object?>? m_TargetCanExecuteMethod;

    /// <summary>
    /// Initializes a new instance of the  <see cref="RelayCommand"/> class.
    /// </summary>
    /// <param name="executeMethod">Methods to be executed by the <see cref="ICommand"/></param>
    public RelayCommand(Action<object?> executeMethod) : this(executeMethod, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the  <see cref="RelayCommand"/> class.
    /// </summary>
    /// <param name="executeMethod">Methods to be executed by the <see cref="ICommand"/></param>
    /// <param name="canExecuteMethod">Method to determine whether the <see cref="ICommand"/> can be executed</param>
    /// <exception cref="ArgumentNullException"></exception>
    public RelayCommand(Action<object?> executeMethod, Predicate<object?>? canExecuteMethod)
    {
        // A null action fails at construction rather than at first execution.
        m_TargetExecuteMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        m_TargetCanExecuteMethod = canExecuteMethod;
    }

    /// <summary>
    /// Event to notify that the <see cref="ICommand"/> can be executed
    /// </summary>
    public event EventHandler? CanExecuteChanged
    {
        // WPF re-queries CanExecute on input and focus changes through RequerySuggested, which
        // keeps only weak references to handlers.
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    /// <summary>
    /// Defines the method that determines whether the <see cref="ICommand"/> can be executed
    /// </summary>
    /// <param name="parameter">Parameter for the <see cref="ICommand"/></param>
    /// <returns><see langword="true"/> if the <see cref="ICommand"/> can be executed; otherwise <see langword="false"/></returns>
    public bool CanExecute(object? parameter)
    {
        // Without a predicate, the command can always execute.
        return m_TargetCanExecuteMethod == null || m_TargetCanExecuteMethod(parameter);
    }

    /// <summary>
    /// Defines the method to be called when the <see cref="ICommand"/> is invoked
    /// </summary>
    /// <param name="parameter">Parameter for the <see cref="ICommand"/></param>
    public void Execute(object? parameter)
    {
        // CanExecute is not consulted here.
        m_TargetExecuteMethod(parameter);
    }
}
