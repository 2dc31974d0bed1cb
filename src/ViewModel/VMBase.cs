/*
 * Gives every view model change notification and a single ICommand for its views to bind. The
 * command forwards CanExecute and Execute to the two protected virtual methods, so a subclass
 * handles all its view commands in one override and tells them apart by the parameter. Its
 * CanExecuteChanged rides on WPF's CommandManager.RequerySuggested, so bound controls ask
 * CanExecute again when WPF suggests it, not when the view model changes. Dispose follows the
 * usual pattern, with an empty hook for subclasses.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    /// <summary>
    /// Base of the view models: property-change notification, and the Command the views bind,
    /// routed to Command_CanExecute / Command_Executed.
    /// </summary>
    public abstract class VMBase : INotifyPropertyChanged, IDisposable
    {
        private ICommand _command;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand Command
        {
            get
            {
                // The command is built on the first read and then reused, so every binding gets
                // the same instance.
                if (_command == null)
                    _command = new VMCommand(this);
                return _command;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so the null test and the call use the same
            // delegate even if a handler is removed between them on another thread.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual bool Command_CanExecute(object arg)
        {
            // By default the command is always enabled.
            return true;
        }

        protected virtual void Command_Executed(object arg)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize stops a finalizer that a subclass declares from running again after
            // Dispose has already cleaned up.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        private class VMCommand : ICommand
        {
            private readonly VMBase _owner;

            public VMCommand(VMBase owner)
            {
                _owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                // Handlers are added to and removed from the static RequerySuggested event, so
                // this command never raises it; WPF raises it after input or focus changes, or
                // when CommandManager.InvalidateRequerySuggested is called.
                add { CommandManager.RequerySuggested += value; }
                remove { CommandManager.RequerySuggested -= value; }
            }

            public bool CanExecute(object parameter)
            {
                return _owner.Command_CanExecute(parameter);
            }

            public void Execute(object parameter)
            {
                _owner.Command_Executed(parameter);
            }
        }
    }
}
