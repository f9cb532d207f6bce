using System;
using System.ComponentModel;
using System.Linq.Expressions;
namespace Fentetia.Pcee.Common
{
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the name of the property that the expression reads, as in
        /// RaiseChanged( () => Gain ).
        /// </summary>
        protected void RaiseChanged<T>( Expression<Func<T>> property )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( ( ( MemberExpression )property.Body ).Member.Name ) );
        }
    }
}
