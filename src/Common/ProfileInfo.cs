namespace Fentetia.Pcee.Common
{
    public class ProfileInfo : ViewModel
    {
        private string name;

        public ProfileInfo( int id )
        {
            Id = id;
        }

        public int Id { get; private set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaiseChanged( () => Name );
            }
        }

        /// <summary>
        /// The slot's name from its id: the custom ids 3 to 8 are "Custom 1" to "Custom 6".
        /// </summary>
        public string ShortName
        {
            get { return "Custom " + ( Id - 2 ); }
        }
    }
}
