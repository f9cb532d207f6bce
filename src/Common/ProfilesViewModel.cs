using System.Collections.ObjectModel;
namespace Fentetia.Pcee.Common
{
    public class ProfilesViewModel : ViewModel
    {
        private int activeProfileId;

        public ProfilesViewModel()
        {
            CustomProfiles = new ObservableCollection<ProfileInfo>();
        }

        public ObservableCollection<ProfileInfo> CustomProfiles { get; private set; }

        /// <summary>
        /// Raises a change only when the id differs, so copying the gateway's id back in ends there.
        /// </summary>
        public int ActiveProfileId
        {
            get { return activeProfileId; }
            set
            {
                if( activeProfileId != value )
                {
                    activeProfileId = value;
                    RaiseChanged( () => ActiveProfileId );
                }
            }
        }

        public void Add( ProfileInfo profile )
        {
            CustomProfiles.Add( profile );
        }
    }
}
