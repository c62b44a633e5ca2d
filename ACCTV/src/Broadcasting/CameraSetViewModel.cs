/*
 * Holds one camera set's camera entries, keeps that list in step with a supplied list of camera
 * names, and marks which set and camera are active. SetActive decides whether this set is active,
 * then passes that result and the active camera name to every camera; Update adds entries for new
 * names and drops entries whose names are no longer listed.
 */
using ACCTV.Helper;
using ACCTV.Interfaces.Broadcasting;
using ACCTV.Network.Custom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ACCTV.Broadcasting;

public class CameraSetViewModel : KSObservableObject, ICameraSetViewModel
{
    private const string DefaultActiveCam = "nope";
    public ObservableCollection<ICameraViewModel> Cameras { get; } = new();

    public string CameraSetName { get; }
    public string CameraSetRealName { get; }
    public bool IsActive { get => Get<bool>(); private set => Set(value); }

    public CameraSetViewModel(string cameraSetRealName, string camSetName)
    {
        CameraSetRealName = cameraSetRealName;
        CameraSetName = camSetName;

        // Cameras is still empty here, so this call only sets IsActive, which stays false unless
        // the set's real name is itself "nope".
        SetActive(DefaultActiveCam, DefaultActiveCam);
    }

    public void SetActive(string camSet, string camera)
    {
        // The set named "Special" also counts as active when camSet is Helicam, pitlane, set1 or
        // set2.
        IsActive = CameraSetRealName == camSet || (CameraSetRealName.EqualsI("Special") && (camSet.EqualsI("Helicam") || camSet.EqualsI("pitlane") || camSet.EqualsI("set1") || camSet.EqualsI("set2")));
        foreach (ICameraViewModel cam in Cameras)
        {
            cam.SetActive(IsActive, camera);
        }

        if (IsActive && CameraSetRealName.EqualsI("Special"))
        {
            // Marks the first camera whose set real name equals camSet as active under its own
            // name, whatever camera was passed.
            var chase = Cameras.FirstOrDefault(x => x.CameraSetRealName == camSet);
            chase?.SetActive(true, chase.CameraRealName);
        }
    }

    public void Update(IList<string> cameraNames)
    {
        foreach (string cameraUpdateName in cameraNames)
        {
            // A repeated name in cameraNames finds the entry added on its first occurrence, so no
            // duplicate entry is created.
            var cameraUpdate = Cameras.SingleOrDefault(x => x.CameraRealName == cameraUpdateName);
            if (cameraUpdate == null)
            {
                var cameraViewName = TranslateCameras.GetCustomCameraName(CameraSetRealName, cameraUpdateName);
                cameraUpdate = new CameraViewModel(CameraSetRealName, CameraSetName, cameraUpdateName, cameraViewName);
                // New entries start inactive until the next SetActive call.
                Cameras.Add(cameraUpdate);
            }
        }

        // ToList takes a snapshot first, because removing from Cameras while enumerating it would
        // throw.
        foreach (ICameraViewModel? camVm in Cameras.Where(camVm => !cameraNames.Contains(camVm.CameraRealName)).ToList())
        {
            Cameras.Remove(camVm);
        }
    }
}
