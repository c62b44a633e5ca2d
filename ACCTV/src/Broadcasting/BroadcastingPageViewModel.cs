using ACCTV.Helper;
using ACCTV.Interfaces.Broadcasting;

namespace ACCTV.Broadcasting;

public class BroadcastingPageViewModel : KSObservableObject, IBroadcastingPageViewModel
{
    /// <summary>
    /// Caption label
    /// </summary>
    public string Caption { get; }
    /// <summary>
    /// If page is currently selected
    /// </summary>
    public bool IsSelected { get => Get<bool>(); set => Set(value); }

    /// <summary>
    /// If page is currently visible
    /// </summary>
    public bool IsVisible { get => Get<bool>(); set => Set(value); }

    public BroadcastingPageViewModel( string caption)
    {
        Caption = caption;
        // Pages start visible but not selected.
        IsVisible = true;
    }
}
