using System.ComponentModel;
using Fentetia.Interop;
namespace Fentetia.Pcee.Common
{
    /// <summary>
    /// Base of the program's view models: the gateway, the profiles and the selection of the active
    /// profile.
    /// </summary>
    public abstract class FentetiaViewModel : ViewModel
    {
        protected FentetiaViewModel( IFentetiaGateway gateway )
        {
            Gateway = gateway;
            Profiles = new ProfilesViewModel();
            Profiles.PropertyChanged += OnProfilesPropertyChanged;
        }

        public IFentetiaGateway Gateway { get; private set; }
        public ProfilesViewModel Profiles { get; private set; }

        public void Initialize()
        {
            OnInitializing();
            OnInitialized();
        }

        protected virtual void OnInitializing()
        {
            RefreshProfiles();
        }

        protected virtual void OnInitialized()
        {
        }

        protected virtual void RefreshProfiles()
        {
        }

        protected bool IsCustomProfile( int id )
        {
            return id >= 3 && id <= 8;
        }

        protected virtual void OnProfileSelected( int newProfileId )
        {
            Gateway.ActiveProfileId = newProfileId;
            OnActiveProfileChanged();
        }

        /// <summary>
        /// Copies the gateway's active profile into Profiles; it does not reload the profile names,
        /// since deleting the active profile runs through here before the gateway forgets it.
        /// </summary>
        public virtual void OnActiveProfileChanged()
        {
            Profiles.ActiveProfileId = Gateway.ActiveProfileId;
        }

        private void OnProfilesPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if( e.PropertyName == "ActiveProfileId" )
                OnProfileSelected( Profiles.ActiveProfileId );
        }
    }
}
