/*
 * Wraps one value for binding and raises PropertyChanged for Value on every set, even when the new
 * value equals the old one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace HeroesVLobby.Wrappers
{
    public class Prop<T> : INotifyPropertyChanged
    {
        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }

        private T _value;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
