using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
namespace Fentetia.Pcee.Common
{
    public class ReceiveArgumentsCompletedEventArgs : EventArgs
    {
        public ReceiveArgumentsCompletedEventArgs( string[] arguments )
        {
            Arguments = arguments;
        }

        public string[] Arguments { get; private set; }
    }

    /// <summary>
    /// Lets one copy of the program run: a named mutex tells the first copy, and later copies hand
    /// their arguments to it over a named pipe of the same name.
    /// </summary>
    public class SingleInstance : IDisposable
    {
        private readonly string name;
        private readonly Mutex mutex;
        private readonly CancellationTokenSource listening = new CancellationTokenSource();

        /// <summary>
        /// A global instance is one for the whole machine, across user sessions; otherwise one for
        /// each session.
        /// </summary>
        public SingleInstance( string name, bool global )
        {
            this.name = name;
            bool createdNew;
            mutex = new Mutex( true, ( global ? @"Global\" : @"Local\" ) + name, out createdNew );
            IsFirstInstance = createdNew;
        }

        public bool IsFirstInstance { get; private set; }

        /// <summary>
        /// Raised on a background thread for each hand-off from another copy.
        /// </summary>
        public event EventHandler<ReceiveArgumentsCompletedEventArgs> ReceiveArgumentsCompleted;

        public void SendArgumentsToFirstInstance( string[] args )
        {
            using( var pipe = new NamedPipeClientStream( ".", name, PipeDirection.Out ) )
            {
                pipe.Connect( 5000 );
                using( var writer = new BinaryWriter( pipe ) )
                {
                    writer.Write( args.Length );
                    foreach( var arg in args )
                        writer.Write( arg );
                }
            }
        }

        public void ListenForArguments()
        {
            Task.Run( async () =>
            {
                // One pipe serves every hand-off in turn, so it stays open between them.
                using( var pipe = new NamedPipeServerStream( name, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous ) )
                {
                    while( true )
                    {
                        try
                        {
                            await pipe.WaitForConnectionAsync( listening.Token );
                        }
                        catch( OperationCanceledException )
                        {
                            return;
                        }
                        var reader = new BinaryReader( pipe );
                        var args = new string[ reader.ReadInt32() ];
                        for( var i = 0; i < args.Length; ++i )
                            args[ i ] = reader.ReadString();
                        pipe.Disconnect();
                        ReceiveArgumentsCompleted?.Invoke( this, new ReceiveArgumentsCompletedEventArgs( args ) );
                    }
                }
            } );
        }

        public void Dispose()
        {
            listening.Cancel();
            if( IsFirstInstance )
                mutex.ReleaseMutex();
            mutex.Dispose();
        }
    }
}
