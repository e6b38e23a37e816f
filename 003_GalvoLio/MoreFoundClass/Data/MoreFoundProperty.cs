using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MoreFoundClass.Data
{
    /// <summary>
    /// Base of the bound data classes: raises PropertyChanged when a property takes a new value.
    /// </summary>
    public abstract class MoreFoundProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
