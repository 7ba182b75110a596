/*
 * Base class for objects that raise INotifyPropertyChanged. SetProperty writes a backing field and
 * notifies only when the value actually changes, while ForceSetProperty always writes and
 * notifies. In both, the property name defaults to the calling member's name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace IntranetAlvatec.Classes
{
    public class NotificableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            // Uses the type's default equality, so setting an equal value returns false without
            // calling onChanged or raising PropertyChanged.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
            {
                return false;
            }

            return ForceSetProperty<T>(ref backingStore, value, propertyName, onChanged);
        }

        protected bool ForceSetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", System.Action onChanged = null)
        {
            backingStore = value;
            // onChanged sees the new value but runs before listeners are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
