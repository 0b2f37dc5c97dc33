using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// Base of the view models: keeps property values by name and raises PropertyChanged when one
    /// changes.
    /// </summary>
    public abstract class BindableUI : INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The value stored under the name, or the type's default when none is.
        /// </summary>
        protected T GetValue<T>([CallerMemberName] string name = null)
        {
            lock (this.values)
            {
                object value;
                return this.values.TryGetValue(name, out value) ? (T)value : default(T);
            }
        }

        protected void SetValue<T>(T value, [CallerMemberName] string name = null)
        {
            lock (this.values)
            {
                if (EqualityComparer<T>.Default.Equals(this.GetValue<T>(name), value))
                {
                    return;
                }

                this.values[name] = value;
            }

            this.OnPropertyChanged(name);
        }

        protected void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
