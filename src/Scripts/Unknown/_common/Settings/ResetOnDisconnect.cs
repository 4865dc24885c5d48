/*
 * Sends the game back to the startup scene after a long suspension: pausing saves the local time
 * to PlayerPrefs, and resuming reloads startup when more seconds have passed than the build
 * setting allows.
 */
using System;
using UnityEngine;

public class ResetOnDisconnect : MonoBehaviour
{
    const string ON_APP_PAUSE_KEY = "OnApplicationPauseTime";
    BuildSettings _buildSettings;

    void Start()
    {
        _buildSettings = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>().Load<BuildSettings>();
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            // Written in the current culture's default format, which DateTime.Parse below reads
            // back.
            string currentTime = DateTime.Now.ToString();
            PlayerPrefs.SetString(ON_APP_PAUSE_KEY, currentTime);
            PlayerPrefs.Save();
        }
        else
        {
            if (PlayerPrefs.HasKey(ON_APP_PAUSE_KEY))
            {
                DateTime lastTime = DateTime.Parse(PlayerPrefs.GetString(ON_APP_PAUSE_KEY));
                // If the threshold is 300, a resume after 301 seconds reloads startup, but one
                // after exactly 300 does not.
                if ((DateTime.Now - lastTime).TotalSeconds > _buildSettings.ReconnectIfMoreThanSecondsBetweenAppSuspends)
                {                                        
                    SceneHelper.LoadStartup();
                }
            }
        }
    }
}
