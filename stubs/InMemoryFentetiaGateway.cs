// Stand-in for the audio driver, which is a device and is not rebuilt: keeps every profile's
// settings in memory and raises the driver's events, so the editor runs without the device.
using System;
using System.Linq;
namespace Fentetia.Interop
{
    /// <summary>
    /// Profiles 0 to 2 exist from the start, the custom ids 3 to 8 once created; each keeps its own
    /// settings. Arrays are copied in and out, and a write that changes a value raises its event.
    /// </summary>
    public class InMemoryFentetiaGateway : IFentetiaGateway
    {
        private static readonly float[] Frequencies = { 31, 62, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };

        private readonly Profile[] profiles = { new Profile( "Music" ), new Profile( "Movie" ), new Profile( "Game" ), null, null, null, null, null, null };
        private int activeProfileId;

        private class Profile
        {
            public string Name;
            public EqualizerValue[] Bands = Frequencies.Select( f => new EqualizerValue { Frequency = f } ).ToArray();
            public bool IsGraphicEqualizerEnabled;
            public int VolumeLeveler;
            public bool IsVolumeLevelerEnabled;
            public float SpeakersSurroundVirtualizer;
            public bool IsSpeakersSurroundVirtualizerEnabled;

            public Profile( string name )
            {
                Name = name;
            }
        }

        public event EventHandler<GraphicEqualizerChangedEventArgs> GraphicEqualizerChanged;
        public event EventHandler<ValueChangedEventArgs<bool>> IsGraphicEqualizerEnabledChanged;
        public event EventHandler<ValueChangedEventArgs<int>> VolumeLevelerChanged;
        public event EventHandler<ValueChangedEventArgs<bool>> IsVolumeLevelerEnabledChanged;
        public event EventHandler<ValueChangedEventArgs<float>> SpeakersSurroundVirtualizerChanged;
        public event EventHandler<ValueChangedEventArgs<bool>> IsSpeakersSurroundVirtualizerEnabledChanged;

        private Profile Active
        {
            get { return profiles[ activeProfileId ]; }
        }

        public bool IsDemoModeEnabled { get; set; }

        public int ActiveProfileId
        {
            get { return activeProfileId; }
            set
            {
                if( activeProfileId != value )
                {
                    activeProfileId = value;
                    RaiseAll();
                }
            }
        }

        public virtual MasterEnables GetTechnologyMasterEnables()
        {
            return MasterEnables.GraphicEqualizer | MasterEnables.VolumeLeveler | MasterEnables.SpeakerSurroundVirtualizer;
        }

        public EqualizerValue[] GetGraphicEqualizer()
        {
            return ( EqualizerValue[] )Active.Bands.Clone();
        }

        public void SetGraphicEqualizer( EqualizerValue[] values )
        {
            if( !Active.Bands.SequenceEqual( values ) )
            {
                Active.Bands = ( EqualizerValue[] )values.Clone();
                GraphicEqualizerChanged?.Invoke( this, new GraphicEqualizerChangedEventArgs( GetGraphicEqualizer() ) );
            }
        }

        public bool IsGraphicEqualizerEnabled
        {
            get { return Active.IsGraphicEqualizerEnabled; }
            set { Set( ref Active.IsGraphicEqualizerEnabled, value, IsGraphicEqualizerEnabledChanged ); }
        }

        public int VolumeLeveler
        {
            get { return Active.VolumeLeveler; }
            set { Set( ref Active.VolumeLeveler, value, VolumeLevelerChanged ); }
        }

        public bool IsVolumeLevelerEnabled
        {
            get { return Active.IsVolumeLevelerEnabled; }
            set { Set( ref Active.IsVolumeLevelerEnabled, value, IsVolumeLevelerEnabledChanged ); }
        }

        public float SpeakersSurroundVirtualizer
        {
            get { return Active.SpeakersSurroundVirtualizer; }
            set { Set( ref Active.SpeakersSurroundVirtualizer, value, SpeakersSurroundVirtualizerChanged ); }
        }

        public bool IsSpeakersSurroundVirtualizerEnabled
        {
            get { return Active.IsSpeakersSurroundVirtualizerEnabled; }
            set { Set( ref Active.IsSpeakersSurroundVirtualizerEnabled, value, IsSpeakersSurroundVirtualizerEnabledChanged ); }
        }

        public ProfileInfo[] GetProfiles()
        {
            return Enumerable.Range( 0, profiles.Length ).Where( id => profiles[ id ] != null )
                .Select( id => new ProfileInfo { Id = id, Name = profiles[ id ].Name } ).ToArray();
        }

        public void CreateCustomProfile( int id, string name )
        {
            profiles[ id ] = new Profile( name );
        }

        public void SetCustomProfileName( int id, string name )
        {
            profiles[ id ].Name = name;
        }

        public void DeleteCustomProfile( int id )
        {
            profiles[ id ] = null;
        }

        public void RevertActiveProfile()
        {
            profiles[ activeProfileId ] = new Profile( Active.Name );
            RaiseAll();
        }

        private void Set<T>( ref T field, T value, EventHandler<ValueChangedEventArgs<T>> handler )
        {
            if( !Equals( field, value ) )
            {
                field = value;
                handler?.Invoke( this, new ValueChangedEventArgs<T>( value ) );
            }
        }

        /// <summary>
        /// Reports every setting after the active profile's settings were swapped as a whole.
        /// </summary>
        private void RaiseAll()
        {
            GraphicEqualizerChanged?.Invoke( this, new GraphicEqualizerChangedEventArgs( GetGraphicEqualizer() ) );
            IsGraphicEqualizerEnabledChanged?.Invoke( this, new ValueChangedEventArgs<bool>( IsGraphicEqualizerEnabled ) );
            VolumeLevelerChanged?.Invoke( this, new ValueChangedEventArgs<int>( VolumeLeveler ) );
            IsVolumeLevelerEnabledChanged?.Invoke( this, new ValueChangedEventArgs<bool>( IsVolumeLevelerEnabled ) );
            SpeakersSurroundVirtualizerChanged?.Invoke( this, new ValueChangedEventArgs<float>( SpeakersSurroundVirtualizer ) );
            IsSpeakersSurroundVirtualizerEnabledChanged?.Invoke( this, new ValueChangedEventArgs<bool>( IsSpeakersSurroundVirtualizerEnabled ) );
        }
    }
}
