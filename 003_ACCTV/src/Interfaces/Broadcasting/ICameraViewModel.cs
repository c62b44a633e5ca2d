namespace ACCTV.Interfaces.Broadcasting;

public interface ICameraViewModel
{
    string CameraSetRealName { get; }
    string CameraSetName { get; }
    string CameraRealName { get; }
    string CameraName { get; }
    bool IsActive { get; }
    void SetActive(bool camSetActive, string activeCamera);
}
