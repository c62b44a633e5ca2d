namespace ACCTV.Interfaces.Broadcasting;

public interface IBroadcastingPageViewModel
{
    string Caption { get; }
    bool IsSelected { get; set; }
    bool IsVisible { get; set; }
}
