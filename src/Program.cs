/*
 * Entry point with single-instance handling. Every launch first initializes cultures and leaves
 * demo mode. The first instance runs the app and listens for arguments once it has started. Later
 * instances send their arguments to the first instance and exit. When the first instance receives
 * arguments, it restores and activates its main window on the dispatcher thread.
 */
using System;
using System.Windows;
using Fentetia.Pcee.Common;
namespace Fentetia.Pcee.Editor
{
    public static class Program
    {
        private const string UniqueInstanceName = "Fentetia_{18F592EA-14FA-4B97-80D8-26E8E1139B31}";

        [STAThread]
        public static void Main( string[] args )
        {
            ProgramHelper.InitializeCultures();
            ProgramHelper.ForceRevertFromDemoMode();

            using( var singleInstance = new SingleInstance( UniqueInstanceName, true ) )
            {
                if( singleInstance.IsFirstInstance )
                {
                    singleInstance.ReceiveArgumentsCompleted += OnReceiveArgumentsCompleted;
                    var app = new App();
                    // Listening begins only after Startup fires.
                    app.Startup += (s,e) => singleInstance.ListenForArguments();
                    app.Run();
                }
                else
                {
                    singleInstance.SendArgumentsToFirstInstance( args );
                }
            }
        }

        private static void OnReceiveArgumentsCompleted( object sender, ReceiveArgumentsCompletedEventArgs e )
        {
            var app = Application.Current;
            if( app != null )
            {
                // ShowWindow is queued to the application's dispatcher so that the window is
                // changed on its thread.
                app.Dispatcher.BeginInvoke( new Action( ShowWindow ) );
            }
        }

        private static void ShowWindow()
        {
            var window = Application.Current.MainWindow;
            // A minimized window is restored before it is activated.
            if( window.WindowState == WindowState.Minimized )
                window.WindowState = WindowState.Normal;
            window.Activate();
        }
    }
}
