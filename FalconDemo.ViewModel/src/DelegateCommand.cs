/*
 * Wraps a parameterless Action as a WPF ICommand; Execute(object) ignores its argument and runs
 * the action.
 */
using System;
using System.Windows.Input;

namespace FalconDemo.ViewModel
{
    public class DelegateCommand : ICommand
    {
        private readonly bool _canExecute;
        private readonly Action _execute;

        /// <summary>
        /// This ICommand method, which WPF calls, returns true regardless of the flag; only the
        /// bool overload below returns the flag.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public DelegateCommand(Action execute)
            : this(execute, true)
        { }

        public DelegateCommand(Action execute, bool canExecute)
        {
            this._execute = execute;
            this._canExecute = canExecute;
        }

        public void Execute(object parameter)
        {
            this._execute();
        }

        public bool CanExecute(bool parameter)
        {
            return _canExecute;
        }

        public void Execute()
        {
            this._execute();
        }

        /// <summary>
        /// Raises CanExecuteChanged so bound controls query CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            if (this.CanExecuteChanged != null)
                this.CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
