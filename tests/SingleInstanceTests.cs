/*
 * Checks SingleInstance with two objects under one fresh name in one process: the second finds the
 * mutex taken and passes two argument lists, the second one empty, to the first over the named
 * pipe.
 */
using System;
using System.Collections.Concurrent;
using Fentetia.Pcee.Common;
using Xunit;
namespace Fentetia.Pcee.Editor.Tests
{
    public class SingleInstanceTests
    {
        [Fact]
        public void SecondInstanceHandsItsArgumentsToTheFirst()
        {
            var name = "Fentetia_Test_" + Guid.NewGuid().ToString( "N" );
            var received = new BlockingCollection<string[]>();
            string[] arguments;

            using( var first = new SingleInstance( name, true ) )
            {
                first.ReceiveArgumentsCompleted += ( s, e ) => received.Add( e.Arguments );
                first.ListenForArguments();
                using( var second = new SingleInstance( name, true ) )
                {
                    Assert.True( first.IsFirstInstance );
                    Assert.False( second.IsFirstInstance );

                    second.SendArgumentsToFirstInstance( new[] { "/open", "a file.txt" } );
                    second.SendArgumentsToFirstInstance( new string[ 0 ] );
                }

                // Arguments arrive on the listener's background thread, so the test waits up to
                // five seconds for each list, in the order they were sent.
                Assert.True( received.TryTake( out arguments, 5000 ) );
                Assert.Equal( new[] { "/open", "a file.txt" }, arguments );
                Assert.True( received.TryTake( out arguments, 5000 ) );
                Assert.Empty( arguments );
            }
        }
    }
}
