/*
 * Starts the editor by building the view model on the program's shared gateway and initializing
 * it, and only then creating the window with it and showing that window.
 */
using System.Windows;
using Fentetia.Pcee.Common;
namespace Fentetia.Pcee.Editor
{
    public class App : Application
    {
        protected override void OnStartup( StartupEventArgs e )
        {
            base.OnStartup( e );
            var viewModel = new EditorViewModel( ProgramHelper.Gateway );
            viewModel.Initialize();
            MainWindow = new EditorView( viewModel );
            MainWindow.Show();
        }
    }
}
