// Stand-in: the audio driver's interface, written from the editor's calls; the driver is a device
// and is not rebuilt here. InMemoryFentetiaGateway is its in-memory stand-in.
using System;
namespace Fentetia.Interop
{
    [Flags]
    public enum MasterEnables
    {
        None = 0,
        GraphicEqualizer = 1,
        VolumeLeveler = 2,
        SpeakerSurroundVirtualizer = 4
    }

    public struct EqualizerValue
    {
        public float Frequency { get; set; }
        public float Gain { get; set; }
    }

    public struct ProfileInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs( T value )
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    public class GraphicEqualizerChangedEventArgs : ValueChangedEventArgs<EqualizerValue[]>
    {
        public GraphicEqualizerChangedEventArgs( EqualizerValue[] value ) : base( value )
        {
        }
    }

    /// <summary>
    /// The driver's settings; reads and writes go to the active profile.
    /// </summary>
    public interface IFentetiaGateway
    {
        MasterEnables GetTechnologyMasterEnables();
        EqualizerValue[] GetGraphicEqualizer();
        void SetGraphicEqualizer( EqualizerValue[] values );
        bool IsGraphicEqualizerEnabled { get; set; }
        int VolumeLeveler { get; set; }
        bool IsVolumeLevelerEnabled { get; set; }
        float SpeakersSurroundVirtualizer { get; set; }
        bool IsSpeakersSurroundVirtualizerEnabled { get; set; }
        int ActiveProfileId { get; set; }
        bool IsDemoModeEnabled { get; set; }

        ProfileInfo[] GetProfiles();
        void CreateCustomProfile( int id, string name );
        void SetCustomProfileName( int id, string name );
        void DeleteCustomProfile( int id );
        void RevertActiveProfile();

        event EventHandler<GraphicEqualizerChangedEventArgs> GraphicEqualizerChanged;
        event EventHandler<ValueChangedEventArgs<bool>> IsGraphicEqualizerEnabledChanged;
        event EventHandler<ValueChangedEventArgs<int>> VolumeLevelerChanged;
        event EventHandler<ValueChangedEventArgs<bool>> IsVolumeLevelerEnabledChanged;
        event EventHandler<ValueChangedEventArgs<float>> SpeakersSurroundVirtualizerChanged;
        event EventHandler<ValueChangedEventArgs<bool>> IsSpeakersSurroundVirtualizerEnabledChanged;
    }
}
