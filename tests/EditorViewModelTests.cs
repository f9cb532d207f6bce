/*
 * Checks EditorViewModel against an InMemoryFentetiaGateway. It tests that settings flow both ways
 * between them, that each profile keeps its own settings, and that custom slots are created,
 * renamed, deleted and reverted through the view model. Each test builds its view model with
 * Start, which initializes it the way App does, so the view model loads whatever the gateway holds
 * at that moment. xUnit makes a new instance of this class for each test, so every test starts
 * with a fresh gateway.
 */
using System.Linq;
using Fentetia.Interop;
using Xunit;
namespace Fentetia.Pcee.Editor.Tests
{
    public class EditorViewModelTests
    {
        /// <summary>
        /// This field is not readonly so that a test can replace the gateway before calling Start.
        /// </summary>
        private InMemoryFentetiaGateway gateway = new InMemoryFentetiaGateway();

        /// <summary>
        /// Builds and initializes the view model as App does.
        /// </summary>
        private EditorViewModel Start()
        {
            var viewModel = new EditorViewModel( gateway );
            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// Keeps only the gains, so gains can be compared as plain arrays while the fixed
        /// frequencies are left out.
        /// </summary>
        private static float[] Gains( EqualizerValue[] bands )
        {
            return bands.Select( b => b.Gain ).ToArray();
        }

        private static float[] Gains( EditorViewModel viewModel )
        {
            return viewModel.EqualizerValues.Select( b => b.Gain ).ToArray();
        }

        /// <summary>
        /// Reports only the volume leveler as switched on by overriding the virtual master enables,
        /// so a test can see which technologies the view model leaves null.
        /// </summary>
        private class VolumeLevelerOnlyGateway : InMemoryFentetiaGateway
        {
            public override MasterEnables GetTechnologyMasterEnables()
            {
                return MasterEnables.VolumeLeveler;
            }
        }

        [Fact]
        public void StartShowsTheGatewaysSettings()
        {
            // Puts gain 3 on every band of profile 0, which is active at start, and keeps each
            // band's frequency.
            gateway.SetGraphicEqualizer( gateway.GetGraphicEqualizer().Select( b => new EqualizerValue { Frequency = b.Frequency, Gain = 3 } ).ToArray() );
            gateway.VolumeLeveler = 4;
            gateway.SpeakersSurroundVirtualizer = 2.5f;
            gateway.CreateCustomProfile( 6, "Jazz" );

            var viewModel = Start();

            Assert.Equal( gateway.GetGraphicEqualizer().Select( b => b.Frequency ), viewModel.EqualizerValues.Select( b => b.Frequency ) );
            Assert.All( viewModel.EqualizerValues, b => Assert.Equal( 3f, b.Gain ) );
            Assert.Equal( 4, viewModel.VolumeLeveler.Value );
            Assert.Equal( 2.5f, viewModel.SpeakersSurroundVirtualizer.Value );
            // Slots 3 to 8 show as six entries in id order; only slot 6 was created, so the fourth
            // entry has a name and the others have none.
            Assert.Equal( new[] { null, null, null, "Jazz", null, null }, viewModel.Profiles.CustomProfiles.Select( p => p.Name ) );
        }

        [Fact]
        public void BandGainSetInTheViewModelReachesTheGateway()
        {
            var viewModel = Start();

            // Band 2 is the 125 Hz band; only its gain changes in the gateway.
            viewModel.EqualizerValues[ 2 ].Gain = 5;

            Assert.Equal( new float[] { 0, 0, 5, 0, 0, 0, 0, 0, 0, 0 }, Gains( gateway.GetGraphicEqualizer() ) );
        }

        [Fact]
        public void GatewayEqualizerChangeReachesTheBandsWithoutWriteBack()
        {
            var viewModel = Start();
            var writes = 0;
            // This handler is subscribed after Start. The count stays at 1 only if the view model
            // sends back no differing band array; an identical array would raise nothing, because
            // SetGraphicEqualizer compares the arrays with SequenceEqual.
            gateway.GraphicEqualizerChanged += ( s, e ) => writes++;

            gateway.SetGraphicEqualizer( gateway.GetGraphicEqualizer().Select( b => new EqualizerValue { Frequency = b.Frequency, Gain = -6 } ).ToArray() );

            Assert.All( viewModel.EqualizerValues, b => Assert.Equal( -6f, b.Gain ) );
            Assert.Equal( 1, writes );
        }

        [Fact]
        public void SetEqualizerValuesAndFlattenSetEveryBand()
        {
            var viewModel = Start();
            var gains = Enumerable.Range( 1, 10 ).Select( i => ( float )i ).ToArray();

            viewModel.SetEqualizerValues( gains, true );
            Assert.Equal( gains, Gains( gateway.GetGraphicEqualizer() ) );
            Assert.Equal( gains, Gains( viewModel ) );

            viewModel.FlattenEqualizer.Execute( null );
            Assert.All( Gains( gateway.GetGraphicEqualizer() ), g => Assert.Equal( 0f, g ) );
            Assert.All( Gains( viewModel ), g => Assert.Equal( 0f, g ) );
        }

        [Fact]
        public void OnOffFlagsGoBothWays()
        {
            var viewModel = Start();

            viewModel.IsGraphicEqualizerEnabled = true;
            viewModel.VolumeLeveler.IsEnabled = true;
            viewModel.SpeakersSurroundVirtualizer.IsEnabled = true;
            Assert.True( gateway.IsGraphicEqualizerEnabled && gateway.IsVolumeLevelerEnabled && gateway.IsSpeakersSurroundVirtualizerEnabled );

            gateway.IsGraphicEqualizerEnabled = false;
            gateway.IsVolumeLevelerEnabled = false;
            gateway.IsSpeakersSurroundVirtualizerEnabled = false;
            Assert.False( viewModel.IsGraphicEqualizerEnabled || viewModel.VolumeLeveler.IsEnabled || viewModel.SpeakersSurroundVirtualizer.IsEnabled );
        }

        [Fact]
        public void TechnologyValuesGoBothWays()
        {
            var viewModel = Start();
            viewModel.VolumeLeveler.Value = 7;
            viewModel.SpeakersSurroundVirtualizer.Value = 1.5f;
            Assert.Equal( 7, gateway.VolumeLeveler );
            Assert.Equal( 1.5f, gateway.SpeakersSurroundVirtualizer );

            var changed = 0;
            // Counts notifications on the volume leveler only: the gateway's change to 2 gives
            // one, and the virtualizer change gives none here.
            viewModel.VolumeLeveler.PropertyChanged += ( s, e ) => changed++;
            gateway.VolumeLeveler = 2;
            gateway.SpeakersSurroundVirtualizer = 4;
            Assert.Equal( 2, viewModel.VolumeLeveler.Value );
            Assert.Equal( 4f, viewModel.SpeakersSurroundVirtualizer.Value );
            Assert.Equal( 1, changed );
        }

        [Fact]
        public void TechnologyWithoutMasterEnableStaysNull()
        {
            gateway = new VolumeLevelerOnlyGateway();
            // This value is set on profile 0; after the switch to profile 1 the view model must
            // show that profile's default of 0, and the switch must work while two technologies
            // are null.
            gateway.VolumeLeveler = 6;

            var viewModel = Start();
            viewModel.Profiles.ActiveProfileId = 1;

            Assert.Null( viewModel.EqualizerValues );
            Assert.Null( viewModel.SpeakersSurroundVirtualizer );
            Assert.Equal( 0, viewModel.VolumeLeveler.Value );
        }

        [Fact]
        public void PickingAnUnnamedSlotCreatesItUnderItsShortName()
        {
            var viewModel = Start();

            // Slot 5 has no profile yet; choosing it creates one named by ShortName, "Custom " +
            // (5 - 2) = "Custom 3".
            viewModel.Profiles.ActiveProfileId = 5;

            Assert.Equal( 5, gateway.ActiveProfileId );
            Assert.Equal( "Custom 3", gateway.GetProfiles().Single( p => p.Id == 5 ).Name );
            Assert.Equal( "Custom 3", viewModel.Profiles.CustomProfiles.Single( p => p.Id == 5 ).Name );
        }

        [Fact]
        public void EachProfileKeepsItsOwnSettings()
        {
            var viewModel = Start();
            viewModel.EqualizerValues[ 0 ].Gain = 4;
            viewModel.VolumeLeveler.Value = 3;

            // Slot 3 is created fresh, so its first band is back at 0, and its changes must not
            // touch profile 0.
            viewModel.Profiles.ActiveProfileId = 3;
            Assert.Equal( 0f, viewModel.EqualizerValues[ 0 ].Gain );
            viewModel.EqualizerValues[ 0 ].Gain = -2;
            viewModel.IsGraphicEqualizerEnabled = true;

            // Back on profile 0, its own gain of 4 and leveler value of 3 return, and the
            // equalizer flag set on slot 3 stays off here.
            viewModel.Profiles.ActiveProfileId = 0;
            Assert.Equal( 4f, viewModel.EqualizerValues[ 0 ].Gain );
            Assert.Equal( 3, viewModel.VolumeLeveler.Value );
            Assert.False( viewModel.IsGraphicEqualizerEnabled );

            viewModel.Profiles.ActiveProfileId = 3;
            Assert.Equal( -2f, viewModel.EqualizerValues[ 0 ].Gain );
            Assert.Equal( 0, viewModel.VolumeLeveler.Value );
        }

        [Fact]
        public void RenamingReachesTheGatewayAndSelectsTheProfile()
        {
            var viewModel = Start();
            // Selecting 3 creates "Custom 1"; selecting 4 afterwards lets the test check that the
            // rename below selects 3 again, since entry 0 is id 3.
            viewModel.Profiles.ActiveProfileId = 3;
            viewModel.Profiles.ActiveProfileId = 4;

            viewModel.Profiles.CustomProfiles[ 0 ].Name = "Rock";

            Assert.Equal( "Rock", gateway.GetProfiles().Single( p => p.Id == 3 ).Name );
            Assert.Equal( 3, gateway.ActiveProfileId );
            Assert.Equal( 3, viewModel.Profiles.ActiveProfileId );
        }

        [Fact]
        public void NamingAnUnnamedSlotCreatesAndSelectsIt()
        {
            var viewModel = Start();

            // Entry 5 is id 8 (3 + 5), which does not exist yet; naming it creates it under that
            // name.
            viewModel.Profiles.CustomProfiles[ 5 ].Name = "Voice";

            Assert.Equal( "Voice", gateway.GetProfiles().Single( p => p.Id == 8 ).Name );
            Assert.Equal( 8, gateway.ActiveProfileId );
        }

        [Fact]
        public void DeletingTheActiveProfileMovesToProfileZero()
        {
            var viewModel = Start();
            viewModel.Profiles.ActiveProfileId = 4;

            // Selecting 4 created "Custom 2"; deleting it switches both sides to profile 0 and
            // empties the name of entry 1, which is id 4.
            viewModel.DeleteProfile.Execute( null );

            Assert.Equal( 0, gateway.ActiveProfileId );
            Assert.Equal( 0, viewModel.Profiles.ActiveProfileId );
            Assert.DoesNotContain( gateway.GetProfiles(), p => p.Id == 4 );
            Assert.True( string.IsNullOrEmpty( viewModel.Profiles.CustomProfiles[ 1 ].Name ) );

            // Profile 0 is built in: deleting while it is active leaves everything as it is.
            viewModel.DeleteProfile.Execute( null );
            Assert.Equal( 0, gateway.ActiveProfileId );
        }

        [Fact]
        public void RevertRestoresTheActiveProfilesDefaults()
        {
            var viewModel = Start();
            // Slot 7 is created as "Custom 5" (7 - 2); band 9 is the 16000 Hz band.
            viewModel.Profiles.ActiveProfileId = 7;
            viewModel.EqualizerValues[ 9 ].Gain = 8;
            viewModel.VolumeLeveler.Value = 9;
            viewModel.SpeakersSurroundVirtualizer.IsEnabled = true;

            // The in-memory gateway replaces the active profile with a fresh one under the same
            // name, so every setting returns to 0 or off while the name stays.
            viewModel.RevertProfile.Execute( null );

            Assert.All( Gains( viewModel ), g => Assert.Equal( 0f, g ) );
            Assert.Equal( 0, viewModel.VolumeLeveler.Value );
            Assert.False( viewModel.SpeakersSurroundVirtualizer.IsEnabled );
            Assert.Equal( "Custom 5", gateway.GetProfiles().Single( p => p.Id == 7 ).Name );
        }
    }
}
