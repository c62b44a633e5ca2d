namespace ACCTV.Interfaces;

/// <summary>
/// The app's settings, handed to Settings&lt;T&gt;; Upgrade sets their values by name
/// </summary>
public interface ISettings
{
    /// <summary>
    /// Settings&lt;T&gt;.Upgrade writes each SettingsPropertyValue through here, keyed by its Name.
    /// </summary>
    object? this[string propertyName] { get; set; }
}
