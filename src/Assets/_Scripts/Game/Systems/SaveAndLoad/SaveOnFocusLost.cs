/*
 * Writes game state to local storage whenever Unity pauses the app, using the cloud save service
 * fetched in Awake, so Awake must run first.
 */
using Cloud;
using UnityEngine;

public class SaveOnFocusLost : MonoBehaviour
{
    private CloudLoadSaveService _cloudSaveService;

    private void Awake()
    {
        _cloudSaveService = ServiceLocator.Instance.GetService<CloudLoadSaveService>();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.LogFormat("OnApplicationPause pauseStatus {0}", pauseStatus);

        // Resuming (false) is only logged; nothing is saved then.
        if (pauseStatus)
        {
            _cloudSaveService.LocalPersist();
        }
    }
}
