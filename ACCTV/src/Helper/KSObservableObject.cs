using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ACCTV.Helper;

/// <summary>
/// Base of the view models: keeps each property's value by the property's name and raises PropertyChanged when it changes
/// </summary>
public class KSObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Guarded by a lock in Get and Set, and keyed by property name.
    /// </summary>
    private readonly Dictionary<string, object?> values = new();

    /// <summary>
    /// The property's value, default(T) when it was never set or set to null
    /// </summary>
    protected T Get<T>([CallerMemberName] string propertyName = "")
    {
        lock (values)
            return values.TryGetValue(propertyName, out var value) && value is T typed ? typed : default!;
    }

    /// <summary>
    /// Keeps the property's value; returns whether it changed, and raises PropertyChanged when it did
    /// </summary>
    protected bool Set<T>(T value, [CallerMemberName] string propertyName = "")
    {
        lock (values)
        {
            // A property that was never set counts as default(T), so a first Set(0) on an int
            // property returns false.
            var old = values.TryGetValue(propertyName, out var stored) ? stored : default(T);
            // object.Equals compares boxed value types by value.
            if (Equals(old, value))
                return false;
            values[propertyName] = value;
        }
        // Raised after leaving the lock, so handlers never run while other threads wait on values.
        NotifyUpdate(propertyName);
        return true;
    }

    protected void NotifyUpdate(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
