using System;
namespace Fentetia.Pcee.Common
{
    /// <summary>
    /// One technology's value and on/off flag, read and written through the given delegates.
    /// </summary>
    public class TechnologyViewModel<T> : ViewModel
    {
        private readonly Func<T> getValue;
        private readonly Action<T> setValue;
        private readonly Func<bool> getEnabled;
        private readonly Action<bool> setEnabled;

        public TechnologyViewModel( Func<T> getValue, Action<T> setValue, Func<bool> getEnabled, Action<bool> setEnabled )
        {
            this.getValue = getValue;
            this.setValue = setValue;
            this.getEnabled = getEnabled;
            this.setEnabled = setEnabled;
        }

        public T Minimum { get; set; }
        public T Maximum { get; set; }

        public T Value
        {
            get { return getValue(); }
            set
            {
                if( !Equals( getValue(), value ) )
                {
                    setValue( value );
                }
                RaiseChanged( () => Value );
            }
        }

        public bool IsEnabled
        {
            get { return getEnabled(); }
            set
            {
                if( !Equals( getEnabled(), value ) )
                {
                    setEnabled( value );
                }
                RaiseChanged( () => IsEnabled );
            }
        }

        /// <summary>
        /// Makes the view read Value and IsEnabled again, as after a change of the active profile.
        /// </summary>
        public void Refresh()
        {
            RaiseChanged( () => Value );
            RaiseChanged( () => IsEnabled );
        }
    }
}
