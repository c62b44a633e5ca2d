using System.Collections.ObjectModel;

namespace ACCTV.Interfaces.Broadcasting;

public interface ICameraSetViewModel
{
    ObservableCollection<ICameraViewModel> Cameras { get; }
    string CameraSetName { get; }
    string CameraSetRealName { get; }
    bool IsActive { get; }
    void SetActive(string camSet, string camera);
    void Update(IList<string> cameraNames);
}
