/*
 * Exposes a camera's set name, its own name and a SetActive call.
 */
namespace ACCTV.Interfaces.Broadcasting;

public interface ICameraViewModel
{
    string CameraSetRealName { get; }
    string CameraRealName { get; }
    void SetActive(bool camSetActive, string activeCamera);
}
