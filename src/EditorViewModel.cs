/*
 * A view model for the editor window that mirrors gateway state for the graphic equalizer, volume
 * leveler, surround virtualizer and custom profile slots 3 to 8. OnInitializing creates only the
 * technologies whose master-enable bit is set, and the rest stay null and are skipped. Equalizer
 * gains live in a raw gateway array wrapped by EqualizerValueInfo items. Edits to an item are
 * written back by index, and gateway change events push new gains into the items. Renaming,
 * clearing or first naming a custom slot is turned into gateway create, rename or delete calls.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Fentetia.Interop;
using Fentetia.Pcee.Common;
using ProfileInfo = Fentetia.Pcee.Common.ProfileInfo;
namespace Fentetia.Pcee.Editor
{
    public class EditorViewModel : FentetiaViewModel
    {
        /// <summary>
        /// This is the last band array read from or sent to the gateway, and each EqualizerValues
        /// item maps to it by position. It is null until RefreshEqualizerValues first runs, so the
        /// methods that loop over it need a refresh first.
        /// </summary>
        private EqualizerValue[] equalizerValuesRaw;
        private ICommand revertProfile;
        private ICommand flattenEqualizer;

        public EditorViewModel( IFentetiaGateway gateway ) : base( gateway )
        {
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // This fills the equalizer items and refreshes the other technologies for the current
            // profile.
            OnActiveProfileChanged();
        }

        protected override void OnInitializing()
        {
            base.OnInitializing();
            var masterEnables = Gateway.GetTechnologyMasterEnables();
            // The flags are tested bitwise. A technology whose bit is clear leaves its property
            // null.
            if( ( masterEnables & MasterEnables.GraphicEqualizer ) != 0 )
                SetupGraphicEqualizer();
            if( ( masterEnables & MasterEnables.VolumeLeveler ) != 0 )
                SetupVolumeLeveler();
            if( ( masterEnables & MasterEnables.SpeakerSurroundVirtualizer ) != 0 )
                SetupSpeakersSurroundVirtualizer();

            RevertProfile = new DelegateCommand( RevertProfileExecute );
            DeleteProfile = new DelegateCommand(() =>
			{
				// Deleting is done by clearing the name; OnProfileInfoPropertyChanged sees the
				// empty name and removes the profile through the gateway.
				// A built-in profile has no custom slot, so there is nothing to delete.
				var profile = Profiles.CustomProfiles.FirstOrDefault( x => x.Id == Profiles.ActiveProfileId );
				if( profile != null )
					profile.Name = null;
			});
            FlattenEqualizer = new DelegateCommand( FlattenEqualizerExecute );
        }

        /// <summary>
        /// Unlike RevertProfile and FlattenEqualizer, this is assigned without raising a change
        /// notification.
        /// </summary>
        public ICommand DeleteProfile { get; private set; }
        public ICommand RevertProfile
        {
            get
            {
                return revertProfile;
            }
            set
            {
                revertProfile = value;
                RaiseChanged( () => RevertProfile );
            }
        }

        public ICommand FlattenEqualizer
        {
            get
            {
                return flattenEqualizer;
            }
            set
            {
                flattenEqualizer = value;
                RaiseChanged( () => FlattenEqualizer );
            }
        }

        public TechnologyViewModel<int> VolumeLeveler { get; private set; }
        public TechnologyViewModel<float> SpeakersSurroundVirtualizer { get; private set; }
		public ObservableCollection<EqualizerValueInfo> EqualizerValues { get; private set; }

        public bool IsGraphicEqualizerEnabled
        {
            get { return Gateway.IsGraphicEqualizerEnabled; }
            set
            {
                // The gateway is written only when the value differs, but a change is always
                // raised. So the gateway event handler can call this setter just to notify
                // bindings.
                if( !Equals( Gateway.IsGraphicEqualizerEnabled, value ) )
                {
                    Gateway.IsGraphicEqualizerEnabled = value;
                }
                RaiseChanged( () => IsGraphicEqualizerEnabled );
            }
        }

        public override void OnActiveProfileChanged()
        {
            base.OnActiveProfileChanged();

            // Each refresh is guarded because its setup is conditional.
            if( EqualizerValues != null )
                RefreshEqualizerValues();
            if( VolumeLeveler != null )
                VolumeLeveler.Refresh();
            if( SpeakersSurroundVirtualizer != null )
                SpeakersSurroundVirtualizer.Refresh();
        }

        public void SetEqualizerValues( float[] eqValues, bool refreshValues )
        {
            // eqValues must hold at least as many gains as there are bands, and extra entries are
            // ignored. All bands go to the gateway in a single call.
            for ( var i = 0; i < equalizerValuesRaw.Length; ++i)
            {
                equalizerValuesRaw[i].Gain = eqValues[i];
            }
            Gateway.SetGraphicEqualizer( equalizerValuesRaw );
            // When refreshValues is false, the items keep their old gains unless the gateway
            // raises its change event.
            if( refreshValues )
                RefreshEqualizerValues();
        }

        /// <summary>
        /// This replaces every item instead of updating it, so references to the old items no
        /// longer reflect the equalizer.
        /// </summary>
        private void RefreshEqualizerValues()
        {
            equalizerValuesRaw = Gateway.GetGraphicEqualizer();
			var newValues = equalizerValuesRaw.Select(x => new EqualizerValueInfo(x.Frequency) { Gain = x.Gain }).ToList();
			EqualizerValues.Clear();
			for (int i = 0; i < newValues.Count; ++i)
			{
				// The copy gives each handler its own index, because a for-loop variable is shared
				// across iterations.
				var index = i;
				// The handler ignores which property changed. SetEqualizerValue skips the gateway
				// write when the gain matches the raw array.
				newValues[index].PropertyChanged += (sender, e) => { SetEqualizerValue(index, ((EqualizerValueInfo)sender).Gain); };
				EqualizerValues.Add(newValues[index]);
			}
        }

        protected override void RefreshProfiles()
        {
            // This makes sure the slots exist before their names are overwritten from the gateway.
            EnsureProfilesInitialized();
            var profiles = Gateway.GetProfiles().Where( x => IsCustomProfile( x.Id ) ).ToList();
            foreach (var profile in Profiles.CustomProfiles)
            {
                // unsubscribe from property changed events before changing name
                profile.PropertyChanged -= OnProfileInfoPropertyChanged;
                profile.Name = profiles.FirstOrDefault( p => p.Id == profile.Id ).Name;
                // re-enable event subscriptions after updating profile name
                profile.PropertyChanged += OnProfileInfoPropertyChanged;
            }
        }

        /// <summary>
        /// Slots with ids 3 through 8 are created only when the list is empty, so later calls do
        /// nothing. Each slot is subscribed to name changes when it is created.
        /// </summary>
        private void EnsureProfilesInitialized()
        {
            if( Profiles.CustomProfiles.Count == 0 )
            {
                for( int id = 3; id < 9; id++ )
                {
                    var profileInfo = new ProfileInfo(id);
                    profileInfo.PropertyChanged += OnProfileInfoPropertyChanged;
                    Profiles.Add( profileInfo );
                }
            }
        }

        private void OnProfileInfoPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // A null PropertyName means all properties changed. The slot's name is compared with
            // the gateway's name. If the slot is empty and the gateway is not, the slot is
            // deleted. If the slot is named and the gateway is not, it is created. If both are
            // named but differ, it is renamed. If the names match, nothing happens. For example,
            // clearing slot 4 while the gateway still calls it "Rock" resets the active id from 4
            // to 0 and then deletes slot 4.
            if( e.PropertyName == null || e.PropertyName == "Name" )
            {
                var profile = ( ProfileInfo )sender;
                var apiProfile = Gateway.GetProfiles().FirstOrDefault( p => p.Id == profile.Id );

                if( ( string.IsNullOrEmpty( profile.Name ) && !string.IsNullOrEmpty( apiProfile.Name ) ) )
                {
                    // The selection moves to profile 0 before the active slot is deleted.
                    if( Profiles.ActiveProfileId == profile.Id )
                    {
                        Profiles.ActiveProfileId = 0;
                    }
                    Gateway.DeleteCustomProfile( profile.Id );
                }
                else if( ( !string.IsNullOrEmpty( profile.Name ) && string.IsNullOrEmpty( apiProfile.Name ) ) )
                {
                    Gateway.CreateCustomProfile( profile.Id, profile.Name );
                    // After a create or rename, that slot becomes the active profile.
                    if( Profiles.ActiveProfileId != profile.Id )
                    {
                        Profiles.ActiveProfileId = profile.Id;
                    }
                }
                else if( ( !string.IsNullOrEmpty( profile.Name ) && !string.IsNullOrEmpty( apiProfile.Name ) ) && profile.Name != apiProfile.Name )
                {
                    Gateway.SetCustomProfileName( profile.Id, profile.Name );
                    if( Profiles.ActiveProfileId != profile.Id )
                    {
                        Profiles.ActiveProfileId = profile.Id;
                    }
                }
            }
        }

        protected override void OnProfileSelected( int newProfileId )
        {
            if( IsCustomProfile( newProfileId ) )
            {
                var profile = Profiles.CustomProfiles.FirstOrDefault( p => p.Id == newProfileId );
                // An unnamed slot is created under its ShortName. Setting profile.Name then fires
                // the handler, which does nothing if the gateway already reports that name.
                if( string.IsNullOrEmpty( profile.Name ) )
                {
                    var name = profile.ShortName;
                    Gateway.CreateCustomProfile( newProfileId, name );
                    profile.Name = name;
                }
            }

            base.OnProfileSelected( newProfileId );
        }
        /// <summary>
        /// Every band is set to 0 and the array is sent in one call. The items are then rebuilt
        /// from what the gateway returns.
        /// </summary>
        public void FlattenEqualizerExecute()
        {
            for ( var i = 0; i < equalizerValuesRaw.Length; ++i)
            {
                equalizerValuesRaw[ i ].Gain = 0.0f;
            }

            Gateway.SetGraphicEqualizer( equalizerValuesRaw );
            RefreshEqualizerValues();
        }

        private void SetEqualizerValue( int index, float value )
        {
            // The write is skipped when the gain is unchanged. This stops gateway-driven updates
            // from echoing back.
            if( equalizerValuesRaw[ index ].Gain != value )
            {
                equalizerValuesRaw[ index ].Gain = value;
                Gateway.SetGraphicEqualizer( equalizerValuesRaw );
            }
        }

        private void RevertProfileExecute()
        {
            Gateway.RevertActiveProfile();
            // This reloads the equalizer and technology values after the gateway reverts the
            // profile.
            OnActiveProfileChanged();
        }

        private void OnApiGraphicEqualizerChanged( object sender, GraphicEqualizerChangedEventArgs e )
        {
            // The array is replaced before the items are updated. Each item's change handler then
            // finds an equal gain in the raw array and does not write back. Items are indexed
            // directly, so the event array must not have more bands than there are items.
            equalizerValuesRaw = e.Value;
            for ( var i = 0; i < equalizerValuesRaw.Length; ++i)
            {
                EqualizerValues[ i ].Gain = equalizerValuesRaw[ i ].Gain;
            }
        }

        private void SetupGraphicEqualizer()
        {
			// Starts empty and is filled by the first RefreshEqualizerValues.
			EqualizerValues = new ObservableCollection<EqualizerValueInfo>();
			Gateway.GraphicEqualizerChanged += OnApiGraphicEqualizerChanged;
			// This goes through the property, so the setter finds the gateway already equal and
			// only raises the change.
			Gateway.IsGraphicEqualizerEnabledChanged += (s, e) => IsGraphicEqualizerEnabled = e.Value;
        }

        private void SetupSpeakersSurroundVirtualizer()
        {
            // The delegates read and write the gateway's value and enabled state, and the value
            // range is 0 to 6. The events below push gateway changes back into the view model.
            SpeakersSurroundVirtualizer = new TechnologyViewModel<float>( () => Gateway.SpeakersSurroundVirtualizer, ( v ) => Gateway.SpeakersSurroundVirtualizer = v, () => Gateway.IsSpeakersSurroundVirtualizerEnabled, ( v ) => Gateway.IsSpeakersSurroundVirtualizerEnabled = v ) { Minimum = 0, Maximum = 6 };
            Gateway.SpeakersSurroundVirtualizerChanged += ( s, e ) => SpeakersSurroundVirtualizer.Value = e.Value;
            Gateway.IsSpeakersSurroundVirtualizerEnabledChanged += ( s, e ) => SpeakersSurroundVirtualizer.IsEnabled = e.Value;
        }

        private void SetupVolumeLeveler()
        {
            // The same pattern as above, with a range of 0 to 10.
            VolumeLeveler = new TechnologyViewModel<int>(
                () => Gateway.VolumeLeveler,
                ( v ) => Gateway.VolumeLeveler = v,
                () => Gateway.IsVolumeLevelerEnabled,
                ( v ) => Gateway.IsVolumeLevelerEnabled = v
            ) { Minimum = 0, Maximum = 10 };
            Gateway.VolumeLevelerChanged += ( s, e ) => VolumeLeveler.Value = e.Value;
            Gateway.IsVolumeLevelerEnabledChanged += ( s, e ) => VolumeLeveler.IsEnabled = e.Value;
        }
    }

    /// <summary>
    /// Frequency is fixed when the item is built. Gain raises a change only when the new value
    /// differs, so assigning the same gain causes no write-back.
    /// </summary>
    public class EqualizerValueInfo : ViewModel
    {
		private float gain;

        public EqualizerValueInfo( float frequency )
        {
            Frequency = frequency;
        }

        public float Frequency { get; private set; }
        public float Gain
		{
			get { return gain; }
			set
			{
				if (gain != value)
				{
					gain = value;
					RaiseChanged(() => Gain);
				}
			}
		}
    }
}
