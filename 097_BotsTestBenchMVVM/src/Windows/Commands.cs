using System;
using System.Windows.Input;

namespace Bots.TestBench.MVVM.Windows.Interfaces
{
    public interface IDelegateCommand : ICommand
    {
        void Execute();
        void RaiseCanExecuteChanged();
    }

    public interface IUIVisualizer
    {
        /// <summary>
        /// Shows the window exported under the key as a modal dialog over the given view model;
        /// returns the dialog result.
        /// </summary>
        bool? ShowDialog(string key, object state);
    }
}

namespace Bots.TestBench.MVVM.Windows.Mvvm
{
    using Bots.TestBench.MVVM.Windows.Interfaces;

    public class DelegateCommand : IDelegateCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        public void Execute()
        {
            if (CanExecute(null))
            {
                execute();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }

    public class DelegateCommand<T> : IDelegateCommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Cast(parameter));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute(Cast(parameter));
            }
        }

        public void Execute()
        {
            Execute(null);
        }

        public void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        private static T Cast(object parameter)
        {
            return parameter is T ? (T)parameter : default(T);
        }
    }
}
