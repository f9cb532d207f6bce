/*
 * Wraps an Action as a WPF command that can always run and ignores its parameter; because
 * CanExecute never changes, the CanExecuteChanged accessors keep no subscribers.
 */
using System;
using System.Windows.Input;
namespace Fentetia.Pcee.Common
{
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;

        public DelegateCommand( Action execute )
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute( object parameter )
        {
            return true;
        }

        public void Execute( object parameter )
        {
            execute();
        }
    }
}
