// Stand-in for Prism 4: DelegateCommand, DelegateCommand<T> and CompositeCommand.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly int _thread = Thread.CurrentThread.ManagedThreadId;

        protected DelegateCommandBase(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// This plain event holds its handlers strongly; in Prism 4 the command keeps
        /// CanExecuteChanged handlers by weak reference, so bound controls can be collected without
        /// unsubscribing.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        // Handlers run on the thread that created the command (the UI thread), as the bound controls need.
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null) return;
            if (_context != null && Thread.CurrentThread.ManagedThreadId != _thread) _context.Post(_ => handler(this, EventArgs.Empty), null);
            else handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

        void ICommand.Execute(object parameter) => _execute(parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        public DelegateCommand(Action executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(o => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod()) { }

        public void Execute() => ((ICommand)this).Execute(null);
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(o => executeMethod((T)o), canExecuteMethod == null ? (Func<object, bool>)null : o => canExecuteMethod((T)o)) { }

        public void Execute(T parameter) => ((ICommand)this).Execute(parameter);
    }

    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public IList<ICommand> RegisteredCommands { get { lock (_commands) return _commands.ToList(); } }

        public virtual void RegisterCommand(ICommand command)
        {
            // Prism 4 rejects registering the same command twice, or a composite in itself; here a
            // duplicate is added again and then runs twice on each Execute.
            lock (_commands) _commands.Add(command);
            command.CanExecuteChanged += OnCommandCanExecuteChanged;
            OnCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public virtual void UnregisterCommand(ICommand command)
        {
            bool removed;
            lock (_commands) removed = _commands.Remove(command);
            if (!removed) return;
            command.CanExecuteChanged -= OnCommandCanExecuteChanged;
            OnCommandCanExecuteChanged(this, EventArgs.Empty);
        }

        public virtual bool CanExecute(object parameter)
        {
            var commands = RegisteredCommands;
            return commands.Count > 0 && commands.All(c => c.CanExecute(parameter));
        }

        public virtual void Execute(object parameter)
        {
            foreach (var command in RegisteredCommands) command.Execute(parameter);
        }

        private void OnCommandCanExecuteChanged(object sender, EventArgs e) => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
