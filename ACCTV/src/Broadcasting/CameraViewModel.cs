/*
 * One camera within a set, carrying its real and display names; the constructor starts it
 * inactive.
 */
using ACCTV.Helper;
using ACCTV.Interfaces.Broadcasting;

namespace ACCTV.Broadcasting;

public class CameraViewModel : KSObservableObject, ICameraViewModel
{
    public string CameraSetRealName { get; }
    public string CameraSetName { get; }
    public string CameraRealName { get; }
    public string CameraName { get; }

    public bool IsActive { get => Get<bool>(); private set => Set(value); }

    public CameraViewModel(string cameraSetRealName, string cameraSetName, string cameraRealName, string cameraName)
    {
        CameraSetRealName = cameraSetRealName;
        CameraSetName = cameraSetName;
        CameraRealName = cameraRealName;
        CameraName = cameraName;

        SetActive(false, "nope");
    }

    public void SetActive(bool camSetActive, string activeCamera)
    {
        // Active only when the owning set is active and activeCamera exactly equals this camera's
        // real name.
        IsActive = camSetActive && CameraRealName == activeCamera;
    }
}
